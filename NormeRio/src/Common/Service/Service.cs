using UnityEngine;

namespace NormeRio.Common.Service
{
    /// <summary>
    /// A scene service of which one instance is live at a time: it registers itself on Awake and is
    /// ready from then until it is destroyed.
    /// </summary>
    public abstract class Service<T> : MonoBehaviour where T : Service<T>
    {
        public static T Instance { get; private set; }

        public static bool IsReady => Instance != null;

        protected virtual void Awake()
        {
            Instance = (T)this;
        }

        protected virtual void OnDestroy()
        {
            if (Instance == this)
            {
                Instance = null;
            }
        }
    }
}
