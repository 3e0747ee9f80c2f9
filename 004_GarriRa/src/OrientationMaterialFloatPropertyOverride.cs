/*
 * Stores a list of named float shader properties for each orientation, then pushes them into one
 * referenced Material or reads them back from it. SyncOverrideArrays keeps the two lists parallel:
 * after either list is edited, the matching On...OverridesChanged call resizes the other list to
 * the same length and copies the names across, so only the values differ. Apply methods write
 * every pair with SetFloat. IsData checks compare the Material's current floats with a list and
 * skip names the Material lacks. Because the Material object itself is changed, anything else
 * using it sees the new values too.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GarriRa
{
    /// <summary>
    /// Overrides floats properties of a Material depending on the Device Orientation
    /// </summary>
    [ExecuteInEditMode]
    public class OrientationMaterialFloatPropertyOverride : MonoBehaviour, IOrientationOverride, IOrientationOverrideCopy<OrientationMaterialFloatPropertyOverride, Material>, IOrientationOverrideCopy<Material, OrientationMaterialFloatPropertyOverride>
    {
        /// <summary>
        /// One shader property name together with the float it should hold in one orientation.
        /// </summary>
        [System.Serializable]
        public class PropertyPair
        {
            public string propertyName;
            public float propertyValue;
        }

        [SerializeField]
        private List<PropertyPair> _propertyPairsPortrait = new List<PropertyPair>();

        [SerializeField]
        private List<PropertyPair> _propertyPairsLandscape = new List<PropertyPair>();

        /// <summary>
        /// Material edited in place; no Renderer is involved, so a change reaches every user of
        /// this Material.
        /// </summary>
        [SerializeField]
        private Material _material;

        /// <summary>
        /// Static tag returned by GetShortName.
        /// </summary>
        private static string _shortName = "[MP]";

        // ##############################################################################
        #region IOrientationOverrideCopy implementation

        /// <summary>
        /// Copy landscape data from the orientation override to some other <see cref="Material"/>
        /// </summary>
        /// <param name="o"></param>
        /// <param name="d"><see cref="Material"/></param>
        public void CopyLandscapeData(OrientationMaterialFloatPropertyOverride o, Material d)
        {
            // Writes every pair in list order; unlike the IsData checks, no HasProperty filter is
            // applied here.
            foreach(PropertyPair pair in o._propertyPairsLandscape)
            {
                d.SetFloat(pair.propertyName, pair.propertyValue);
            }
        }

        /// <summary>
        /// Copy portrait data from the orientation override to some other <see cref="Material"/>
        /// </summary>
        /// <param name="o"></param>
        /// <param name="d"><see cref="Material"/></param>
        public void CopyPortraitData(OrientationMaterialFloatPropertyOverride o, Material d)
        {
            foreach (PropertyPair pair in o._propertyPairsPortrait)
            {
                d.SetFloat(pair.propertyName, pair.propertyValue);
            }
        }

        /// <summary>
        /// Copy landscape data from some <see cref="Material"/>
        /// </summary>
        /// <param name="d"><see cref="Material"/></param>
        /// <param name="o"></param>
        public void CopyLandscapeData(Material d, OrientationMaterialFloatPropertyOverride o)
        {
            // Refreshes only the values of pairs already in the list; names are neither added nor
            // removed, so an empty list captures nothing.
            foreach (PropertyPair pair in o._propertyPairsLandscape)
            {
                pair.propertyValue = d.GetFloat(pair.propertyName);
            }
        }

        /// <summary>
        /// Copy portrait data from some <see cref="Material"/>
        /// </summary>
        /// <param name="d"><see cref="Material"/></param>
        /// <param name="o"></param>
        public void CopyPortraitData(Material d, OrientationMaterialFloatPropertyOverride o)
        {
            foreach (PropertyPair pair in o._propertyPairsPortrait)
            {
                pair.propertyValue = d.GetFloat(pair.propertyName);
            }
        }

        #endregion
        // ##############################################################################
        #region IOrientationOverride implementatio

        public void OnLandscapeOverridesChanged()
        {
            // The landscape list is the one that changed, so the portrait list is reshaped to
            // follow it.
            SyncOverrideArrays(
                _propertyPairsLandscape,
                _propertyPairsPortrait
            );
        }

        public void OnPortraitOverridesChanged()
        {
            SyncOverrideArrays(
                _propertyPairsPortrait,
                _propertyPairsLandscape
            );
        }

        /// <summary>
        /// Makes otherOverridelist the same length as activeOverrideList, with the same names in
        /// the same order; values in the other list are kept at every index that survives.
        /// </summary>
        private void SyncOverrideArrays(List<PropertyPair> activeOverrideList, List<PropertyPair> otherOverridelist)
        {
            // Whichever list reaches this longer length decides between trimming and padding the
            // other list.
            int maxPairCount = Mathf.Max(otherOverridelist.Count, activeOverrideList.Count);

            // The other list is at least as long, so its surplus tail is dropped; with equal
            // lengths the loop runs zero times.
            if (otherOverridelist.Count == maxPairCount)
            {
                // Remove unnecessary values:
                for (int i = activeOverrideList.Count; i < maxPairCount; i++)
                {
                    // Always removes at index activeOverrideList.Count, because each removal
                    // shifts the next surplus item into that slot. With 3 active and 5 other
                    // pairs, index 3 is removed twice, leaving 3. An empty active list empties the
                    // other list this way.
                    otherOverridelist.RemoveAt(activeOverrideList.Count);
                }
            }
            else
            {
                // Add required values:
                for (int i = otherOverridelist.Count; i < maxPairCount; i++)
                {
                    // The other list is shorter, so pairs are appended using the active list's
                    // names with value 0. With 4 active and 2 other pairs, pairs named after
                    // active[2] and active[3] are added.
                    PropertyPair newPair = new PropertyPair();
                    newPair.propertyName = activeOverrideList[i].propertyName;
                    newPair.propertyValue = 0;
                    otherOverridelist.Add(newPair);
                }
            }

            // Sync names:
            for (int i = 0; i < activeOverrideList.Count; i++)
            {
                // Renames by position, so reordering entries in one list renames the other list's
                // entries without moving their values.
                otherOverridelist[i].propertyName = activeOverrideList[i].propertyName;
            }
        }

        /// <summary>
        /// Reads the Material's current floats into the portrait list's existing pairs; does
        /// nothing without a Material.
        /// </summary>
        public void CopyMaterialPropertyValueToPortraitOverride()
        {
            if (HasMaterial())
            {
                CopyPortraitData(_material, this);
            }
        }

        public void CopyMaterialPropertyValueToLandscapeOverride()
        {
            if (HasMaterial())
            {
                CopyLandscapeData(_material, this);
            }
        }

        /// <summary>
        /// Skipped when no Material is assigned.
        /// </summary>
        public void ApplyLandscapeOverrides()
        {
            if (HasMaterial())
            {
                CopyLandscapeData(this, _material);
            }
        }

        public void ApplyPortraitOverrides()
        {
            if (HasMaterial())
            {
                CopyPortraitData(this, _material);
            }
        }

        public bool IsDataPortrait()
        {
            return IsUsingOverrideData(_propertyPairsPortrait);
        }

        public bool IsDataLandscape()
        {
            return IsUsingOverrideData(_propertyPairsLandscape);
        }

        /// <summary>
        /// Returns true unless some pair names a property the Material has and its float differs.
        /// No Material, an empty list, or only unknown names all give true.
        /// </summary>
        private bool IsUsingOverrideData(List<PropertyPair> propertyPairs)
        {
            bool valid = true;
            if (HasMaterial())
            {
                foreach (PropertyPair pair in propertyPairs)
                {
                    // Uses exact != on floats, so any rounding difference counts as a mismatch.
                    if (IsShaderPropertyValid(pair.propertyName) && _material.GetFloat(pair.propertyName) != pair.propertyValue)
                    {
                        // The loop keeps going after a mismatch; the result depends only on
                        // whether any pair failed.
                        valid = false;
                    }
                }
            }
            return valid;
        }

        public bool IsUsingOverride()
        {
            return IsDataPortrait() || IsDataLandscape();
        }

        public bool IsDataInSync()
        {
            return ((OrientationOverrideManager.IsLandscape() == true) && IsDataLandscape()) || (OrientationOverrideManager.IsPortrait() && IsDataPortrait());
        }

        /// <summary>
        /// With no Material both IsData checks return true, so the result is true exactly when no
        /// Material is assigned.
        /// </summary>
        public bool IsUnnecessary()
        {
            return IsDataPortrait() && IsDataLandscape() && !HasMaterial();
        }

        public bool IsPortraitDataValid()
        {
            // Needs at least one pair, and every name must be a property of the current Material;
            // false whenever no Material is set.
            return _propertyPairsPortrait.Count > 0 && AreOverridePropertyNamesValid(_propertyPairsPortrait);
        }

        public bool IsLandscapeDataValid()
        {
            return _propertyPairsLandscape.Count > 0 && AreOverridePropertyNamesValid(_propertyPairsLandscape);
        }

        private bool AreOverridePropertyNamesValid(List<PropertyPair> propertyPairList)
        {
            bool valid = true;
            foreach (PropertyPair pair in propertyPairList)
            {
                if (!IsShaderPropertyValid(pair.propertyName))
                {
                    valid = false;
                }
            }
            return valid;
        }

        /// <summary>
        /// Material.HasProperty consults the shader of the assigned Material, so validity follows
        /// that shader.
        /// </summary>
        private bool IsShaderPropertyValid(string property)
        {
            return HasMaterial() && _material.HasProperty(property);
        }

        public GameObject GetGameObject()
        {
            // Unity's overloaded == treats a destroyed component as null, so this returns null
            // rather than touching gameObject.
            return this == null ? null : gameObject;
        }

        private bool HasMaterial()
        {
            return _material != null;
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
            // Fixed at false; this component has no serialized flag for it.
            return false;
        }

        public string GetShortName()
        {
            return _shortName;
        }

        #endregion
    }
}
