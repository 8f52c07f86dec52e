/*
 * Gives each component type T one persistent instance. agent returns the cached instance;
 * otherwise it finds one in the scene or creates a GameObject named after T. Awake keeps the first
 * instance alive across scene loads and destroys any later duplicate.
 */
using UnityEngine;

namespace Singleton {
    public class GenericSingleton<T> : MonoBehaviour where T : Component {
        private static T instance;

        public static T agent
        {
            get {
                if (GenericSingleton<T>.instance == null) {
                    GenericSingleton<T>.instance = FindObjectOfType<T> ();
                    if (GenericSingleton<T>.instance == null) {
                        GameObject gameObj = new GameObject ();
                        gameObj.name = typeof(T).Name;
                        GenericSingleton<T>.instance = gameObj.AddComponent<T> ();
                    }
                }

                return GenericSingleton<T>.instance;
            }
        }

        protected virtual void Awake () {
            if (GenericSingleton<T>.instance == null || GenericSingleton<T>.instance == this as T) {
                GenericSingleton<T>.instance = this as T;
                DontDestroyOnLoad (base.gameObject);
            } else {
                // Removes the whole GameObject, not only this component.
                Destroy (base.gameObject);
            }
        }
    }
}
