using UnityEngine;

namespace GarriRa
{
    /// <summary>
    /// A component that keeps portrait and landscape values for its target and applies them
    /// </summary>
    public interface IOrientationOverride
    {
        void ApplyPortraitOverrides();
        void ApplyLandscapeOverrides();
        void ApplyPortraitOverridesBatch(string batchLabel);
        void ApplyLandscapeOverridesBatch(string batchLabel);
        bool IsDataPortrait();
        bool IsDataLandscape();
        bool IsUsingOverride();
        bool IsDataInSync();
        bool IsUnnecessary();
        bool IsPortraitDataValid();
        bool IsLandscapeDataValid();
        GameObject GetGameObject();
        bool IsSaveDirectlyInPrefab();
        string GetShortName();
    }
}
