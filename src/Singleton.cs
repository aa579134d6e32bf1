/*
 * Supplies one shared component of type T on demand. The getter returns the cached reference if
 * there is one, otherwise any T already in the scene, otherwise a T it creates.
 */
using UnityEngine;

public abstract class Singleton<T> : MonoBehaviour where T : MonoBehaviour { 
	private static T _instance;

	protected Singleton() {}
	public static T Instance {
		get {
			if( _instance == null ) {
				_instance = (T)FindObjectOfType( typeof(T) );
				
				if( _instance == null ) {
					var instanceName = typeof( T ).ToString();
					var instance = GameObject.Find( instanceName );
					
					if( instance == null )
						instance = new GameObject( instanceName );
					
					_instance = instance.AddComponent<T>();
					// Only a T created here is kept across scene loads; a T found in the scene is
					// not.
					DontDestroyOnLoad( _instance ); // Make instance persistent.
				}
			}
			return _instance ;
		}
	}

	public virtual void OnApplicationQuit() {
		// Clearing the cache lets a later Instance call search or create again.
		_instance = null ; // release reference on exit
	}
}
