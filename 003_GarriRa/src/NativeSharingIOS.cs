using System.Runtime.InteropServices;

namespace GarriRa
{
    /// <summary>
    /// The iOS backend: hands each call to the device's native sharing plugin, which answers
    /// through the callback given at Init.
    /// </summary>
    public class NativeSharingIOS : NativeSharingPlatform
    {
        /// <summary>
        /// Held in a static field so the delegate that the plugin keeps is never collected.
        /// </summary>
        private static readonly OnShareCallback s_shareCallback = ShareCallback;

        /// <summary>
        /// "__Internal" binds to functions linked statically into the app binary, so each of these
        /// names must match a symbol exported by the native plugin.
        /// </summary>
        [DllImport("__Internal")]
        private static extern void _NativeSharingInit(OnShareCallback callback);

        [DllImport("__Internal")]
        private static extern void _NativeSharingPost(string imagePath, string message, string emailSubject);

        [DllImport("__Internal")]
        private static extern void _NativeSharingSendEmail(string recipient, string subject, string message, string attachmentPath);

        [DllImport("__Internal")]
        private static extern void _NativeSharingSaveImageToGallery(string imagePath, string filename, string description, string folder);

        [DllImport("__Internal")]
        private static extern int _NativeSharingGetAuthorisationStatus();

        public override void Init()
        {
            // Passing the static field, not the method group, hands native code the very delegate
            // that the field keeps alive.
            _NativeSharingInit(s_shareCallback);
        }

        public override void Post(string imagePath, string message, string emailSubject)
        {
            _NativeSharingPost(imagePath, message, emailSubject);
        }

        public override void SaveImageToGallery(string imagePath, string filename, string description, string folder)
        {
            _NativeSharingSaveImageToGallery(imagePath, filename, description, folder);
        }

        public override void SendEmail(string recipient, string subject, string message, string attachmentPath)
        {
            _NativeSharingSendEmail(recipient, subject, message, attachmentPath);
        }

        public override SharingAuthorisationStatus GetAuthorisationStatus()
        {
            // Any int the plugin returns is cast unchecked, so a code with no matching member
            // gives an unnamed enum value, not an error.
            return (SharingAuthorisationStatus)_NativeSharingGetAuthorisationStatus();
        }

        /// <summary>
        /// Native code can only call back into a static method, and ahead-of-time builds need this
        /// attribute to make it callable.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(OnShareCallback))]
        private static void ShareCallback(bool success, string extraInformation)
        {
            // A reply with no handler set is dropped.
            NativeSharing.Instance.OnShareCallback?.Invoke(success, extraInformation);
        }
    }
}
