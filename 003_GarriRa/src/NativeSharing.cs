using System.IO;
using UnityEngine;

namespace GarriRa
{
    public class NativeSharing
    {
        public NativeSharingPlatform.OnShareCallback OnShareCallback;
        /// <summary>
        /// Settable only inside this class, so it stays null unless set here.
        /// </summary>
        public NativeSharingPlatform platform { get; private set; }
        private static NativeSharing _instance;

        public NativeSharing()
        {
#if UNITY_IOS
            platform = new NativeSharingIOS();
#endif
        }

        public static NativeSharing Instance
        {
            get
            {
                // Lazy and unsynchronised; first access builds the instance and runs Init once.
                if (_instance == null)
                {
                    _instance = new NativeSharing();
                    _instance.Init();
                }

                return _instance;
            }
        }

        private void Init()
        {
            // In the editor this returns before any backend Init runs.
            if (Application.isEditor) return;

            if (platform != null)
            {
                platform.Init();
            }
        }

        public void Post(string message)
        {
            if (platform != null)
            {
                // All Post overloads funnel into the three-argument form; null image and subject
                // mean text only.
                Post(null, message, null);
                return;
            }

            // With no backend, callers learn of failure only through OnShareCallback with an empty
            // extra string.
            OnShareCallback?.Invoke(false, "");
        }

        public void Post(string imagePath, string message)
        {
            if (platform != null)
            {
                Post(imagePath, message, null);
                return;
            }

            OnShareCallback?.Invoke(false, "");
        }

        public void Post(string imagePath, string message, string emailSubject)
        {
            if (platform != null)
            {
                platform.Post(imagePath, message, emailSubject);
                return;
            }

            OnShareCallback?.Invoke(false, "");
        }

        public void Post(Texture2D texture, string message)
        {
            if (platform != null && texture != null)
            {
                var filename = "screenshot.png";
                var filePath = Path.Combine(Application.persistentDataPath, filename);

                // Always the same file, so each texture post overwrites the previous screenshot.
                // If platform or texture is null, nothing is written and OnShareCallback is not
                // invoked.
                File.WriteAllBytes(filePath, texture.EncodeToPNG());

                Post(filePath, message);
            }
        }

        public void SendEmail(string recipient, string subject, string message, string attachmentPath)
        {
            if (platform != null)
            {
                platform.SendEmail(recipient, subject, message, attachmentPath);
                return;
            }

            OnShareCallback?.Invoke(false, "");
        }

        public void SaveImageToGallery(string imagePath, string title, string description, string folder)
        {
            if (platform != null)
            {
                platform.SaveImageToGallery(imagePath, title, description, folder);
                return;
            }

            OnShareCallback?.Invoke(false, "");
        }

        public SharingAuthorisationStatus GetAuthorisationStatus()
        {
            if (platform != null)
            {
                return platform.GetAuthorisationStatus();
            }

            // No backend reports NotDetermined rather than Denied.
            return SharingAuthorisationStatus.NotDetermined;
        }
    }
}
