/*
 * Gives each MonoBehaviour type T one shared instance, found or made on first use. The first read
 * of instance searches the scene for a T and, if there is none, creates a GameObject named after
 * the type and adds T to it; later reads return the cached reference. HasInstance only checks that
 * cache, so it stays false until instance has been read, even when a T already exists.
 */
using UnityEngine;

//A very handy thing for Unity Games, the Singletone pattern ensures that you have only one instance accessable with the code.
//Look here for description of the singletone pattern: http://docs.unity3d.com/Documentation/Manual/index.html?inner=Singleton
//Keep in mind that Unity recomends NOT to use Singletones when creating Monotouch Scripts, but I will let you be the judje since there are time when Singletone could be the best
//solution. Just take a look at http://forum.unity3d.com/threads/118567-iPhone-Unity-iOS-Facebook-SDK-(Announcement-amp-Question-Thread)?p=7418081&viewfull=1#post7418081 and
//http://forum.unity3d.com/threads/118567-iPhone-Unity-iOS-Facebook-SDK-(Announcement-amp-Question-Thread)?p=7419386&viewfull=1#post7419386 and think on weather you need a Singletone or not.

public class WPN_Singletone<T> : MonoBehaviour where T : MonoBehaviour{
	
	/// <summary>
	/// Static fields are per closed generic type, so each T keeps its own cache.
	/// </summary>
	static T _instance;
	public static T instance {
		get {
			// Unity's == reports a destroyed object as null, so a destroyed instance is looked up
			// or created again here.
			if (_instance == null) {
				_instance = FindObjectOfType(typeof(T)) as T;
				
				if (_instance == null)
				{
					GameObject go = new GameObject(typeof(T).Name);
					_instance = go.AddComponent<T>();
				}
			}
			return _instance;
		}
	}
	
	public static bool HasInstance {
		get {
			if (_instance == null) {
				return false;
			}
			return true;
		}
	}
}
