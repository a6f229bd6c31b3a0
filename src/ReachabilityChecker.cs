/*
 * Tests whether a URL can be reached and reports the result through one of two callbacks. Check
 * calls the not-reachable callback at once when the device has no network. Otherwise it creates a
 * GameObject holding a new instance of this component, which stores the URL and callbacks and
 * starts a coroutine. The coroutine polls a WWW request each frame and gives up after about ten
 * seconds. It then passes an error string to OnCheckCompleted, which runs the matching callback
 * and destroys the helper object.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class ReachabilityChecker : MonoBehaviour
{
    
    protected Action onReachableAction;
    protected Action onNotReachableAction;
    
    protected string url = string.Empty;
    
    
    /// <summary>
    /// Static entry point: a null callback is skipped, so either action may be omitted.
    /// </summary>
    public static void Check(string URL_, Action onReachableAction_, Action onNotReachableAction_)
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            if (null != onNotReachableAction_)
            {
                onNotReachableAction_();
            }
            
            return;
        }
        
        GameObject go = new GameObject();
        // The object survives scene loads, so the coroutine and its callbacks are not cut off by a
        // scene change during the check.
        DontDestroyOnLoad (go);
        go.name = "ReachabilityChecker" + go.GetHashCode();
        
        ReachabilityChecker rc = go.AddComponent<ReachabilityChecker>();
        
        rc.CheckForReachability(URL_, onReachableAction_, onNotReachableAction_);
    }
    
    private void CheckForReachability(string URL_, Action onReachableAction_, Action onNotReachableAction_)
    {
        onReachableAction = onReachableAction_;
        onNotReachableAction = onNotReachableAction_;
        
        url = URL_;
        
        StartCoroutine(CheckWWW());
    }
    
    private IEnumerator CheckWWW()
    {
        using (WWW www = new WWW (url))
        {      
            float timer = 0;
            bool failed = false;
            
            while (!www.isDone)
            {
                // The timer sums Time.deltaTime, so the limit is about 10 seconds of scaled game
                // time. On timeout the loop breaks with failed set even though the request is
                // still running.
                if (timer > 10)
                {
                    failed = true;
                    break;
                }
                
                timer += Time.deltaTime;
                yield return null;
            }
            
            // A timeout with no error text becomes UNKNOWN_ERROR, so OnCheckCompleted still gets a
            // non-empty string and takes the not-reachable path.
            if (failed || www.error != null) 
            {
                // ERROR
                
                OnCheckCompleted(string.IsNullOrEmpty(www.error) ? "UNKNOWN_ERROR" : www.error);
            } 
            else 
            {
                // SUCCESS
                
                OnCheckCompleted(string.Empty);
            }
            
        }
    }
    
    /// <summary>
    /// An empty or null error means success; any other text selects the not-reachable callback.
    /// </summary>
    private void OnCheckCompleted(string error)
    {
        if (string.IsNullOrEmpty(error))
        {
              // SUCCESS
            
            if (null != onReachableAction)
            {
                onReachableAction();
            }
        }
        else
        {
            // ERROR
            
            if (null != onNotReachableAction)
            {
                onNotReachableAction();
            }            
        }

        // Runs after either callback and removes the object created in Check.
        Destroy(gameObject);
    }
}
