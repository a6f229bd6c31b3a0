/*
 * Edit-mode component that keeps a prefab instance as its child. Setting PrefabPath destroys
 * existing children, loads the prefab through ResourcesManager and instantiates it under this
 * transform, taking this object's layer and a zeroed local transform. The path is recorded only
 * when instantiation succeeds. Awake, and every Update in the editor outside play mode, clear the
 * recorded path and destroy any children.
 */
using UnityEngine;


[ExecuteInEditMode]
public
class
PrefabInstance : CachedMonoBehaviour
{	
	[SerializeField]
	protected string prefabPath = string.Empty;
	public string PrefabPath
	{
		get
		{
			return prefabPath;
		}
		
		set
		{
			// An empty recorded path forces a reload even when the same value is assigned again.
			if( string.IsNullOrEmpty( PrefabPath ) || prefabPath != value )
			{
				NGUITools.DestroyChildren( CachedTransform );
				prefabPath = string.Empty;
				
				if( !string.IsNullOrEmpty( value ) )
				{
					GameObject prefab = ResourcesManager.Load( value ) as GameObject;
					
					if( null != prefab )
					{
						instanceGameObject = Instantiate( prefab ) as GameObject;
						
						if( null != instanceGameObject )
						{														
							prefabPath = value;
							
							instanceGameObject.transform.parent = CachedTransform;		
							
							NGUITools.SetLayer( instanceGameObject, CachedGameObject.layer );
							
							instanceGameObject.transform.localScale = Vector3.one;
							instanceGameObject.transform.localEulerAngles = Vector3.zero;
							instanceGameObject.transform.localPosition = Vector3.zero;
						}
					}
				}
			}
		}
	}
	
	[HideInInspector]
	public GameObject instanceGameObject;

	void Awake()
	{
		CheckChildren();
	}

	void Update()
	{
		if( Application.isEditor && !Application.isPlaying )
		{
			CheckChildren();
		}
	}
		
	private void CheckChildren()
	{			
		prefabPath = string.Empty;

		if( CachedTransform.childCount > 0 )
		{
			NGUITools.DestroyChildren( CachedTransform );
		}
	}
}
