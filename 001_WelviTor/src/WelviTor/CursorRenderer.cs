/*
 * Draws the canvas cursor for MVCursor, which calls Init at start (and again with new preferences)
 * and OnUpdate every frame. OnUpdate eases the current fill and size toward targets using unscaled
 * time, so the animation keeps running when the time scale is zero. Click and Fill change those
 * targets from the touch and over-UI state held by MVCursor, and alpha is set to full or half from
 * the same state each frame. In portrait orientation, Init disables both images and the object
 * instead of setting up the material.
 */
using UnityEngine;
using UnityEngine.UI;


namespace WelviTor
{
    public class CursorRenderer : MonoBehaviour
    {
        #region Variables

        [SerializeField] private CursorPref _cursorPref; // cursor pref to read values from
        [SerializeField] private RawImage _cursorImage;
        [SerializeField] private RawImage _dropShadowImage;

        /// <summary>
        /// Instantiated copy, so the _Fill, _Alpha and gradient values set here do not change the
        /// shared material asset.
        /// </summary>
        private Material _cursorMaterial; // LOCAL material for cursor to use
        [SerializeField] private RectTransform _mouseRect; // canvas rect to move the cursor on


        private float _currentFill;
        private float _currentSize;

        /// <summary>
        /// The values the current fill and size approach each frame; set by Init, Fill and Click.
        /// </summary>
        private float _targetFill;
        private float _targetSize;

        private MVCursor _cursor;

        #endregion


        #region Unity functions

        public void Init(MVCursor cursor, CursorPref pref)
        {
            _cursorPref = pref;
            Init(cursor);
        }

        public void Init(MVCursor cursor)
        {
            _cursor = cursor;
            if(GarriRa.OrientationOverrideManager.IsLandscape(true))
            {
                _cursorImage.enabled = true;
                _cursorImage.color = _cursorPref.cursorColourEnabled;
                _dropShadowImage.color = _cursorPref.dropShadowColourEnabled;
                _dropShadowImage.enabled = true;

                _targetFill = _cursorPref.minFill;

                // Copied only once, so re-initialising with another preference reuses the same
                // material and only rebinds the textures.
                if(_cursorMaterial == null)
                    _cursorMaterial = Instantiate(_cursorImage.material);
                SetCursorTextures();

                // Starts at the unclicked size; on the first Init the current size is zero, so the
                // cursor grows in over the first frames.
                _targetSize = _cursorPref.maxSize;
            }
            else
            {
                _cursorImage.enabled = false;
                _dropShadowImage.enabled = false;
                gameObject.SetActive(false);
            }
        }

        public void Show()
        {
            UpdateVisibity();
        }

        public void Hide()
        {
            UpdateVisibity();
        }

        public void UpdateVisibity()
        {
            // Toggles only when the active state differs from the flag MVCursor holds.
            if(_cursor.CursorEnabled != gameObject.activeSelf)
                gameObject.SetActive(_cursor.CursorEnabled);
        }

        public void OnUpdate()
        {
            // While the cursor is disabled, both targets drop to zero, so it shrinks and empties
            // instead of vanishing at once.
            float targetFill = _cursor.CursorEnabled ? _targetFill : 0;
            float targetSize = _cursor.CursorEnabled ? _targetSize : 0;
            
            // Lerp uses t = deltaTime × speed, clamped to 1. At 60 fps with speed 15, t = 0.25, so
            // fill rising from 0.1 to 1.0 reaches 0.325 after one frame. A slow frame with t ≥ 1
            // snaps straight to the target.
            _currentFill = Mathf.Lerp(_currentFill, targetFill, Time.unscaledDeltaTime * _cursorPref.fillSpeed);
            _cursorMaterial.SetFloat("_Fill", _currentFill);

            // ADJUST SIZE:
            _currentSize = Mathf.Lerp(_currentSize, targetSize, Time.unscaledDeltaTime * _cursorPref.scaleSpeed);
            _mouseRect.sizeDelta = Vector2.one * _currentSize;

            // Reassigned every frame so the image renders with the local copy that carries the
            // values set above.
            _cursorImage.material = _cursorMaterial;

            // CHANGE ALPHA:
            SetCursorAlpha();
        }

        #endregion

        private void SetCursorTextures()
        {
            _cursorMaterial.SetTexture("_GradientTex", _cursorPref.sdfImage);
            _cursorImage.texture = _cursorPref.cursorImage;
            _dropShadowImage.texture = _cursorPref.dropShadowImage;
        }

        private void SetCursorAlpha()
        {
            // Creates the copy if this runs before Init has made one.
            if(_cursorMaterial == null)
                _cursorMaterial = Instantiate(_cursorImage.material);

            // Full alpha when game and UI touch are both on, or when only UI touch is on and the
            // pointer is over UI. Every other case, including game touch alone, gets half alpha.
            if(_cursor.GameTouchEnabled && _cursor.UITouchEnabled)
                SetEnabledState();
            else if(_cursor.UITouchEnabled)
            {
                if(_cursor.IsOverUI)
                    SetEnabledState();
                else
                    SetDisabledState();
            }
            else
            {
                SetDisabledState();
            }
        }

        private void SetEnabledState()
        {
            _cursorMaterial.SetFloat("_Alpha", 1);
        }

        private void SetDisabledState()
        {
            _cursorMaterial.SetFloat("_Alpha", 0.5f);
        }

        /// <summary>
        /// The target fill is maxFill only for a press while input is enabled; a release or
        /// disabled input returns it to minFill.
        /// </summary>
        public void Fill(bool state, bool inputEnabled)
        {
            if(inputEnabled)
            {
                if(state)
                {
                    _targetFill = _cursorPref.maxFill;
                }
                else
                {
                    _targetFill = _cursorPref.minFill;
                }
            }
            else
            {
                _targetFill = _cursorPref.minFill;
            }
        }

        /// <summary>
        /// Classifies enabled or disabled the same way SetCursorAlpha does, sets the size target,
        /// then passes that result to Fill. With the default values, a press while enabled targets
        /// size 20 and fill 1.0. A press while disabled targets size 50 (the same as maxSize) and
        /// fill 0.1.
        /// </summary>
        public void Click(bool state)
        {
            bool inputEnabled;

            // Enabled state
            if(_cursor.GameTouchEnabled && _cursor.UITouchEnabled)
            {
                SetEnabledClick(state);
                inputEnabled = true;
            }
            // Mostly enabled but has UI state and not over UI, it's disabled
            else if(_cursor.UITouchEnabled)
            {
                if(_cursor.IsOverUI) // over UI - trig enabled
                {
                    SetEnabledClick(state);
                    inputEnabled = true;
                }
                else // disabled
                {
                    SetDisabledClick(state);
                    inputEnabled = false;
                }
            }
            else
            {
                SetDisabledClick(state);
                inputEnabled = false;
            }

            Fill(state, inputEnabled);
        }


        private void SetEnabledClick(bool state)
        {
            if(state)
            {
                _targetSize = _cursorPref.clickedSize;
            }
            else
            {
                _targetSize = _cursorPref.maxSize;
            }
        }

        private void SetDisabledClick(bool state)
        {
            if(state)
            {
                _targetSize = _cursorPref.clickedSizeInputDisabled;
            }
            else
            {
                // A release returns to maxSize in both the enabled and disabled branches.
                _targetSize = _cursorPref.maxSize;
            }
        }
    }
}
