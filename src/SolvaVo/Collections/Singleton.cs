// The one component of a type: Instance finds it in the scene or makes it on an object kept across scene loads.
using UnityEngine;

namespace SolvaVo.Collections
{
    public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        static T instance_;

        // The scene search also answers while the new component's own Awake runs inside AddComponent.
        public static T Instance
        {
            get
            {
                if (instance_ == null) instance_ = FindObjectOfType<T>();
                if (instance_ == null)
                {
                    var go = new GameObject(typeof(T).Name);
                    DontDestroyOnLoad(go);
                    instance_ = go.AddComponent<T>();
                }
                return instance_;
            }
            protected set { instance_ = value; }
        }
    }
}
