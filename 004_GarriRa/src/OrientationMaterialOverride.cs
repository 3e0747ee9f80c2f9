/*
 * Swaps which Material a Renderer uses, holding one Material reference for portrait and one for
 * landscape. Apply methods assign the chosen reference to the Renderer's sharedMaterial. The
 * Copy...Override methods take the Renderer's current sharedMaterial as the new portrait or
 * landscape choice. The IsData checks compare references, not material contents, and require the
 * Renderer to have a Material at that moment. The Renderer is cached in OnEnable and looked up
 * again whenever the cache is null.
 */
using UnityEngine;

namespace GarriRa
{
    /// <summary>
    /// Overrides materials in a <see cref="Renderer"/> depending on the Device Orientation
    /// </summary>
    [ExecuteInEditMode]
    [RequireComponent(typeof(Renderer))]
    public class OrientationMaterialOverride : MonoBehaviour, IOrientationOverride, IOrientationOverrideCopy<OrientationMaterialOverride, Renderer>, IOrientationOverrideCopy<Renderer, OrientationMaterialOverride>
    {
        /// <summary>
        /// Material assigned in portrait; if this is null, applying portrait sets the Renderer's
        /// material to null.
        /// </summary>
        [SerializeField]
        private Material _portrait;

        [SerializeField]
        private Material _landscape;

        /// <summary>
        /// Serialized flag that IsSaveDirectlyInPrefab returns as is.
        /// </summary>
        [SerializeField]
        private bool _saveDirectlyOnPrefab;

        /// <summary>
        /// Renderer on the same GameObject, cached in OnEnable and fetched again by HasRenderer
        /// when null.
        /// </summary>
        private Renderer _renderer = null;

        private static string _shortName = "[M]";

        private void OnEnable()
        {
            _renderer = gameObject.GetComponent<Renderer>();
        }

        // ##########################################################################

        /// <summary>
        /// Copy landscape data from the orientation override to some other <see cref="Renderer"/>
        /// </summary>
        /// <param name="o"></param>
        /// <param name="d"><see cref="Renderer"/></param>
        public void CopyLandscapeData(OrientationMaterialOverride o, Renderer d)
        {
            // sharedMaterial is the Renderer's first material slot. Any other slots of a
            // multi-material Renderer stay unchanged, and no per-renderer material copy is
            // created.
            d.sharedMaterial = o._landscape;
        }

        /// <summary>
        /// Copy portrait data from the orientation override to some other <see cref="Renderer"/>
        /// </summary>
        /// <param name="o"></param>
        /// <param name="d"><see cref="Renderer"/></param>
        public void CopyPortraitData(OrientationMaterialOverride o, Renderer d)
        {
            d.sharedMaterial = o._portrait;
        }

        /// <summary>
        /// Copy landscape data from some <see cref="Renderer"/>
        /// </summary>
        /// <param name="d"><see cref="Renderer"/></param>
        /// <param name="o"></param>
        public void CopyLandscapeData(Renderer d, OrientationMaterialOverride o)
        {
            // Stores a reference to the Renderer's current Material, not a copy of it.
            o._landscape = d.sharedMaterial;
        }

        /// <summary>
        /// Copy portrait data from some <see cref="Renderer"/>
        /// </summary>
        /// <param name="d"><see cref="Renderer"/></param>
        /// <param name="o"></param>
        public void CopyPortraitData(Renderer d, OrientationMaterialOverride o)
        {
            o._portrait = d.sharedMaterial;
        }

        /// <summary>
        /// Captures the Renderer's current Material as the portrait choice; does nothing if no
        /// Renderer is found.
        /// </summary>
        public void CopyRendererMaterialToPortraitOverride()
        {
            if (HasRenderer())
            {
                CopyPortraitData(_renderer, this);
            }
        }

        public void CopyRendererMaterialToLandscapeOverride()
        {
            if (HasRenderer())
            {
                CopyLandscapeData(_renderer, this);
            }
        }

        // ##########################################################################

        public void ApplyLandscapeOverrides()
        {
            // Skipped when HasRenderer finds no Renderer.
            if (HasRenderer())
            {
                CopyLandscapeData(this, _renderer);
            }
        }

        public void ApplyPortraitOverrides()
        {
            if (HasRenderer())
            {
                CopyPortraitData(this, _renderer);
            }
        }

        public bool IsDataPortrait()
        {
            // Compares references; the result is false when the Renderer has no Material, even if
            // _portrait is also null.
            return HasRenderer() && _renderer.sharedMaterial == _portrait && HasValidMaterialInRender();
        }

        public bool IsDataLandscape()
        {
            return HasRenderer() && _renderer.sharedMaterial == _landscape && HasValidMaterialInRender();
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
            // True when portrait and landscape hold the same reference and it is the one applied,
            // or when there is no Renderer.
            return (IsDataPortrait() && IsDataLandscape()) || !HasRenderer();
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
            // Returns null for a destroyed component, using Unity's overloaded ==.
            return this == null ? null : gameObject;
        }

        /// <summary>
        /// Falls back to GetComponent whenever the cache is null, covering calls made before
        /// OnEnable.
        /// </summary>
        private bool HasRenderer()
        {
            if (_renderer == null)
            {
                _renderer = gameObject.GetComponent<Renderer>();
            }

            return _renderer != null;
        }

        /// <summary>
        /// Lets the IsData checks make sure a null portrait or landscape never counts as matching
        /// an empty Renderer.
        /// </summary>
        private bool HasValidMaterialInRender()
        {
            return HasRenderer() && _renderer.sharedMaterial != null;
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
}
