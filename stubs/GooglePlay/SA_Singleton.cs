// Stand-in for the plug-ins' singleton base: one shared instance of T, found in the scene or made
// on first use and kept across scene loads.
using UnityEngine;

public abstract class SA_Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T shared;

    public static T Instance
    {
        get
        {
            if (shared == null)
            {
                shared = FindObjectOfType<T>();
                if (shared == null)
                {
                    var go = new GameObject(typeof(T).Name);
                    DontDestroyOnLoad(go);
                    shared = go.AddComponent<T>();
                }
            }
            return shared;
        }
    }

    public static T instance { get { return Instance; } }

    /// <summary>The live instance, or null without making one (for handlers removed while objects are torn down).</summary>
    protected static T Existing { get { return shared == null ? null : shared; } }
}
