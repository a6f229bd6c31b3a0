/*
 * Keeps one persistent Facebook SDK initializer and a list of callbacks to run once the SDK is
 * ready. Callers add to initDelegates and then call Init. The list runs once and is then cleared,
 * either from the SDK's completion callback or at once if the SDK already reports initialized.
 */
using Facebook.Unity;
using UnityEngine;
using SyvaNix.Common;

public class FBWrapper : MonoBehaviour
{
	private static FBWrapper mInstance = null;
	public InitDelegate initDelegates;

	private bool isInit = false;
	private bool isInitializing = false;

	public static FBWrapper Instance
	{
		get
		{
			if(mInstance == null)
			{
				GameObject g = new GameObject("_FBWrapper");
				mInstance = g.AddComponent(typeof(FBWrapper)) as FBWrapper;
				GameObject.DontDestroyOnLoad(mInstance);
			}
			return mInstance;
		}
	}
	public bool IsInitialized
	{
		get
		{
			return FB.IsInitialized && isInit;
		}
	}
	public void Init()
	{
		if(!FB.IsInitialized)
		{
			// This flag stops a second FB.Init call while the first one is still pending.
			if(!isInitializing)
			{
				isInitializing = true;
				FB.Init(Instance.OnInitEvent, null, null);
			}
		}
		else
		{
			isInit = true;
			if(initDelegates != null)
			{
				initDelegates();
				initDelegates = null;
			}
		}
	}

	void OnInitEvent()
	{
		isInit = true;
		isInitializing = false;
		if(initDelegates != null)
		{
			initDelegates();
			initDelegates = null;
		}
	}
}
