using UnityEngine;

namespace GarriRa
{
    /// <summary>
    /// This Component allows us to override the values of a <see cref="BoxCollider"/>
    /// depending on the device orientation
    /// </summary>
    [ExecuteInEditMode]
    [RequireComponent(typeof(BoxCollider))]
    public class OrientationBoxColliderOverride : MonoBehaviour, IOrientationOverride, IOrientationOverrideCopy<OrientationBoxColliderOverride, BoxCollider>, IOrientationOverrideCopy<BoxCollider, OrientationBoxColliderOverride>
    {
        [SerializeField]
        private BoxColliderInfo _portrait;

        [SerializeField]
        private BoxColliderInfo _landscape;

        [SerializeField]
        private bool _saveDirectlyOnPrefab;

        private BoxCollider _collider = null;

        private static string _shortName = "[BC]";

        private void OnEnable()
        {
            _collider = gameObject.GetComponent<BoxCollider>();
        }

        // ##########################################################################

        /// <summary>
        /// Copy landscape data from the orientation override to some other <see cref="BoxCollider"/>
        /// </summary>
        /// <param name="o"></param>
        /// <param name="d"><see cref="BoxCollider"/></param>
        public void CopyLandscapeData(OrientationBoxColliderOverride o, BoxCollider d)
        {
            // The copy reads from the given override o, not from this instance, so one component
            // can push another's stored values onto any collider.
            d.size = o._landscape.size;
            d.center = o._landscape.center;
        }

        /// <summary>
        /// Copy portrait data from the orientation override to some other <see cref="BoxCollider"/>
        /// </summary>
        /// <param name="o"></param>
        /// <param name="d"><see cref="BoxCollider"/></param>
        public void CopyPortraitData(OrientationBoxColliderOverride o, BoxCollider d)
        {
            d.size = o._portrait.size;
            d.center = o._portrait.center;
        }

        /// <summary>
        /// Copy landscape data from some <see cref="BoxCollider"/>
        /// </summary>
        /// <param name="d"><see cref="BoxCollider"/></param>
        /// <param name="o"></param>
        public void CopyLandscapeData(BoxCollider d, OrientationBoxColliderOverride o)
        {
            // Writes into o's stored landscape info; if that info is null this throws.
            o._landscape.size = d.size;
            o._landscape.center = d.center;
        }

        /// <summary>
        /// Copy portrait data from some <see cref="BoxCollider"/>
        /// </summary>
        /// <param name="d"><see cref="BoxCollider"/></param>
        /// <param name="o"></param>
        public void CopyPortraitData(BoxCollider d, OrientationBoxColliderOverride o)
        {
            o._portrait.size = d.size;
            o._portrait.center = d.center;
        }

        public void CopyBoxColliderValuesToPortrait()
        {
            if (HasBoxCollider())
            {
                CopyPortraitData(_collider, this);
            }
        }

        public void CopyBoxColliderValuesToLandscape()
        {
            if (HasBoxCollider())
            {
                CopyLandscapeData(_collider, this);
            }
        }

        // ##########################################################################

        public void ApplyLandscapeOverrides()
        {
            if (HasBoxCollider())
            {
                CopyLandscapeData(this, _collider);
            }
        }

        public void ApplyPortraitOverrides()
        {
            if (HasBoxCollider())
            {
                CopyPortraitData(this, _collider);
            }
        }

        public bool IsDataPortrait()
        {
            // Vector3 == compares within a small tolerance, so tiny float drift still counts as a
            // match.
            return HasBoxCollider() && _collider.size == _portrait.size && _collider.center == _portrait.center;
        }

        public bool IsDataLandscape()
        {
            return HasBoxCollider() && _collider.size == _landscape.size && _collider.center == _landscape.center;
        }

        public bool IsUsingOverride()
        {
            return IsDataPortrait() || IsDataLandscape();
        }

        public bool IsDataInSync()
        {
            // Only the branch for the current orientation is checked, so data that matches the
            // other orientation reports out of sync.
            return ((OrientationOverrideManager.IsLandscape() == true) && IsDataLandscape()) || (OrientationOverrideManager.IsPortrait() && IsDataPortrait());
        }

        public bool IsUnnecessary()
        {
            // Unnecessary when both orientations hold the collider's current values, or when there
            // is no collider to override.
            return (IsDataPortrait() && IsDataLandscape()) || !HasBoxCollider();
        }

        public bool IsPortraitDataValid()
        {
            // A serialized class field is normally filled by the serializer, so this is mostly
            // false only for instances that were never serialized.
            return _portrait != null;
        }

        public bool IsLandscapeDataValid()
        {
            return _landscape != null;
        }

        public GameObject GetGameObject()
        {
            // Unity's overloaded == makes a destroyed component equal null, which avoids touching
            // gameObject on a dead object.
            return this == null ? null : gameObject;
        }

        private bool HasBoxCollider()
        {
            // Re-fetches the collider lazily because the cached reference can be empty when a
            // check runs before OnEnable or after the collider was swapped.
            if (_collider == null)
            {
                _collider = gameObject.GetComponent<BoxCollider>();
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

    [System.Serializable]
    public class BoxColliderInfo
    {
        public Vector3 center;
        /// <summary>
        /// Defaults to unit size so a fresh entry matches a newly added BoxCollider rather than a
        /// zero-size box.
        /// </summary>
        public Vector3 size = Vector3.one;
    }
}
