/*
 * Downloads, caches and loads Unity asset bundles, and resolves asset paths against them with
 * Resources as the fallback. Init fills the bundle info table, and DownloadAndCacheAssets walks
 * that table, pulling each bundle through the cache one at a time. LoadBundle and Load serve later
 * requests. Every download goes through LoadBundleCoroutine, which waits on the shared
 * currentDownloadProcess field until any running download ends before it starts its own. Static
 * members reach the state through the lazily created Instance, which returns null once the
 * application has begun quitting.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using SyvaNix.Common;

/// <summary>
/// Singleton that cares about loading/unloading assets bundles
/// </summary>
public class ResourcesManager : MonoBehaviour
{
	#region Consts
	public const string MainBundleKey = "main";

	/// <summary>
	/// Bundles that the caching pass leaves loaded after it downloads them; every other bundle is
	/// unloaded as soon as it reaches the cache.
	/// </summary>
	private static readonly string[] dontUnloadBundlesKeys = { MainBundleKey };
	#endregion

	#region Delegates  
	public delegate void OnDownloadAndCacheCompleted ();
	/// <summary>
	/// Raised by the caching coroutine with the error of the first bundle that fails, after which
	/// the pass stops.
	/// </summary>
	public ResourcesManager.OnDownloadAndCacheFailed onDownloadAndCacheFailed;
	/// <summary>
	/// Raised once every bundle has been cached, or at once when asset bundles are disabled.
	/// </summary>
	public ResourcesManager.OnDownloadAndCacheCompleted onDownloadAndCacheCompleted;

	public delegate void OnDownloadAndCacheFailed (string error);
	public delegate void OnLoadBundleCompleted (AssetBundle bundle);
	public delegate void OnLoadBundleFailed (string error);
	#endregion

    #region Fields

	/// <summary>
	/// Bundle info keyed by bundle name and filled by Init; these keys are the ones LoadBundle
	/// accepts.
	/// </summary>
	private Dictionary<string, BundleLoadInfo> bundlesLoadInfo = new Dictionary<string, BundleLoadInfo>();
	/// <summary>
	/// Bundles currently in memory, keyed like bundlesLoadInfo; an entry here lets
	/// LoadBundleCoroutine return without downloading.
	/// </summary>
	private Dictionary<string, AssetBundle> loadedBundles = new Dictionary<string, AssetBundle>();
    /// <summary>
    /// This field and the next describe the one download in flight and are reset together when it
    /// ends; while currentDownloadProcess is not null, every other load waits.
    /// </summary>
    private BundleLoadInfo currentDownloadProcessBundleInfo = null;
    private WWW currentDownloadProcess = null;
	/// <summary>
	/// bytesCached sums the sizes of bundles already cached in this pass and totalCacheBytes sums
	/// the sizes of all of them; DownloadAndCacheProgress divides the two.
	/// </summary>
	private long bytesCached;
	private long totalCacheBytes;
    #endregion

    #region Properties

    private bool IsDisableAssetsBundles { get; set; }
    
    private static ResourcesManager mInstance = null;
	private static bool isShuttingDown = false;

	/// <summary>
	/// Singleton access
	/// </summary> 
	public static ResourcesManager Instance
	{
		get
		{
			// Creates the host object on first access; once OnApplicationQuit has set
			// isShuttingDown, nothing is created and null is returned.
			if(mInstance == null && !isShuttingDown)
			{
				GameObject obj = new GameObject("_ResourcesManager");
				mInstance = obj.AddComponent(typeof(ResourcesManager)) as ResourcesManager;

				// Keeps the manager and its loaded bundles alive across scene loads.
				DontDestroyOnLoad(obj);
			}

			return mInstance;
		}
	}

	/// <summary>
	/// Destroys instance and blocks singleton access if the application is leaving
	/// </summary> 
	private void OnApplicationQuit ()
	{
		if(mInstance != null)
		{
			// Uses DestroyImmediate in the editor and Destroy in a player.
			if(Application.isEditor)
			{
				DestroyImmediate(mInstance.gameObject);
			}
			else
			{
				Destroy(mInstance.gameObject);
			}

			mInstance = null;
		}

		// Set even when no instance exists, so Instance never recreates the object after quit.
		isShuttingDown = true;
	}
    
    private static string LangRootPath
    {
        get
        {
            string langRootPath = string.Empty;
            
            // Maps the current locale to the folder prefix used by Load; an unmapped locale logs
            // an error and yields an empty prefix, so the localized variants become the same as
            // the unlocalized ones.
            switch (PlayerPrefsManager.CurrentLocale)
            {
                case GameConstants.ELocale.English:
                    langRootPath = "En/";
                    break;
                case GameConstants.ELocale.Russian:
                    langRootPath = "Ru/";
                    break;
                case GameConstants.ELocale.Arabic:
                    langRootPath = "Ar/";
                    break;
                case GameConstants.ELocale.Thai:
                    langRootPath = "Th/";
                    break;
                case GameConstants.ELocale.Spanish:
                    langRootPath = "Es/";
                    break;
                case GameConstants.ELocale.Portuguese:
                    langRootPath = "Pt/";
                    break;
                case GameConstants.ELocale.German:
                    langRootPath = "De/";
                    break;
                default:
#pragma warning disable CS0618
                    LogWraper.LogError("ERROR: ResourcesManager: Load: Platform not supported. Lang-resources root path remained empty");
#pragma warning restore CS0618
                    break;
            }
            
            return langRootPath;
        }
    }
    
    private static string RootPath
    {
        get
        {
            string rootPath = string.Empty;

            // Always "Android/", whatever platform is running.
            rootPath = "Android/";

            return rootPath;
        }
    }
    #endregion

    #region Lifecycle

    /// <summary>
    /// Clear all fields and internal caches
    /// </summary>
    private void Clear()
    {
        //unload all loaded bundles permanently
        foreach (string loadedBundleKey in loadedBundles.Keys.ToList())
        {
            // The loop runs over a copied key list because UnloadBundle removes entries from
            // loadedBundles, and removing them from the live key collection would break the
            // enumeration.
            UnloadBundle(loadedBundleKey);
        }

        loadedBundles.Clear();

        //information about bundles in build
        bundlesLoadInfo.Clear();

        //current downloading
        currentDownloadProcessBundleInfo = null;
        currentDownloadProcess = null;

        bytesCached = 0;
        totalCacheBytes = 0;

        IsDisableAssetsBundles = false;
    }

    /// <summary>
    /// Initialize manager with current downloaded bundles state. Should be call only once in singleton life-cycle
    /// </summary>
    public bool Init(List<BundleLoadInfo> bundlesInfo, bool isDisableAssetsBundles)
    {
        // Clear first unloads every loaded bundle and drops the old table, so a repeated Init
        // starts from empty state instead of merging.
        Clear();

        IsDisableAssetsBundles = isDisableAssetsBundles;

        //grab all bundles with current version
        foreach(var bundleInfo in bundlesInfo)
        {
            // Indexer assignment means a repeated name keeps its last entry instead of throwing.
            bundlesLoadInfo[bundleInfo.Name] = bundleInfo;
        }

        // No step can fail, so the result is always true.
        return true;
    }
    #endregion

    #region Download & Cache

    /// <summary>
    /// Download to cache all bundles from manager internal storage
    /// </summary>
    public static void DownloadAndCacheAssets()
    {
        // Runs the pass on the singleton; the outcome is reported only through
        // onDownloadAndCacheCompleted or onDownloadAndCacheFailed.
        Instance.StartCoroutine(Instance.DownloadAndCacheAssetsCoroutine());
    }

    public static float DownloadAndCacheProgress
    {
        get
        {
            // Returns 0 until a total is known. Otherwise it adds the cached fraction to the
            // running bundle's share scaled by that bundle's download progress: with a total of
            // 1000 bytes, 400 cached and a 200-byte bundle at 0.5, the result is 0.4 + 0.1 = 0.5.
            if (Instance.totalCacheBytes > 0)
            {
                float cachedProgress = (float)Instance.bytesCached / Instance.totalCacheBytes;
                float nextProcessProgress = (Instance.currentDownloadProcess != null)
                    ? ((float)Instance.currentDownloadProcessBundleInfo.BytesSize / Instance.totalCacheBytes) * Instance.currentDownloadProcess.progress
                    : 0;

                return cachedProgress + nextProcessProgress;
            }

            return 0;
        }
    }


    /// <summary>
    /// Async cache assets
    /// </summary>
    private IEnumerator DownloadAndCacheAssetsCoroutine()
    {
        bytesCached = 0;
        // When bundles are disabled, the pass caches nothing and reports completion at once.
        if (IsDisableAssetsBundles)
        {
            if (onDownloadAndCacheCompleted != null)
                onDownloadAndCacheCompleted();

            yield break;
        }

        foreach (var bundle in bundlesLoadInfo.Values)
        {
            // Totals the size of every bundle so that progress is weighted by bytes.
            totalCacheBytes += bundle.BytesSize;
        }

        foreach(var bundleLoadInfoKey in bundlesLoadInfo.Keys)
        {
            var bundleLoadInfo = bundlesLoadInfo[bundleLoadInfoKey];

            string error = string.Empty;
            // Bundles load strictly one after another. The success callback unloads each bundle
            // not listed in dontUnloadBundlesKeys, even one that was already loaded, so those
            // bundles end up in the cache but not in memory. The error callback only records the
            // message for the check below.
            yield return StartCoroutine(LoadBundleCoroutine(bundleLoadInfoKey, bundle_ => {

                if (!dontUnloadBundlesKeys.Contains(bundleLoadInfoKey) ) 
                    UnloadBundle(bundleLoadInfoKey);

            }, error_ => {
                                                       
                error = error_;
            }));
                        
            // The first failure stops the pass, so bytesCached counts only the bundles cached
            // before it.
            if(!string.IsNullOrEmpty(error))
            {
                if (onDownloadAndCacheFailed != null)
                    onDownloadAndCacheFailed(error);

                yield break;
            }

            bytesCached += bundleLoadInfo.BytesSize;
        }

        if (onDownloadAndCacheCompleted != null)
            onDownloadAndCacheCompleted();
    }

    /// <summary>
    /// Async load bundle and call appropriately delegate
    /// </summary>
    private IEnumerator LoadBundleCoroutine (string bundleLoadInfoKey, OnLoadBundleCompleted onCompleted, OnLoadBundleFailed onError)
    {
        //wait for another download process and for the cache system
        while (currentDownloadProcess != null || !Caching.ready)
            yield return null;

        //bundle already loaded, call completed and finish
        if (loadedBundles.ContainsKey(bundleLoadInfoKey))
        {
            // A bundle already in memory is handed over without touching the cache or the download
            // fields.
            if (onCompleted != null)
                onCompleted(loadedBundles[bundleLoadInfoKey]);

            yield break;
        }

        //grap matched to key bundle info
        currentDownloadProcessBundleInfo = bundlesLoadInfo.ContainsKey(bundleLoadInfoKey) ? bundlesLoadInfo[bundleLoadInfoKey] : null;            

        // An unknown key fails with the generic "UNKNOWN_ERROR" message rather than an exception.
        if(currentDownloadProcessBundleInfo == null)
        {
            LogWraper.LogError(string.Format("ERROR: ResourcesManager: Failed to download. Can not get bundleLoadInfo for key: {0}", bundleLoadInfoKey));

            if (onError != null)
                onError("UNKNOWN_ERROR");

            yield break;
        }

        string url = currentDownloadProcessBundleInfo.Url;
        int version = currentDownloadProcessBundleInfo.Version;

        while (!Caching.ready)
        {
            yield return null;
        }


        // Returns the cached copy when one exists for this url and version; otherwise it downloads
        // the bundle and stores it in the cache.
        currentDownloadProcess = WWW.LoadFromCacheOrDownload(url, version);
        // The using block disposes the WWW request when the block ends.
        using (currentDownloadProcess)
        {
            yield return currentDownloadProcess;

            if (currentDownloadProcess.error != null)
            {
                LogWraper.LogError(string.Format("ERROR: ResourcesManager: Failed to download {0}. {1}", url, currentDownloadProcess.error));
                if (onError != null)
                    onError(currentDownloadProcess.error);
            }
            else
            {
                AssetBundle bundle = currentDownloadProcess.assetBundle;
                if (bundle == null)
                {
                    LogWraper.LogError(string.Format("ERROR: ResourcesManager: Failed to download {0}. Bundle is NULL", url));
                    if (onError != null)
                        onError("UNKNOWN_ERROR");
                }
                else
                {
                    // The bundle is stored before the callback runs, so a callback that calls
                    // UnloadBundle finds and removes it.
                    loadedBundles[bundleLoadInfoKey] = bundle;

                    if (onCompleted != null)
                        onCompleted(currentDownloadProcess.assetBundle);
                }
            }

            // Clearing the field releases any coroutine waiting at the top of this method; this
            // runs on every outcome, errors included.
            currentDownloadProcess = null;
            currentDownloadProcessBundleInfo = null;
        }
    }    

    #endregion

    #region Manual load/unload

    /// <summary>
    /// Load bundle by its key and call appropriately delegate
    /// </summary> 
    public static void LoadBundle ( string bundleLoadInfoKey, OnLoadBundleCompleted onCompleted, OnLoadBundleFailed onError )
    {
        // When bundles are disabled, the callback receives null, so callers must handle a null
        // bundle.
        if (Instance.IsDisableAssetsBundles)
        {
            if (onCompleted != null)
                onCompleted(null);
            return;
        }

        // The request may wait behind a running download, and its callbacks fire later from the
        // coroutine.
        Instance.StartCoroutine(Instance.LoadBundleCoroutine(bundleLoadInfoKey, onCompleted, onError));
    }

    /// <summary>
    /// Unload bundle by its key
    /// </summary>  
    public static void UnloadBundle ( string bundleKey )
    {
        // Unknown keys are ignored. Unload(false) frees the bundle but keeps any assets already
        // loaded from it.
        if(Instance.loadedBundles.ContainsKey(bundleKey))
        {
            Instance.loadedBundles[bundleKey].Unload(false);
            Instance.loadedBundles.Remove(bundleKey);
        }
    }
    #endregion

    #region Common load
    
    /// <summary>
    /// Searches the given bundle first, then every other loaded bundle, then Resources, and returns
    /// the first match; null means nothing matched, and no error is logged in that case.
    /// </summary>
    public static UnityEngine.Object Load ( string path, AssetBundle bundle = null )
    {
        if(string.IsNullOrEmpty(path))
        {
            #pragma warning disable CS0618
            LogWraper.LogError(string.Format("ERROR: ResourcesManager: Failed to load resource, path is NULL"));
            #pragma warning restore CS0618
            return null;
        }

        List<AssetBundle> bundles = new List<AssetBundle>();

        foreach(var cachedBundle in Instance.loadedBundles.Values)
        {
            // Skips a loaded bundle with the same name as the given one, so that bundle is not
            // searched twice.
            if(bundle == null || cachedBundle.name != bundle.name)
            {
                bundles.Add(cachedBundle);
            }
        }

        if(bundle != null)
            bundles.Insert(0, bundle);       

        foreach(var bundle_ in bundles)
        {
            string[] variantsPath;
            // The Contains check is case-sensitive. A path containing "Assets" is matched as
            // given, and any other path is tried under four prefixes. For "UI/Box" with English
            // these are "Assets/Resources/Android/UI/Box", "Assets/Resources/Android/En/UI/Box",
            // "Assets/Resources/En/UI/Box" and "Assets/Resources/UI/Box".
            if (!path.Contains("Assets"))
            {
                string prefix = "Assets/Resources/";
                variantsPath = new string[]
                {
                    prefix + RootPath + path,
                    prefix + RootPath + LangRootPath + path,
                    prefix + LangRootPath + path,
                    prefix + path
                };
            }
            else
            {
                variantsPath = new string[] { path };
            }

            // Fetched once per bundle and scanned for each variant in order, so within a bundle an
            // earlier variant wins over a later one.
            List<string> allAssetNames = new List<string>(bundle_.GetAllAssetNames());

            foreach(var pathVariant in variantsPath)
            {
                // Bundle asset names are lower case, so the variant is lowered; the first asset
                // whose name, with or without its extension, ends with the variant wins.
                string lowerVariant = pathVariant.ToLower();
                string assetName  = allAssetNames.FirstOrDefault(s => { return s.EndsWith(lowerVariant) || s.Substring(0, s.Length - System.IO.Path.GetExtension(s).Length).EndsWith(lowerVariant); });

                if(!string.IsNullOrEmpty(assetName))
                {
                    return bundle_.LoadAsset(assetName);
                }
            }
        }

        // Falls back to Resources.Load with the same four variants but without the
        // Assets/Resources prefix.
        string[] resourcesVariantsPath = new string[]
        {
            RootPath + path,
            RootPath + LangRootPath + path,
            LangRootPath + path,
            path
        };

        foreach(var pathVariant in resourcesVariantsPath)
        {
            UnityEngine.Object loadedObject = Resources.Load(pathVariant);
            if(loadedObject != null)
            {
                return loadedObject;
            }
        }

        return null;
    }

    #endregion
}
