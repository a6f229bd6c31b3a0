/*
 * Lets code without its own MonoBehaviour start, stop and delay work as coroutines, all hosted on
 * one lazily created object that is kept across scene loads. Perform wraps an action in a
 * coroutine that counts the delay down by frame time and then calls it. The overload taking a
 * target drops the action if that object is destroyed first.
 */
using System.Collections;
using System.Collections.Generic;
using SyvaNix.Common;
using Extensions;
using UnityEngine;

//this mono-behaviour allow execute methods as coroutines from any place, where we can't execute coroutines
public class CoroutineExecuter : MonoBehaviour
{
    private static CoroutineExecuter instance = null;
    public static CoroutineExecuter Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject go = new GameObject("_CoroutineExecuter");
                instance = go.AddComponent<CoroutineExecuter>();
                DontDestroyOnLoad(go);
            }
            return instance;
        }
    }

    public static Coroutine Execute(IEnumerator routine)
    {
        return Instance.StartCoroutine(routine);
    }

    public static void Stop(Coroutine routine)
    {
        Instance.StopCoroutineSafely(routine);
    }

    public static void Perform( System.Action action, GameObject target, float delay )
    {
        // A negative delay only logs an error: the countdown loop is skipped, so the action runs
        // inside StartCoroutine, on this same call, before any yield.
        if (delay < 0f)
        {
            LogWraper.LogError("CoroutineExecuter: Perform: negative delay. Action will be perfomed immediatly");
        }
        
        CoroutineExecuter.Instance.StartCoroutine(Instance.PerfomCoroutine(action, target, delay));
    }

    public static void Perform(System.Action action, float delay)
    {
        if (delay < 0f)
        {
            LogWraper.LogError("CoroutineExecuter: Perform: negative delay. Action will be perfomed immediatly");
        }
        
        CoroutineExecuter.Instance.StartCoroutine(Instance.PerfomCoroutine(action, delay));
    }
    
    private IEnumerator PerfomCoroutine( System.Action action, GameObject target, float delay )
    {
        // Unity's overloaded == treats a destroyed GameObject as null, so destroying target ends
        // the wait and skips the action; a delay of 0.1 at 60 fps waits about six frames.
        while (delay > 0f && target != null)
        {
            yield return null;
            delay -= Time.deltaTime;
        }
        
        if (target != null)
        {
            action();
        }
    }

    private IEnumerator PerfomCoroutine(System.Action action, float delay)
    {
        while (delay > 0f)
        {
            yield return null;
            delay -= Time.deltaTime;
        }
        
        action();
    }
}
