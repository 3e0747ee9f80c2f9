/*
 * Keeps two saved sets of a Camera's near and far clip planes, one for portrait and one for
 * landscape, and moves them between those sets and the Camera on the same GameObject. The
 * component-to-camera Copy overloads write a saved set into a Camera. The camera-to-component
 * overloads capture a Camera's current planes into a set. The public Copy and Apply methods wrap
 * both behind a lazy Camera lookup. The IsData checks compare the live planes with each set, and
 * IsDataInSync pairs those checks with the orientation reported by OrientationOverrideManager.
 */
using UnityEngine;

namespace GarriRa
{
    /// <summary>
    /// This Component allows us to override the values of a <see cref="Camera"/>
    /// depending on the device orientation
    /// </summary>
    [ExecuteInEditMode]
    [RequireComponent(typeof(Camera))]
    public class OrientationCameraOverride : MonoBehaviour, IOrientationOverride, IOrientationOverrideCopy<OrientationCameraOverride, Camera>, IOrientationOverrideCopy<Camera, OrientationCameraOverride>
    {
        /// <summary>
        /// Clip planes used in portrait, serialized with the component through the nested
        /// CameraData class.
        /// </summary>
        [SerializeField]
        private CameraData _portrait;

        [SerializeField]
        private CameraData _landscape;

        /// <summary>
        /// Serialized flag that IsSaveDirectlyInPrefab returns as is; nothing else in this class
        /// reads it.
        /// </summary>
        [SerializeField]
        private bool _saveDirectlyOnPrefab;

        /// <summary>
        /// Camera on the same GameObject, cached in OnEnable and fetched again by HasCamera
        /// whenever it reads as null.
        /// </summary>
        private Camera _camera = null;

        /// <summary>
        /// Static, so every instance returns the same tag from GetShortName.
        /// </summary>
        private static string _shortName = "[C]";

        private void OnEnable()
        {
            _camera = gameObject.GetComponent<Camera>();
        }

        // ##########################################################################

        /// <summary>
        /// Copy landscape data from the orientation override to some other <see cref="Camera"/>
        /// </summary>
        /// <param name="o"></param>
        /// <param name="d"><see cref="Camera"/></param>
        public void CopyLandscapeData(OrientationCameraOverride o, Camera d)
        {
            // Delegates to CameraData.ApplyToCameraValues, which sets both near and far on d.
            _landscape.ApplyToCameraValues(d);
        }

        /// <summary>
        /// Copy portrait data from the orientation override to some other <see cref="Camera"/>
        /// </summary>
        /// <param name="o"></param>
        /// <param name="d"><see cref="Camera"/></param>
        public void CopyPortraitData(OrientationCameraOverride o, Camera d)
        {
            _portrait.ApplyToCameraValues(d);
        }

        /// <summary>
        /// Copy landscape data from some <see cref="Camera"/>
        /// </summary>
        /// <param name="d"><see cref="Camera"/></param>
        /// <param name="o"></param>
        public void CopyLandscapeData(Camera d, OrientationCameraOverride o)
        {
            // Delegates to CameraData.CopyFromCameraValues, which reads both planes from d into
            // the landscape set.
            _landscape.CopyFromCameraValues(d);
        }

        /// <summary>
        /// Copy portrait data from some <see cref="Camera"/>
        /// </summary>
        /// <param name="d"><see cref="Camera"/></param>
        /// <param name="o"></param>
        public void CopyPortraitData(Camera d, OrientationCameraOverride o)
        {
            _portrait.CopyFromCameraValues(d);
        }

        /// <summary>
        /// Snapshots the live Camera into the portrait set; when no Camera can be found nothing is
        /// copied and the saved values stay as they were.
        /// </summary>
        public void CopyCameraDataToPortraitOverride()
        {
            if (HasCamera())
            {
                CopyPortraitData(_camera, this);
            }
        }

        public void CopyCameraDataToLandscapeOverride()
        {
            if (HasCamera())
            {
                CopyLandscapeData(_camera, this);
            }
        }

        // ##########################################################################

        public void ApplyLandscapeOverrides()
        {
            if (HasCamera())
            {
                // Skipped silently when HasCamera finds no Camera, so calling Apply on a
                // Camera-less object has no effect.
                CopyLandscapeData(this, _camera);
            }
        }

        public void ApplyPortraitOverrides()
        {
            if (HasCamera())
            {
                CopyPortraitData(this, _camera);
            }
        }

        public bool IsDataPortrait()
        {
            // Uses exact float equality on both planes, so a far plane of 1000.001 against a saved
            // 1000 does not count as portrait.
            return HasCamera() && _camera.nearClipPlane == _portrait.nearClipPlane && _camera.farClipPlane == _portrait.farClipPlane;
        }

        public bool IsDataLandscape()
        {
            return HasCamera() && _camera.nearClipPlane == _landscape.nearClipPlane && _camera.farClipPlane == _landscape.farClipPlane;
        }

        /// <summary>
        /// True when the Camera currently matches either saved set.
        /// </summary>
        public bool IsUsingOverride()
        {
            return IsDataPortrait() || IsDataLandscape();
        }

        public bool IsDataInSync()
        {
            // Landscape is tested first; if that fails, the portrait branch asks the manager a
            // second time instead of reusing the first answer.
            return ((OrientationOverrideManager.IsLandscape() == true) && IsDataLandscape()) || (OrientationOverrideManager.IsPortrait() && IsDataPortrait());
        }

        public bool IsUnnecessary()
        {
            // True when both saved sets equal the Camera's current planes, so switching
            // orientation would change nothing, or when no Camera exists at all.
            return (IsDataPortrait() && IsDataLandscape()) || !HasCamera();
        }

        public bool IsPortraitDataValid()
        {
            return _portrait != null;
        }

        public bool IsLandscapeDataValid()
        {
            return _landscape != null;
        }

        public GameObject GetGameObject()
        {
            // Unity's overloaded == treats a destroyed component as null, so this returns null
            // instead of touching gameObject on a destroyed object.
            return this == null ? null : gameObject;
        }

        /// <summary>
        /// Falls back to GetComponent whenever the cache is null, which covers calls made before
        /// OnEnable or after the cached Camera was destroyed.
        /// </summary>
        private bool HasCamera()
        {
            if (_camera == null)
            {
                _camera = gameObject.GetComponent<Camera>();
            }
            return _camera != null;
        }

        // ##########################################################################

        public void ApplyPortraitOverridesBatch(string batchLabel)
        {
            // The label names an undo step in the editor; outside it the data is simply applied.
            ApplyPortraitOverrides();
        }

        public void ApplyLandscapeOverridesBatch(string batchLabel)
        {
            ApplyLandscapeOverrides();
        }

        public bool IsSaveDirectlyInPrefab()
        {
            return _saveDirectlyOnPrefab;
        }

        public string GetShortName()
        {
            return _shortName;
        }

        /// <summary>
        /// Only the near and far planes are stored, so every other Camera setting is left untouched
        /// by these overrides.
        /// </summary>
        [System.Serializable]
        private class CameraData
        {
            public float nearClipPlane;
            public float farClipPlane;

            public void ApplyToCameraValues(Camera targetCamera)
            {
                targetCamera.nearClipPlane = nearClipPlane;
                targetCamera.farClipPlane = farClipPlane;
            }

            public void CopyFromCameraValues(Camera sourceCamera)
            {
                nearClipPlane = sourceCamera.nearClipPlane;
                farClipPlane = sourceCamera.farClipPlane;
            }
        }
    }
}
