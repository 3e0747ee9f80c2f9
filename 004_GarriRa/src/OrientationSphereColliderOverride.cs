/*
 * Holds a radius and center for portrait and another pair for landscape, and copies them to or
 * from the SphereCollider on the same GameObject. The object-to-collider Copy overloads write a
 * saved set into a collider, and the collider-to-object overloads capture a collider's values into
 * a set. The Apply and Copy...Values methods run these against the cached collider. The IsData
 * checks compare the live collider with each set, and the sync and usage checks build on them
 * together with the orientation from OrientationOverrideManager.
 */
using UnityEngine;

namespace GarriRa
{
    /// <summary>
    /// This Component allows us to override the values of a <see cref="SphereCollider"/>
    /// depending on the device orientation
    /// </summary>
    [ExecuteInEditMode]
    [RequireComponent(typeof(SphereCollider))]
    public class OrientationSphereColliderOverride : MonoBehaviour, IOrientationOverride, IOrientationOverrideCopy<OrientationSphereColliderOverride, SphereCollider>, IOrientationOverrideCopy<SphereCollider, OrientationSphereColliderOverride>
    {
        /// <summary>
        /// Portrait radius and center; a new SphereColliderInfo starts with radius 1 and center at
        /// the origin.
        /// </summary>
        [SerializeField]
        private SphereColliderInfo _portrait;

        [SerializeField]
        private SphereColliderInfo _landscape;

        /// <summary>
        /// Serialized flag that IsSaveDirectlyInPrefab returns as is.
        /// </summary>
        [SerializeField]
        private bool _saveDirectlyOnPrefab;

        /// <summary>
        /// Collider on the same GameObject, cached in OnEnable and fetched again by
        /// HasSphereCollider when null.
        /// </summary>
        private SphereCollider _collider = null;

        /// <summary>
        /// Static tag returned by GetShortName.
        /// </summary>
        private static string _shortName = "[SC]";

        private void OnEnable()
        {
            _collider = gameObject.GetComponent<SphereCollider>();
        }

        // ##########################################################################

        /// <summary>
        /// Copy landscape data from the orientation override to some other <see cref="SphereCollider"/>
        /// </summary>
        /// <param name="o"></param>
        /// <param name="d"><see cref="SphereCollider"/></param>
        public void CopyLandscapeData(OrientationSphereColliderOverride o, SphereCollider d)
        {
            // Reads from o rather than this, so one component can push its landscape set into any
            // given SphereCollider.
            d.radius = o._landscape.radius;
            d.center = o._landscape.center;
        }

        /// <summary>
        /// Copy portrait data from the orientation override to some other <see cref="SphereCollider"/>
        /// </summary>
        /// <param name="o"></param>
        /// <param name="d"><see cref="SphereCollider"/></param>
        public void CopyPortraitData(OrientationSphereColliderOverride o, SphereCollider d)
        {
            d.radius = o._portrait.radius;
            d.center = o._portrait.center;
        }

        /// <summary>
        /// Copy landscape data from some <see cref="SphereCollider"/>
        /// </summary>
        /// <param name="d"><see cref="SphereCollider"/></param>
        /// <param name="o"></param>
        public void CopyLandscapeData(SphereCollider d, OrientationSphereColliderOverride o)
        {
            // Overwrites o's landscape set with d's current radius and center.
            o._landscape.radius = d.radius;
            o._landscape.center = d.center;
        }

        /// <summary>
        /// Copy portrait data from some <see cref="SphereCollider"/>
        /// </summary>
        /// <param name="d"><see cref="SphereCollider"/></param>
        /// <param name="o"></param>
        public void CopyPortraitData(SphereCollider d, OrientationSphereColliderOverride o)
        {
            o._portrait.radius = d.radius;
            o._portrait.center = d.center;
        }

        /// <summary>
        /// Snapshots the live collider into the portrait set; does nothing when no collider is
        /// found.
        /// </summary>
        public void CopySphereColliderValuesToPortrait()
        {
            if (HasSphereCollider())
            {
                CopyPortraitData(_collider, this);
            }
        }

        public void CopySphereColliderValuesToLandscape()
        {
            if (HasSphereCollider())
            {
                CopyLandscapeData(_collider, this);
            }
        }

        // ##########################################################################

        public void ApplyLandscapeOverrides()
        {
            // Skipped silently when no SphereCollider can be found.
            if (HasSphereCollider())
            {
                CopyLandscapeData(this, _collider);
            }
        }

        public void ApplyPortraitOverrides()
        {
            if (HasSphereCollider())
            {
                CopyPortraitData(this, _collider);
            }
        }

        public bool IsDataPortrait()
        {
            // The radius uses exact float ==, while the center uses Vector3 ==, which accepts
            // differences below a very small tolerance.
            return HasSphereCollider() && _collider.radius == _portrait.radius && _collider.center == _portrait.center;
        }

        public bool IsDataLandscape()
        {
            return HasSphereCollider() && _collider.radius == _landscape.radius && _collider.center == _landscape.center;
        }

        public bool IsUsingOverride()
        {
            return IsDataPortrait() || IsDataLandscape();
        }

        public bool IsDataInSync()
        {
            // Landscape is tested first; the portrait branch asks the manager again instead of
            // reusing that answer.
            return ((OrientationOverrideManager.IsLandscape() == true) && IsDataLandscape()) || (OrientationOverrideManager.IsPortrait() && IsDataPortrait());
        }

        public bool IsUnnecessary()
        {
            // True when both sets equal the collider's current values, so switching orientation
            // changes nothing, or when there is no collider.
            return (IsDataPortrait() && IsDataLandscape()) || !HasSphereCollider();
        }

        public bool IsPortraitDataValid()
        {
            // Checks only that the set exists, not its values.
            return _portrait != null;
        }

        public bool IsLandscapeDataValid()
        {
            return _landscape != null;
        }

        public GameObject GetGameObject()
        {
            // Returns null for a destroyed component, using Unity's overloaded ==.
            return this == null ? null : gameObject;
        }

        /// <summary>
        /// Falls back to GetComponent whenever the cache is null, which covers calls made before
        /// OnEnable.
        /// </summary>
        private bool HasSphereCollider()
        {
            if (_collider == null)
            {
                _collider = gameObject.GetComponent<SphereCollider>();
            }

            return _collider != null;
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
    }

    /// <summary>
    /// Serializable radius and center pair, stored once per orientation.
    /// </summary>
    [System.Serializable]
    public class SphereColliderInfo
    {
        public float radius = 1.0f;
        public Vector3 center;
    }
}
