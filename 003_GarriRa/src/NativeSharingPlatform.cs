/*
 * Base sharing backend whose virtual methods all do nothing, plus the authorisation status enum;
 * NativeSharing forwards its calls to an instance, so a subclass overrides only what it supports.
 */
namespace GarriRa
{
    public class NativeSharingPlatform
    {
        public delegate void OnShareCallback(bool success, string extraInformation);

        public virtual void Init()
        {
        }

        public virtual void Post(string imagePath, string message, string emailSubject)
        {
        }

        public virtual void SaveImageToGallery(string imagePath, string filename, string description, string folder)
        {
        }

        public virtual void SendEmail(string recipient, string subject, string message, string attachmentPath)
        {
        }

        public virtual SharingAuthorisationStatus GetAuthorisationStatus()
        {
            // Same result NativeSharing returns when it has no backend at all.
            return SharingAuthorisationStatus.NotDetermined;
        }
    }

    public enum SharingAuthorisationStatus
    {
        NotDetermined = 0,
        Granted = 1,
        Denied = 2
    }
}
