/*
 * Serves as the base controller for pooled map objects. Setup runs in two steps: static data sets
 * the map id, name and transform and clears the dynamic id, then a server object or MMO item
 * supplies the dynamic id and, for items, a position. DisappearFromWorld sinks the object over
 * time and then hands it back to the world controller's pool.
 */
using UnityEngine;
using Sfs2X.Entities.Data;
using Sfs2X.Entities;
using System.Collections;
using System.Linq;
using Sfs2X.Entities.Variables;
using System.Collections.Generic;
using Extensions;

public class GameWorldObjectController : GameObjectController {

    [HideInInspector]
    public int staticMapDataId;

    /// <summary>
    /// -1 means that no server object or MMO item has set up this controller yet.
    /// </summary>
    [HideInInspector]
    public int dynamicMapDataId;

    private Coroutine disappearFromWorldCoroutine;

    public virtual void SetupWithSFSStaticData(BaseSFSMapObjectStaticData staticSFSData)
    {
        dynamicMapDataId = -1;

        staticMapDataId = staticSFSData.mapId;

        // The object is named after its type and prefab id, for example "PICKUP_3".
        name = string.Format("{0}_{1}", staticSFSData.objectType.ToString(), staticSFSData.prefabId);
        
        CachedTransform.localPosition = staticSFSData.localPosition;
        CachedTransform.localScale = staticSFSData.localScale;
        CachedTransform.localEulerAngles = staticSFSData.localEulerAngles;
	}

    public virtual void SetupWithSFSObject(SFSObject sfsObject)
    {
        dynamicMapDataId = sfsObject.GetInt("id");
    }

    public virtual void SetupWithMMOItem(IMMOItem data)
    {
        dynamicMapDataId = data.Id;
        Vec3D aoiEntryPoint = data.AOIEntryPoint;
        if (aoiEntryPoint != null)
        {
            // The AOI entry's X and Y map onto local x and z, with y set to 0.
            CachedTransform.localPosition = new Vector3(aoiEntryPoint.FloatX, 0, aoiEntryPoint.FloatY);
        }
    }

    public virtual void UpdateWithMMOItemVariables(List<IMMOItemVariable> dataVariables, List<string> changedVariables)
    {
        
    }

    public virtual void UpdateWithSFSObject(SFSObject sfsData)
    {
        
    }

    /// <summary>
    /// A new call stops any sinking already in progress and starts over with the new delay.
    /// </summary>
    public void DisappearFromWorld(float delay, float disappearAnimationDuration = 2.0f)
    {
        if (disappearFromWorldCoroutine != null)
            StopCoroutine(disappearFromWorldCoroutine);

        disappearFromWorldCoroutine = StartCoroutine(DisappearFromWorldCoroutine( delay, disappearAnimationDuration));
    }

    protected virtual IEnumerator DisappearFromWorldCoroutine(float delay, float disappearAnimationDuration)
    {
        yield return new WaitForSeconds(delay);

        TweenPosition posTween = UITweener.Begin<TweenPosition>(gameObject, disappearAnimationDuration);
        posTween.from = CachedTransform.localPosition;
        // Sinks 5 units down from the current local position over the animation duration.
        posTween.to = posTween.from + Vector3.down * 5.0f;
        posTween.delay = 0f;

        // The static data is looked up before the tween ends, and its prefab path is the pool key
        // the object is pushed back under.
        var SFSMapObjectStaticData = GameLogic.Instance.worldController.GetSFSStaticData<BaseSFSMapObjectStaticData>(staticMapDataId);

        var onFinished = new EventDelegate(() => 
        {
            GameLogic.Instance.worldController.PushToPull( SFSMapObjectStaticData.PrefabPath, this);
        });

        onFinished.oneShot = true;

        EventDelegate.Set(posTween.onFinished, onFinished);
    }
}
