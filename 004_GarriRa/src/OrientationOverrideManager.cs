using System;
using UnityEngine;

namespace GarriRa
{
    /// <summary>
    /// Decides orientation through the first project configuration type found by reflection, or
    /// from the main camera's aspect when none exists.
    /// </summary>
    public class OrientationOverrideManager : Singleton<OrientationOverrideManager>
    {
        private IOrientationOverrideProjectPlatformConfiguration _conf;

        /// <summary>
        /// Returns true if we are using a landscape orientation
        /// </summary>
        public static bool IsLandscape(bool useEditorAspectRatio = true)
        {
            return Instance.IsLandscapeInternal(useEditorAspectRatio);
        }

        /// <summary>
        /// Returns true if we are using a portrait orientation
        /// </summary>
        public static bool IsPortrait()
        {
            return Instance.IsPortraitInternal();
        }

        /// <summary>
        /// Init the instance avoiding some problems with asynchronous call
        /// </summary>
        public static void OptimizedInit()
        {
            // Loading up front moves the reflection scan to a known moment instead of the first
            // orientation query.
            Instance.OptimizedInitInternal();
        }

        // ================================== Implementation ==================================

        private void OptimizedInitInternal()
        {
            // We just call it to force the load of the configuration
            TryLoadProjectPlatformConfiguration();
        }

        /// <summary>
        /// Returns true if we are using a landscape orientation
        /// </summary>
        private bool IsLandscapeInternal(bool useEditorAspectRatio = true)
        {
            TryLoadProjectPlatformConfiguration();

            if(_conf != null)
            {
                return _conf.IsLandscape();
            }
            else
            {
                // An aspect above 1 means wider than tall, for example 1920/1080 = 1.78 is
                // landscape and exactly 1 is portrait. This throws if there is no main camera.
                return Camera.main.aspect > 1;
            }
        }

        /// <summary>
        /// Returns true if we are using a portrait orientation
        /// </summary>
        private bool IsPortraitInternal()
        {
            // Portrait is defined as not landscape, so a square view counts as portrait.
            return !IsLandscapeInternal();
        }

        private void TryLoadProjectPlatformConfiguration()
        {
            if(_conf == null)
            {
                // This scans every loaded assembly on each call while no configuration exists, so
                // with no implementation the scan repeats on every query.
                Type[] confImp = OrientationOverrideReflection.GetTypeWithInterface(AppDomain.CurrentDomain, typeof(IOrientationOverrideProjectPlatformConfiguration));
                if(confImp.Length != 0)
                {
                    // Only the first type found is used, and it needs a public parameterless
                    // constructor for Activator.CreateInstance.
                    _conf = (IOrientationOverrideProjectPlatformConfiguration)Activator.CreateInstance(confImp[0]);
                }
            }
        }
    }
}
