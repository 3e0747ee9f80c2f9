/*
 * Acts as the central cursor service, implementing ICursorListener. Awake initialises the required
 * CursorRenderer; in landscape it also enables game and UI touch, hides and confines the system
 * pointer and caches the canvas rect. Other code flips touch, visibility and over-UI flags through
 * the listener methods, then calls OnUpdate each frame with a screen position. OnUpdate moves the
 * cursor rect on the canvas, drives the renderer's easing, and publishes the pointer position and
 * glow radii as a global shader vector.
 */
using UnityEngine;
using UnityEngine.Serialization;

namespace WelviTor
{
    [RequireComponent(typeof(CursorRenderer))]
    public class MVCursor : Service<MVCursor>, ICursorListener
    {
        #region Variables

        /// <summary>
        /// The radii are fractions of the screen height; OnUpdate multiplies them by Screen.height,
        /// so the glow scales with resolution.
        /// </summary>
        [Tooltip("Hover glow radius as proportion of screen height")]
        [SerializeField] private float _glowCentreRadius = 0.025f;

        [Tooltip("Hover glow falloff radius as proportion of screen height")]
        [SerializeField] private float _glowFalloffRadius = 0.1f;

        [SerializeField] private Canvas _canvas; // canvas to place the cursor into

        [SerializeField] private RectTransform _mouseRect; // canvas rect to move the cursor on

        [SerializeField] CursorRenderer _cursorRenderer; // prefab cursor rendered

        private bool _gameTouchEnabled;
        private bool _uiTouchEnabled;
        private bool _isOverUI;
        private bool _cursorEnabled = true;
        private RectTransform _canvasRect;

        /// <summary>
        /// Static, so the global glow keyword is set once across all instances rather than once per
        /// Awake.
        /// </summary>
        private static bool s_hasInitialisedShaderKeywords;

        public bool UITouchEnabled => _uiTouchEnabled;
        public bool GameTouchEnabled => _gameTouchEnabled;

        public bool IsOverUI => _isOverUI;

        public bool CursorEnabled => _cursorEnabled;

        #endregion


        #region Unity functions

        protected override void Awake()
        {
            if(_cursorRenderer == null)
                _cursorRenderer = GetComponent<CursorRenderer>();

            // The base Awake, touch flags, pointer changes and canvas rect lookup all run only in
            // landscape.
            if(GarriRa.OrientationOverrideManager.IsLandscape(true))
            {
                base.Awake();

                EnableGameCursor();
                EnableUICursor();
                _cursorEnabled = true;

                // The system pointer is hidden and kept inside the window because the canvas
                // cursor is drawn in its place.
                Cursor.visible = false;
                Cursor.lockState = CursorLockMode.Confined;

                _canvasRect = _canvas.GetComponent<RectTransform>();
            }

            if(!s_hasInitialisedShaderKeywords)
            {
                if(GarriRa.OrientationOverrideManager.IsLandscape(true))
                {
                    // We need to enable this shader keyword because the periphery has a glowy
                    // emission map that it should only use while the cursor is in the screen
                    Shader.EnableKeyword("GLOBAL_MOUSE_CENTERED_GLOW_ON");
                }
                else
                {
                    // Turn off glow that's active by default
                    Shader.DisableKeyword("GLOBAL_MOUSE_CENTERED_GLOW_ON");
                }

                s_hasInitialisedShaderKeywords = true;
            }

            // Runs in both orientations; in portrait the renderer deactivates itself.
            _cursorRenderer.Init(this);
        }

        /// <summary>
        /// Reruns the renderer setup with new preferences. The material copy and the current fill
        /// and size carry over, so the change eases in.
        /// </summary>
        public void ReInitialise(CursorPref pref)
        {
            _cursorRenderer.Init(this, pref);
        }

        #endregion

        #region Other functions

        public void ShowCursor()
        {
            _cursorEnabled = true;
            _cursorRenderer.Show();
        }

        public void HideCursor()
        {
            _cursorEnabled = false;
            _cursorRenderer.Hide();
        }

        public void EnableGameCursor()
        {
            _gameTouchEnabled = true;
        }

        public void DisableGameCursor()
        {
            _gameTouchEnabled = false;
        }

        public void EnableUICursor()
        {
            _uiTouchEnabled = true;
        }

        public void DisableUICursor()
        {
            _uiTouchEnabled = false;
        }

        public void ShowDefaultCursor()
        {
            _cursorRenderer.Click(false);
        }

        public void ShowClickedCursor()
        {
            _cursorRenderer.Click(true);
        }

        /// <summary>
        /// Besides moving the rect, this packs the raw screen position into x and y of a vector. z
        /// holds the inner glow radius in pixels and w holds the reciprocal of the falloff width.
        /// With the defaults on a 1080-pixel-high screen, z = 27 and w = 1/108 ≈ 0.00926.
        /// </summary>
        public void OnUpdate(Vector2 mouseScreenPosition)
        {
            // Dividing by the canvas x scale converts pixels to canvas units for both axes; at
            // scale 2, a pointer at (800, 600) maps to (400, 300). The result is then clamped to
            // the canvas rect so the cursor stays on it.
            Vector2 mousePositionOnCanvas = mouseScreenPosition / _canvas.transform.localScale.x;

            mousePositionOnCanvas.x = Mathf.Clamp(mousePositionOnCanvas.x, 0, _canvasRect.rect.width);
            mousePositionOnCanvas.y = Mathf.Clamp(mousePositionOnCanvas.y, 0, _canvasRect.rect.height);

            _mouseRect.anchoredPosition = mousePositionOnCanvas;
            _cursorRenderer.OnUpdate();

            // Center of the mouse
            Vector4 mousePos = mouseScreenPosition;

            // The radius of the inner glow
            mousePos.z = _glowCentreRadius * Screen.height;

            // How far beyond the inner radius the falloff is
            mousePos.w = 1.0f / (_glowFalloffRadius * Screen.height);

            // Send to the shader
            Shader.SetGlobalVector("_mousePosition", mousePos);
        }

        /// <summary>
        /// This only stores the flag; the renderer reads it when choosing alpha and click size.
        /// </summary>
        public void SetIsOverUI(bool state)
        {
            _isOverUI = state;
        }

        #endregion
    }
}
