/*
 * Lazily instantiates one prefab from Resources for each T, taken from the given path or, if that
 * is empty, from T's full type name. It caches the T component in a static field and keeps the
 * object across scene loads during play. Later calls return the cache and ignore prefabPath.
 */
using UnityEngine;


public class PrefabSingletone<T> : MonoBehaviour where T: Component
{
	private static T instance;
	
	public static T GetInstance( string prefabPath )
	{
		if( instance == null )
        {
			string classTypeString = typeof( T ).ToString();
			
			if( string.IsNullOrEmpty( prefabPath ) )
			{
				prefabPath = classTypeString;
			}			
			
            GameObject prefab = Resources.Load( prefabPath ) as GameObject;
			GameObject instanceGameObject = Instantiate( prefab ) as GameObject;
			
            instanceGameObject.name = "_" + classTypeString;
			
			instance = instanceGameObject.GetComponent<T>();
			
			if( Application.isPlaying )
			{
            	DontDestroyOnLoad( instanceGameObject );
			}
        }
		
		return instance;
	}
	
	public static T Instance
	{
		get
        {
			return GetInstance( null );
        }
	}
}
