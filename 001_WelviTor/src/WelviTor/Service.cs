using UnityEngine;


namespace WelviTor
{
    /// <summary>
    /// A component that other scripts reach through <see cref="Instance"/> once it has woken.
    /// </summary>
    public class Service<T> : MonoBehaviour where T : Service<T>
    {
        public static T Instance { get; private set; }

        protected virtual void Awake()
        {
            Instance = (T)this;
        }
    }
}
