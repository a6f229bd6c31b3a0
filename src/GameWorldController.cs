/*
 * Builds and tracks the client-side map from SmartFox server data. SetupWithSFSObject reads every
 * map object's static data into a dictionary keyed by map id and spawns the static environment,
 * pickup and obstacle objects at once. After that, proximity-list events add and remove MMO item
 * objects, and extension responses add or remove dynamic objects and trigger explosions. Every
 * object comes from one pool keyed by its prefab path and is pushed back there on removal. Objects
 * live in three collections: MMO items keyed by item id, dynamic objects keyed by server object
 * id, and an unkeyed list of static objects. The event handlers only fire between
 * SetupAllEventListners and RemoveAllEventListners.
 */
using UnityEngine;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;
using System.Collections.Generic;
using System.Linq;
using SyvaNix.Common;
using Sfs2X.Core;
using Extensions;

public class GameWorldController : MonoBehaviour, ISFSSetupable 
{
    public Transform mapObjectsGroupTransform;

    /// <summary>
    /// Created anew in SetupWithSFSObject, so PushToPull and PopFromPull need that setup to have
    /// run first.
    /// </summary>
    private AddressableGameObjectsPool<GameWorldObjectController> gameWorldObjectsPool;

    public AddressableGameObjectsPool<BaseWeaponController> WeaponObjectsPool = new AddressableGameObjectsPool<BaseWeaponController>();

    /// <summary>
    /// Keyed by the IMMOItem's own Id, not by its "id" variable, which holds the static map data
    /// id.
    /// </summary>
    private Dictionary<int, GameWorldObjectController> mmoItemGameWorldObjects = new Dictionary<int, GameWorldObjectController>();
    public Dictionary<int, GameWorldObjectController> MMOItemGameWorldObjects
    {
        get { return mmoItemGameWorldObjects; }
    }

    /// <summary>
    /// Keyed by the "id" field of the server object, while its "mid" field selects the static data.
    /// </summary>
    private Dictionary<int, GameWorldObjectController> dynamicGameWorldObjects = new Dictionary<int, GameWorldObjectController>();
    public Dictionary<int, GameWorldObjectController> DynamicGameWorldObjects
    {
        get { return dynamicGameWorldObjects; }
    }

    private List<GameWorldObjectController> staticGameWorldObjects = new List<GameWorldObjectController>();
    public List<GameWorldObjectController> StaticGameWorldObjects
    {
        get { return staticGameWorldObjects; }
    }

    public void PushToPull(string prefabPath, GameWorldObjectController objectController)
    {
        gameWorldObjectsPool.Push(prefabPath, objectController, true);
    }

    /// <summary>
    /// The prefab path is both the pool key and the load path handed to the pool.
    /// </summary>
    public GameWorldObjectController PopFromPull(string prefabPath)
    {
        return gameWorldObjectsPool.Pop(prefabPath, prefabPath);
    }

    private Dictionary<int, BaseSFSMapObjectStaticData> mapObjectsSFSStaticData = new Dictionary<int, BaseSFSMapObjectStaticData>();
    public Dictionary<int, BaseSFSMapObjectStaticData> MapObjectsSFSStaticData
    {
        get { return mapObjectsSFSStaticData; }
    }

    /// <summary>
    /// Returns null when the id is unknown and also when the stored data is not a T, since the cast
    /// uses as.
    /// </summary>
    public T GetSFSStaticData<T>(int staticMapDataId) where T : BaseSFSMapObjectStaticData
    {
        return (MapObjectsSFSStaticData != null && MapObjectsSFSStaticData.Count > 0 && MapObjectsSFSStaticData.ContainsKey(staticMapDataId))
                ? MapObjectsSFSStaticData[staticMapDataId] as T
                : null;
    }

    /// <summary>
    /// Linear scan that returns the first entry of type T whose object type and prefab id both
    /// match, in dictionary enumeration order; it returns null when none matches.
    /// </summary>
    public T GetSFSStaticData<T>(EObjectType eObjectType, int prefabId) where T : BaseSFSMapObjectStaticData
    {
        List<int> keys = MapObjectsSFSStaticData.Keys.ToList();
        for (int i = 0; i < keys.Count; i++)
        {
            if (MapObjectsSFSStaticData[keys[i]] is T)
            {
                var staticMapData = (T)MapObjectsSFSStaticData[keys[i]];
                if (staticMapData.objectType == eObjectType &&
                    staticMapData.prefabId == prefabId)
                {
                    return staticMapData;
                }
            }
        }
        return null;
    }


    /// <summary>
    /// Cache of collider-to-owner lookups, so the parent search in GetCollidersGameWorldObject runs
    /// once per collider.
    /// </summary>
    private Dictionary<Collider, GameWorldObjectController> collidersGameWorldObjects = new Dictionary<Collider, GameWorldObjectController>();

    public GameWorldObjectController GetCollidersGameWorldObject(Collider collider)
    {
        GameWorldObjectController gameWorldObjectController = null;

        if (collidersGameWorldObjects.ContainsKey(collider))
        {
            gameWorldObjectController = collidersGameWorldObjects[collider];
        }
        else
        {
            // A collider with no GameWorldObjectController above it is not cached, so each later
            // call for it searches again and returns null again.
            gameWorldObjectController = collider.GetComponentInParent<GameWorldObjectController>();
            if (gameWorldObjectController != null)
            {
                collidersGameWorldObjects.Add(collider, gameWorldObjectController);
            }
        }

        return gameWorldObjectController;
    }

    /// <summary>
    /// Replaces the pool and the static data, but leaves the three object collections as they are.
    /// </summary>
    public void SetupWithSFSObject(SFSObject sfsObject)
    {

        // A new pool, so objects pooled before this call are no longer reachable through
        // PushToPull or PopFromPull.
        gameWorldObjectsPool = new AddressableGameObjectsPool<GameWorldObjectController>();
        mapObjectsSFSStaticData.Clear();

        var mapObjectsSFSObject = sfsObject.GetSFSObject("mapObjects") as SFSObject;
        var mapObjectsKeys = mapObjectsSFSObject.GetKeys();
        foreach (var mapObjectKey in mapObjectsKeys)
        {
            var mapObjectValue = mapObjectsSFSObject.GetSFSObject(mapObjectKey) as SFSObject;
            BaseSFSMapObjectStaticData baseMapObjectData = BaseSFSMapObjectStaticData.CreateWithSFSObject(mapObjectValue);
            baseMapObjectData.SetupWithSFSObject(mapObjectValue);
            
            // Keys of "mapObjects" must be numeric strings, because int.Parse throws on anything
            // else.
            mapObjectsSFSStaticData.Add(int.Parse(mapObjectKey), baseMapObjectData);

            EObjectType objectType = baseMapObjectData.objectType;

            // Only static environment, pickup and obstacle entries are spawned here; every other
            // entry is kept only as data until an MMO item or a dynamic object refers to it.
            switch (objectType)
            {

                //GAME WORLD OBJECTS
                case EObjectType.ENVIRONMENT:
                case EObjectType.PICKUP:
                case EObjectType.OBSTACLE:
                    if (baseMapObjectData.isStatic)
                    {
                        AddStaticGameWorldObject(baseMapObjectData);
                    }
                    break;
            }
        }
    }

    private bool IsStaticObject(EObjectType objectType)
    {
        return objectType == EObjectType.PICKUP
                || objectType == EObjectType.ENVIRONMENT
                || objectType == EObjectType.OBSTACLE;
    }

    /// <summary>
    /// Returns null when the pool has nothing for the prefab path; otherwise the object is moved
    /// under mapObjectsGroupTransform so that its static local transform values apply inside the
    /// map group.
    /// </summary>
    public GameWorldObjectController CreateGameWorldObject(BaseSFSMapObjectStaticData baseMapObjectData)
	{
        GameWorldObjectController gameWorldObjectController = PopFromPull(baseMapObjectData.PrefabPath);
        if (gameWorldObjectController != null)
        {
            gameWorldObjectController.CachedTransform.parent = mapObjectsGroupTransform;
        }

        return gameWorldObjectController;
    }

	/// <summary>
	/// Creates or refreshes a dynamic object; a missing static entry is logged and gives null, and
	/// an id that is already present reuses the existing controller.
	/// </summary>
	public GameWorldObjectController AddDynamicGameWorldObject(SFSObject sfsObject)
	{
		GameWorldObjectController gameWorldObjectController = null;

		int mapId = sfsObject.GetInt("mid");
		BaseSFSMapObjectStaticData staticSFSData = GetSFSStaticData<BaseSFSMapObjectStaticData>(mapId);
		if (staticSFSData != null)
		{
			int id = sfsObject.GetInt("id");
			bool isDynamicObjectAlreadyExists = DynamicGameWorldObjects.ContainsKey(id);
			if (!isDynamicObjectAlreadyExists)
			{
				gameWorldObjectController = CreateGameWorldObject(staticSFSData);

				DynamicGameWorldObjects.Add(id, gameWorldObjectController);
			}
			else
			{
				gameWorldObjectController = DynamicGameWorldObjects[id];
			}

			// Static data goes first because it resets dynamicMapDataId to -1 and sets the static
			// transform; SetupWithSFSObject then writes the server id.
			gameWorldObjectController.SetupWithSFSStaticData(staticSFSData);
			gameWorldObjectController.SetupWithSFSObject(sfsObject);

			// The add message is sent only for newly created objects, not for refreshes.
			if (!isDynamicObjectAlreadyExists)
			{
				MessageSystem.SendValueMessage<OnAddDynamicObjectToGameWorldMessage>(new OnAddDynamicObjectToGameWorldMessage {
					cotroller = gameWorldObjectController
				});
			}
		}
		else
			LogWraper.LogError(string.Format("ERROR: GameWorldController: AddDynamicGameWorldObject: Can not find staticSFSData for mapId: {0}", mapId.ToString()));

		return gameWorldObjectController;
    }

    /// <summary>
    /// The item's "id" variable selects the static map data, and mmoItem.Id is the key in
    /// MMOItemGameWorldObjects; a missing variable or unknown map id is logged and gives null.
    /// </summary>
    public GameWorldObjectController AddMMOItemGameWorldObject(IMMOItem mmoItem)
	{
		GameWorldObjectController gameWorldObjectController = null;

		if (!mmoItem.ContainsVariable("id"))
		{
			LogWraper.LogError( string.Format("ERROR: GameWorldController: AddGameWorldObject: Can not find {0} variable in mmoItem", "id") );

			return null;
		}
		
		int mapId = mmoItem.GetVariable("id").GetIntValue();
		if (!mapObjectsSFSStaticData.ContainsKey(mapId))
		{
			LogWraper.LogError(string.Format("ERROR: GameWorldController: AddGameWorldObject: Can not find staticSFSData for mapId: {0}", mapId.ToString()));
			return null;
		}

		BaseSFSMapObjectStaticData staticSFSData = mapObjectsSFSStaticData[mapId];

		//create gameWorldObject or update it in case it is already exists in game world
		bool mmoItemObjectAlreadyExists = MMOItemGameWorldObjects.ContainsKey(mmoItem.Id);
		if (!mmoItemObjectAlreadyExists)
		{
			gameWorldObjectController = CreateGameWorldObject(staticSFSData);

			MMOItemGameWorldObjects.Add(mmoItem.Id, gameWorldObjectController);
		}
		else
		{
			gameWorldObjectController = MMOItemGameWorldObjects[mmoItem.Id];
		}

		// This order lets SetupWithMMOItem replace the static localPosition with the item's AOI
		// entry point when it has one.
		gameWorldObjectController.SetupWithSFSStaticData(staticSFSData);
		gameWorldObjectController.SetupWithMMOItem(mmoItem);
		if (!mmoItemObjectAlreadyExists)
		{
			MessageSystem.SendValueMessage<OnAddMMOItemObjectToGameWorldMessage>(new OnAddMMOItemObjectToGameWorldMessage
			{
				cotroller = gameWorldObjectController,
				objectData = staticSFSData
			});
		}

		return gameWorldObjectController;
	}

    /// <summary>
    /// Spawns a controller with only static data applied and adds it to the static list, which has
    /// no key, so each call adds another entry.
    /// </summary>
    public GameWorldObjectController AddStaticGameWorldObject(BaseSFSMapObjectStaticData staticSFSData)
    {
        GameWorldObjectController gameWorldObjectController = null;

        gameWorldObjectController = CreateGameWorldObject(staticSFSData);
        gameWorldObjectController.SetupWithSFSStaticData(staticSFSData);

        staticGameWorldObjects.Add(gameWorldObjectController);

        return gameWorldObjectController;
    }

    /// <summary>
    /// Items that are not tracked are ignored; for tracked items the checks run now, but removal
    /// waits for the callback handed to PrepareForRemoveFromWorld.
    /// </summary>
    public void RemoveMMOItemGameWorldObject(IMMOItem mmoItem)
    {
        if (MMOItemGameWorldObjects.ContainsKey(mmoItem.Id))
        {
            if (!mmoItem.ContainsVariable("id"))
            {
                LogWraper.LogError(string.Format("ERROR: GameWorldController: RemoveMMOItemGameWorldObject: Can not find {0} variable in mmoItem", "id"));

                return;
            }

            int mapId = mmoItem.GetVariable("id").GetIntValue();
            if (!mapObjectsSFSStaticData.ContainsKey(mapId))
            {
                LogWraper.LogError( string.Format("ERROR: GameWorldController: RemoveMMOItemGameWorldObject: Can not find staticSFSData for mapId: {0}", mapId.ToString()) );

                return;
            }

            GameWorldObjectController objectController = MMOItemGameWorldObjects[mmoItem.Id];

            EventDelegate callback = new EventDelegate(() =>
            {
                // The entry is looked up again when the callback runs, so an item already taken
                // out of the dictionary by then is not messaged or pooled a second time.
                if (MMOItemGameWorldObjects.TryGetValue(mmoItem.Id, out objectController))
                {
                    BaseSFSMapObjectStaticData staticSFSData = mapObjectsSFSStaticData[mapId];
                    MessageSystem.SendValueMessage<OnRemoveMMOItemObjectFromGameWorldMessage>(new OnRemoveMMOItemObjectFromGameWorldMessage
                    {
                        cotroller = objectController,
                        objectData = staticSFSData
                    });

                    // The item is taken out of the dictionary before it goes back to the pool, and
                    // the remove message is sent while the controller is still registered.
                    MMOItemGameWorldObjects.Remove(mmoItem.Id);

                    PushToPull(staticSFSData.PrefabPath, objectController);
                }
            });
            // oneShot is set so the delegate runs at most once.
            callback.oneShot = true;

            objectController.PrepareForRemoveFromWorld(callback);
        }
    }

    /// <summary>
    /// Same deferred pattern as MMO item removal, except that the static id comes from the
    /// controller's staticMapDataId, since no item carries it.
    /// </summary>
    public void RemoveDynamicGameWorldObject(int objectId)
    {
        if (DynamicGameWorldObjects.ContainsKey(objectId))
        {
            GameWorldObjectController objectController = DynamicGameWorldObjects[objectId];

            int mapId = objectController.staticMapDataId;
            if (!mapObjectsSFSStaticData.ContainsKey(mapId))
            {
                LogWraper.LogError( string.Format("ERROR: GameWorldController: RemoveDynamicGameWorldObject: Can not find staticSFSData for mapId: {0}", mapId.ToString()) );

                return;
            }

            EventDelegate callback = new EventDelegate(() => 
            {
                if (DynamicGameWorldObjects.TryGetValue(objectId, out objectController))
                {
                    BaseSFSMapObjectStaticData staticSFSData = mapObjectsSFSStaticData[mapId];
                    MessageSystem.SendValueMessage<OnRemoveDynamicObjectFromGameWorldMessage>(new OnRemoveDynamicObjectFromGameWorldMessage
                    {
                        cotroller = objectController
                    });

                    DynamicGameWorldObjects.Remove(objectId);

                    PushToPull(staticSFSData.PrefabPath, objectController);
                }
            });
            callback.oneShot = true;

            objectController.PrepareForRemoveFromWorld(callback);
        }
    }

    /// <summary>
    /// Looks for the controller among dynamic objects first, then MMO item objects, then the static
    /// list, and stops at the first collection that holds it; it is removed from that collection
    /// only and is not pushed back to the pool.
    /// </summary>
    public void DetachGameWorldObject(GameWorldObjectController objectController)
    {
        // FirstOrDefault returns a default pair whose Value is null when nothing matches, and that
        // null means not found.
        KeyValuePair<int, GameWorldObjectController> targetDynamicObject = DynamicGameWorldObjects.FirstOrDefault(kvp_ => kvp_.Value == objectController);
        if (targetDynamicObject.Value == null || !DynamicGameWorldObjects.Remove(targetDynamicObject.Key))
        {
            KeyValuePair<int, GameWorldObjectController> targetMMOItemObject = MMOItemGameWorldObjects.FirstOrDefault(kvp_ => kvp_.Value == objectController);
            if (targetMMOItemObject.Value == null || !MMOItemGameWorldObjects.Remove(targetMMOItemObject.Key))
            {
                if (!StaticGameWorldObjects.Remove(objectController))
                    LogWraper.LogWarning("There is some issue. Probably in static objects handling: " + objectController.name);
            }
            else
                LogWraper.LogWarning("There is some issue. Probably in mmoItem objects handling: " + objectController.name);
        }
        else
            LogWraper.LogWarning("There is some issue. Probably in gameWorld dynamic objects handling: " + objectController.name);
    }

    /// <summary>
    /// Only MMO item objects are checked; a copy of the values is iterated and the controllers that
    /// are not MovingObjectController are skipped.
    /// </summary>
    public void StopAllMovingGameWorldObjects()
    {
        GameWorldObjectController[] collection = MMOItemGameWorldObjects.Values.ToArray();
        for (int i = 0; i < collection.Length; i++)
        {
            MovingObjectController objectController = collection[i] as MovingObjectController;
            if (objectController != null)
            {
                objectController.StopMoving();
            }
        }
    }

	/// <summary>
	/// The position is converted to viewport space, where the screen spans 0 to 1 on both axes
	/// inclusive; a viewport point of (1.0, 0.3) counts as visible, (1.01, 0.3) does not.
	/// </summary>
	public bool IsObjectInUsersVisibilityRect(GameWorldObjectController gameWorldObject)
	{
		Vector3 viewportPoint = GameLogic.Instance.cameraController.mCamera.WorldToViewportPoint( gameWorldObject.CachedTransform.position );

		return viewportPoint.x >= 0 && viewportPoint.x <= 1
				&&
				viewportPoint.y >= 0 && viewportPoint.y <= 1;
	}

    /// <summary>
    /// Returns the first MMO item object whose static data type is PLAYER and whose userId matches,
    /// or null; entries with no controller or unknown static data are logged and skipped.
    /// </summary>
    public PlayerController GetPlayerController(int userId)
    {
        PlayerController playerController = null;

		foreach (GameWorldObjectController controller in MMOItemGameWorldObjects.Values.ToArray())
        {
            if (controller != null &&
                mapObjectsSFSStaticData != null && mapObjectsSFSStaticData.ContainsKey(controller.staticMapDataId))
            {
                BaseSFSMapObjectStaticData mapData = mapObjectsSFSStaticData[controller.staticMapDataId];
                if (mapData.objectType == EObjectType.PLAYER)
                {
                    PlayerController playerC = controller as PlayerController;
                    if (playerC.userId == userId)
                    {
                        playerController = playerC;
                        break;
                    }
                }
            }
            else if (controller == null)
            {
                LogWraper.LogError("ERROR: GameWorldController: gameWorldObjectController is NULL!");
            }
            else if (mapObjectsSFSStaticData == null)
            {
                LogWraper.LogError("ERROR: GameWorldController: mapObjectsSFSStaticData is NULL!");
            }
            else if (!mapObjectsSFSStaticData.ContainsKey(controller.staticMapDataId))
            {
                LogWraper.LogError("ERROR: GameWorldController: mapObjectsSFSStaticData does not contain gameWorldObjectController.staticMapDataId = " + controller.staticMapDataId);
            }
        }

        return playerController;
    }

    /// <summary>
    /// Runs only while waiting or playing; added items are handled before removed ones within a
    /// single event.
    /// </summary>
    void OnSFSEventProximityListUpdate(BaseEvent evt)
    {
        EGameLogicState gameState = GameLogic.Instance.State;
        if (gameState != EGameLogicState.Waiting && gameState != EGameLogicState.Gaming)
        {
            return;
        }

        var addedItems = (List<IMMOItem>)evt.Params["addedItems"];
        foreach (var item in addedItems)
        {
            AddMMOItemGameWorldObject(item);
        }

        var removedItems = (List<IMMOItem>)evt.Params["removedItems"];
        foreach (var item in removedItems)
        {
            RemoveMMOItemGameWorldObject(item);
        }
    }

    /// <summary>
    /// Handles extension responses only during play, and skips any response that has an "error"
    /// key.
    /// </summary>
    void OnSFSEventExtensionResponse(BaseEvent evt)
    {
        EGameLogicState gameState = GameLogic.Instance.State;
        if (gameState != EGameLogicState.Gaming)
        {
            return;
        }

        string cmd = (string)evt.Params["cmd"];
        SFSObject responseParams = (SFSObject)evt.Params["params"];



		if (!responseParams.ContainsKey("error"))
        {
            switch (cmd)
            {
                case "de":
                    {
                        float x = responseParams.GetFloat("x");
                        float y = responseParams.GetFloat("y");
                        // The server's 2D y becomes the map's z, and the explosion is placed at a
                        // fixed height of 0.5.
                        Vector3 position = new Vector3(x, 0.5f, y);

                        var explosionType = (EExplosionType)responseParams.GetInt("et");

                        ThrowExplosion(explosionType, position);
                    }
                    break;

                // Each array element is added as a dynamic object; at most one shoot message goes
                // out per response, for the first shell controller found.
                case "cdo":
                    {
                        ISFSArray dataArray = responseParams.GetSFSArray("v");

	                    bool shotSoundTriggered = false;
                        for (int i = 0; i < dataArray.Count; i++)
                        {
                            SFSObject sfsObject = (SFSObject)dataArray.GetSFSObject(i);

                            GameWorldObjectController gameWorldObjectController = AddDynamicGameWorldObject(sfsObject);

	                        if (!shotSoundTriggered && gameWorldObjectController is BaseShellController)
	                        {
								shotSoundTriggered = true;

		                        int shooterUid = ((BaseShellController) gameWorldObjectController).masterUserId;

		                        MessageSystem.SendValueMessage<OnShootMessage>(new OnShootMessage
		                        {
									shooterUid = shooterUid
		                        });
							}
                        }
                    }
                    break;

                case "rdo":
                    {
                        int objectId = responseParams.GetInt("id");
                        RemoveDynamicGameWorldObject(objectId);
                    }
                    break;

                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Subscriptions only happen when the SmartFox connection is initialized, so a call made before
    /// that does nothing.
    /// </summary>
    public void SetupAllEventListners()
    {
        if (SmartFoxConnection.IsInitialized)
        {
            SmartFoxConnection.AddEventListener(SFSEvent.EXTENSION_RESPONSE, OnSFSEventExtensionResponse);

            SmartFoxConnection.AddEventListener(SFSEvent.PROXIMITY_LIST_UPDATE, OnSFSEventProximityListUpdate);
        }

    }

	public void RemoveAllEventListners()
	{
		if (SmartFoxConnection.IsInitialized)
		{
			SmartFoxConnection.RemoveEventListner(SFSEvent.EXTENSION_RESPONSE, OnSFSEventExtensionResponse);

			SmartFoxConnection.RemoveEventListner(SFSEvent.PROXIMITY_LIST_UPDATE, OnSFSEventProximityListUpdate);
		}
	}

    /// <summary>
    /// Set in OnApplicationQuit, which Unity calls before objects are disabled at quit, so
    /// OnDisable then skips unsubscribing.
    /// </summary>
    bool isShuttingDown = false;
    void OnDisable()
    {
        if (!isShuttingDown)
        {
	        RemoveAllEventListners();
        }
    }

    void OnApplicationQuit()
    {
        isShuttingDown = true;
    }

    
    /// <summary>
    /// In play mode with a joined MMO room, draws in red the player's area of interest and in blue
    /// the patch of map the camera shows.
    /// </summary>
    void OnDrawGizmos()
    {
        if (Application.isPlaying &&
            GameLogic.Instance.CachedUserPlayerController &&
            SmartFoxConnection.IsInitialized && SmartFoxConnection.LastJoinedRoom is MMORoom)
        {
            MMORoom mmoGameRoom = (MMORoom)SmartFoxConnection.LastJoinedRoom;

            // The AOI is stored as half extents, so it is doubled and centred on the player's
            // local x/z; for FloatX 10 and FloatY 8 the box is 20 by 16, with its origin 10 and 8
            // units below the player on each axis.
            Vector2 aoiSize = new Vector2(2.0f * mmoGameRoom.DefaultAOI.FloatX, 2.0f * mmoGameRoom.DefaultAOI.FloatY);
            Vector2 aoiOrigin = new Vector2(GameLogic.Instance.CachedUserPlayerController.CachedTransform .localPosition.x - aoiSize.x * 0.5f, GameLogic.Instance.CachedUserPlayerController.CachedTransform .localPosition.z - aoiSize.y * 0.5f);

            Rect aoiRect = new Rect(aoiOrigin, aoiSize);

            Gizmos.color = Color.red;
            
            // The rectangle is built in the map group's local space and converted to world bounds
            // before drawing.
            Bounds aoiBounds = mapObjectsGroupTransform.TransformBounds(new Bounds( new Vector3(aoiRect.center.x, 0, aoiRect.center.y), new Vector3(aoiRect.size.x, 0, aoiRect.size.y)));

            Gizmos.matrix = Matrix4x4.identity;
            Gizmos.DrawWireCube(aoiBounds.center, aoiBounds.size);
            



            Camera camera = GameLogic.Instance.cameraController.mCamera;

            // Rays through the viewport centre and through the bottom-left and top-right corners.
            Ray ray1 = camera.ViewportPointToRay( new Vector3(0.5f, 0.5f, 5000) );
            Ray ray2 = camera.ViewportPointToRay( new Vector3(0.0f, 0.0f, 5000) );
            Ray ray3 = camera.ViewportPointToRay( new Vector3(1.0f, 1.0f, 5000) );

            Vector3 aoiTransformPos = mapObjectsGroupTransform.position;
            Vector3 p2 = new Vector3(aoiTransformPos.x, aoiTransformPos.y, aoiTransformPos.z + 1);
            Vector3 p3 = new Vector3(aoiTransformPos.x + 1, aoiTransformPos.y, aoiTransformPos.z);

            // Plane through the map group origin spanned by +z and +x offsets, that is, the
            // horizontal plane at the group's height.
            Plane plane = new Plane(mapObjectsGroupTransform.position, p2, p3);

            float rayDistance;
            if (plane.Raycast(ray1, out rayDistance))
            {
                Vector3 hitPoint = ray1.GetPoint(rayDistance);

                float rayDistance2;
                if (plane.Raycast(ray2, out rayDistance2))
                {
                    Vector3 hitPoint2 = ray2.GetPoint(rayDistance2);

                    float rayDistance3;
                    if (plane.Raycast(ray3, out rayDistance3))
                    {
                        Vector3 hitPoint3 = ray3.GetPoint(rayDistance3);

                        Gizmos.color = Color.blue;
                        // The box is centred where the centre ray hits the plane, and its width
                        // and depth are the x and z distances between the two corner hits.
                        Bounds bounds = new Bounds(hitPoint, new Vector3(Mathf.Abs(hitPoint3.x - hitPoint2.x), 1, Mathf.Abs(hitPoint3.z - hitPoint2.z)));

                        Gizmos.matrix = Matrix4x4.identity;
                        Gizmos.DrawWireCube(bounds.center, bounds.size);
                    }
                }
            }
        }
    }

    /// <summary>
    /// The camera always shakes, and device feedback only plays when vibrate is set.
    /// </summary>
    public void PlayShakeEffect(bool vibrate, float period = 0.07f, float deltaMagnitude = 0.64f)
    {
        GameLogic.Instance.cameraController.PlayShake(period, deltaMagnitude);
        if ( vibrate )
        {
            ShakeManager.StartLightShakeImpactFeedback();
        }
    }

    public void ThrowExplosion(EExplosionType explosionType, Vector3 mapPosition)
	{
        // Undefined maps to Small, so an explosion type always yields real effect and sound paths.
        if (explosionType == EExplosionType.Undefined)
            explosionType = EExplosionType.Small;

		// The type's name fills the template for both the effect and the sound path, and the
		// effect is placed in map-group local space.
		ParticleSystem particleSystem = GameLogic.Instance.fxManager.CreateParticleSystem(
            string.Format(ResourcesStrings.ExplosionFXPathTemplate, explosionType), 
            mapObjectsGroupTransform,
			mapPosition);

        AudioManager.PlaySfxClip( 
            string.Format(ResourcesStrings.ExplosionSFXPathTemplate, explosionType),
            particleSystem.transform);
	}
}
