/*
 * Stores a list of named Vector3 shader properties for each orientation and moves them between
 * those lists and one referenced Material. SyncOverrideArrays keeps the portrait and landscape
 * lists the same length and keeps their names identical by position, so only the values differ.
 * Apply methods write each pair with SetVector, and the Copy...Override methods read the
 * Material's current vectors into the existing pairs. IsData checks compare vectors exactly for
 * the names the Material declares. The Material asset is changed in place, so other users of it
 * are affected.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GarriRa
{
    /// <summary>
    /// Overrides Vector3 properties of a Material depending on the Device Orientation
    /// </summary>
    [ExecuteInEditMode]
    public class OrientationMaterialVector3PropertyOverride : MonoBehaviour, IOrientationOverride, IOrientationOverrideCopy<OrientationMaterialVector3PropertyOverride, Material>, IOrientationOverrideCopy<Material, OrientationMaterialVector3PropertyOverride>
    {
        /// <summary>
        /// One shader property name together with the Vector3 it should hold in one orientation.
        /// </summary>
        [System.Serializable]
        public class PropertyPair
        {
            public string propertyName;
            public Vector3 propertyValue;
        }

        [SerializeField]
        private List<PropertyPair> _propertyPairsPortrait = new List<PropertyPair>();

        [SerializeField]
        private List<PropertyPair> _propertyPairsLandscape = new List<PropertyPair>();

        /// <summary>
        /// Material edited directly; both lists read from it and write to it.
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
        public void CopyLandscapeData(OrientationMaterialVector3PropertyOverride o, Material d)
        {
            foreach (PropertyPair pair in o._propertyPairsLandscape)
            {
                // SetVector takes a Vector4, so the Vector3 converts implicitly with w set to 0.
                d.SetVector(pair.propertyName, pair.propertyValue);
            }
        }

        /// <summary>
        /// Copy portrait data from the orientation override to some other <see cref="Material"/>
        /// </summary>
        /// <param name="o"></param>
        /// <param name="d"><see cref="Material"/></param>
        public void CopyPortraitData(OrientationMaterialVector3PropertyOverride o, Material d)
        {
            foreach (PropertyPair pair in o._propertyPairsPortrait)
            {
                d.SetVector(pair.propertyName, pair.propertyValue);
            }
        }

        /// <summary>
        /// Copy landscape data from some <see cref="Material"/>
        /// </summary>
        /// <param name="d"><see cref="Material"/></param>
        /// <param name="o"></param>
        public void CopyLandscapeData(Material d, OrientationMaterialVector3PropertyOverride o)
        {
            foreach (PropertyPair pair in o._propertyPairsLandscape)
            {
                // GetVector returns a Vector4, and assigning it to a Vector3 drops w.
                pair.propertyValue = d.GetVector(pair.propertyName);
            }
        }

        /// <summary>
        /// Copy portrait data from some <see cref="Material"/>
        /// </summary>
        /// <param name="d"><see cref="Material"/></param>
        /// <param name="o"></param>
        public void CopyPortraitData(Material d, OrientationMaterialVector3PropertyOverride o)
        {
            foreach (PropertyPair pair in o._propertyPairsPortrait)
            {
                pair.propertyValue = d.GetVector(pair.propertyName);
            }
        }

        #endregion
        // ##############################################################################
        #region IOrientationOverride implementation

        public void OnLandscapeOverridesChanged()
        {
            // The landscape list changed, so the portrait list is reshaped to follow it.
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
        /// Reshapes otherOverridelist to the length and names of activeOverrideList, keeping the
        /// values at every index that survives.
        /// </summary>
        private void SyncOverrideArrays(List<PropertyPair> activeOverrideList, List<PropertyPair> otherOverridelist)
        {
            // The longer of the two lengths; whichever list reaches it decides between trimming
            // and padding.
            int maxPairCount = Mathf.Max(otherOverridelist.Count, activeOverrideList.Count);

            // We need the activeOverrideList value bigger than 0 to add pares from it
            if(activeOverrideList.Count > 0)
            {
                // The other list is at least as long, so its surplus is removed; equal lengths run
                // the loop zero times.
                if (otherOverridelist.Count == maxPairCount)
                {
                    // Remove unnecessary values:
                    for (int i = activeOverrideList.Count; i < maxPairCount; i++)
                    {
                        // The same index is removed each time because removals shift later items
                        // down. With 2 active and 4 other pairs, index 2 is removed twice, leaving
                        // 2.
                        otherOverridelist.RemoveAt(activeOverrideList.Count);
                    }
                }
                else
                {
                    // Add required values:
                    for (int i = otherOverridelist.Count; i < maxPairCount; i++)
                    {
                        // Pads with pairs that copy the active names and use Vector3.zero. With 3
                        // active and 1 other pair, pairs named after active[1] and active[2] are
                        // appended.
                        PropertyPair newPair = new PropertyPair();
                        newPair.propertyName = activeOverrideList[i].propertyName;
                        newPair.propertyValue = Vector3.zero;
                        otherOverridelist.Add(newPair);
                    }
                }

                // Sync names:
                for (int i = 0; i < activeOverrideList.Count; i++)
                {
                    // Renames by position, so reordering one list renames the other list's entries
                    // without moving their values.
                    otherOverridelist[i].propertyName = activeOverrideList[i].propertyName;
                }
            }
            else
            {
                // An emptied active list empties the other one too, which keeps both lists the
                // same length.
                otherOverridelist.Clear();
            }            
        }

        /// <summary>
        /// Copies the Material's current vectors into the portrait pairs; does nothing without a
        /// Material.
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
        /// Returns true unless some pair whose name the Material declares holds a different vector.
        /// No Material or an empty list gives true.
        /// </summary>
        private bool IsUsingOverrideData(List<PropertyPair> propertyPairs)
        {
            bool valid = true;
            if (HasMaterial())
            {
                foreach (PropertyPair pair in propertyPairs)
                {
                    if (IsShaderPropertyValid(pair.propertyName))
                    {
                        // The Material's Vector4 is narrowed to Vector3, so w plays no part in the
                        // comparison.
                        Vector3 materialValue = _material.GetVector(pair.propertyName);
                        // Equals compares components exactly, unlike Vector3 ==, which accepts
                        // tiny differences.
                        if (!materialValue.Equals(pair.propertyValue))
                        {
                            valid = false;
                        }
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

        public bool IsUnnecessary()
        {
            // With no Material both IsData checks return true, so the result is true exactly when
            // no Material is assigned.
            return IsDataPortrait() && IsDataLandscape() && !HasMaterial();
        }

        public bool IsPortraitDataValid()
        {
            // Needs at least one pair, and every name must be declared by the current Material;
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

        private bool IsShaderPropertyValid(string property)
        {
            // Material.HasProperty consults the assigned Material's shader.
            return HasMaterial() && _material.HasProperty(property);
        }

        public GameObject GetGameObject()
        {
            // Returns null for a destroyed component, using Unity's overloaded ==.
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
