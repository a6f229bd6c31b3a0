/*
 * Holds the skin catalogue set on a prefab and the player's skin progress: the selected skin, the
 * unlocked skins and the skins already played. Awake sorts the catalogue by SortingOrder, and the
 * random default skin is drawn from that sorted list, so Awake has to run before CurrentSkin is
 * first read. Init first clears saved skin data left by builds whose major and minor digits join
 * to less than 17. It then loads the unlocked and played sets from PlayerPrefsManager, or seeds
 * them from the defaults plus the current skin. Each change is written straight back as a
 * comma-joined list of enum integers.
 */
using System.Linq;
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class SkinData : PrefabSingletone<SkinData>, IUserData
{
    [SerializeField]
    protected List<SkinItem> skinItems = new List<SkinItem>();
    [SerializeField]
    protected List<ESkinType> defaultUnlockedSkins = new List<ESkinType>();
    /// <summary>
    /// Catalogue ordered by SortingOrder; stays null until Awake, so SkinItems returns null before
    /// then.
    /// </summary>
    protected List<SkinItem> sortedSkinItems = null;
	/// <summary>
	/// Lazily built list of skin types flagged as possible starting skins.
	/// </summary>
	private List<ESkinType> potencialDefaultSkins;

	/// <summary>
	/// Zero means not loaded yet; the CurrentSkin getter fills it from the "skn" key on first read.
	/// </summary>
	private ObscuredInt currentSkin = 0;
	/// <summary>
	/// Holds ESkinType values as ObscuredInt, so membership checks cast the enum to int first.
	/// </summary>
	private HashSet<ObscuredInt> currentUnlockedSkins = new HashSet<ObscuredInt>();
	private HashSet<ESkinType> playedSkins = new HashSet<ESkinType>();

	public static SkinData Instance {get {return SkinData.GetInstance("Prefabs/GameData/SkinData");}}

    public ESkinType GenerateRandomDefaultSkin()
    {
		// Random.Range with int arguments excludes the upper bound, so rand is a valid index. With
		// an empty list it returns 0, the Count check fails and Special_Paulus is returned.
		var rand = Random.Range(0, PotencialDefaultSkins.Count);

		return PotencialDefaultSkins.Count > rand ? PotencialDefaultSkins[rand] : ESkinType.Special_Paulus;
    }

    protected List<ESkinType> PotencialDefaultSkins
    {
		get
        {
			// Rebuilt while empty, so if no item is flagged the scan repeats on every read.
			if (potencialDefaultSkins == null || potencialDefaultSkins.Count==0)
            {
				potencialDefaultSkins = new List<ESkinType> ();
                if (SkinItems != null && SkinItems.Count > 0)
                {
                    SkinItems.ForEach(si =>
                    {
                        if (si.IsPotencialDefaultSkin)
                        {
                            potencialDefaultSkins.Add(si.SkinType);
                        }
                    });
                }
			}
			return potencialDefaultSkins;
		}
    }

	/// <summary>
	/// Both return fresh copies, so callers can't reorder or edit the stored lists.
	/// </summary>
	public List<ESkinType> DefaultUnlockedSkins {get{return defaultUnlockedSkins.ToList ();}}
	public List<SkinItem> SkinItems {get{ return sortedSkinItems != null ? sortedSkinItems.ToList() : null; }}
	public List<SkinItem> SkinItemsExceptDefaultUnlockedAndCurrent {get{ return sortedSkinItems.Where(s=>s.SkinType != CurrentSkin && !defaultUnlockedSkins.Contains(s.SkinType)).ToList(); }}

	public ESkinType CurrentSkin
	{
		get
		{
			if(currentSkin == 0)
			{
				// A random default is drawn on every first read but stored only when the key is
				// absent; otherwise it only serves as the fallback for GetInt.
				var defaultSkin = Instance.GenerateRandomDefaultSkin ();
				if(!PlayerPrefsManager.HasKey("skn"))
				{
					PlayerPrefsManager.SetInt("skn", (int)defaultSkin, true, true);
				}

				currentSkin = PlayerPrefsManager.GetInt ("skn", (int)defaultSkin, true);
			}
			return (ESkinType)(int)currentSkin;
		}
		set
		{
			currentSkin = (int)value;
			PlayerPrefsManager.SetInt ("skn", (int)currentSkin, true ,true);
		}
	}

	public HashSet<ObscuredInt> CurrentUnlockedSkins { get { return currentUnlockedSkins; } set { currentUnlockedSkins = value; } }

	public bool IsSkinUnlocked(ESkinType skin)
	{
		return CurrentUnlockedSkins.Contains ((int)skin);
	}

	public bool IsAllSkinsUnlocked()
	{
		return CurrentUnlockedSkins.Count == Instance.SkinItems.Count;
	}

	public void UnlockSkin(ESkinType skin)
	{
		if (!CurrentUnlockedSkins.Contains ((int)skin)) 
		{
			CurrentUnlockedSkins.Add ((int)skin);

			// The whole set is rewritten each time: skins 2 and 5 are stored as "2,5", in the
			// set's enumeration order.
			var value = string.Join (",", CurrentUnlockedSkins.ToList ().ConvertAll (i => ((int)i).ToString ()).ToArray ());
			PlayerPrefsManager.SetString ("usns", value, true, true);
		}
	}

	public void LockSkin(ESkinType skin)
	{
		if (CurrentUnlockedSkins.Contains ((int)skin)) 
		{
			CurrentUnlockedSkins.Remove ((int)skin);

			var value = string.Join (",", CurrentUnlockedSkins.ToList ().ConvertAll (i => ((int)i).ToString ()).ToArray ());
			PlayerPrefsManager.SetString ("usns", value, true, true);
		}
	}

	public bool IsSkinPlayed(ESkinType skin)
	{
		return playedSkins.Contains (skin);
	}

	public void SetSkinPlayed(ESkinType skin)
	{
		// Played skins are tracked apart from unlocked ones and saved under "psns" in the same
		// comma-joined form.
		if (!playedSkins.Contains (skin)) 
		{
			playedSkins.Add (skin);

			var value = string.Join (",", playedSkins.ToList ().ConvertAll (i => ((int)i).ToString ()).ToArray ());
			PlayerPrefsManager.SetString ("psns", value, true, true);
		}
	}

	private void ClearCurrentSkinsData()
	{
		PlayerPrefsManager.DeleteKey ("skn", true);
		PlayerPrefsManager.DeleteKey ("usns", true);
		PlayerPrefsManager.DeleteKey ("psns", true);
	}

    void Awake()
    {
        sortedSkinItems = skinItems.OrderBy(s => s.SortingOrder).ToList();
    }

	public void Init()
	{
		if (UserData.Instance.BuildVersion != CustomBuildPipelineSettings.BuildVersion) {
			// Major and minor parts are joined as digits: "1.6.2" gives 16 and clears saved skin
			// data, "1.7" gives 17 and keeps it, and a version with no dot is left alone.
			string[] buldVersionArr = UserData.Instance.BuildVersion.Split (new string[]{ "." },System.StringSplitOptions.None);
			if (buldVersionArr.Length >= 2) {

				int previousBuildVersion = int.Parse (buldVersionArr [0] + buldVersionArr [1]);

				if (previousBuildVersion < 17) {
					// Runs before the keys are read below, so cleared data falls through to the
					// default branches.
					ClearCurrentSkinsData ();
				}
			}
		}

		var unlockedSkins = PlayerPrefsManager.GetString ("usns", string.Empty, true);
		if (!string.IsNullOrEmpty (unlockedSkins)) {
			CurrentUnlockedSkins = new HashSet<ObscuredInt>(unlockedSkins.Split (',').ToList().ConvertAll(s => (ObscuredInt)int.Parse(s)));
		}
		else
		{
			// Fresh data unlocks the configured defaults plus the current skin; reading
			// CurrentSkin here also stores a random default under "skn" if none exists yet.
			CurrentUnlockedSkins = new HashSet<ObscuredInt>(DefaultUnlockedSkins.ConvertAll(s=>(ObscuredInt)(int)s));
			CurrentUnlockedSkins.Add ((int)CurrentSkin);
		}

		var playedSkinsString = PlayerPrefsManager.GetString ("psns", string.Empty, true);
		if (!string.IsNullOrEmpty (playedSkinsString)) {
			playedSkins = new HashSet<ESkinType>(playedSkinsString.Split (',').ToList().ConvertAll(s => (ESkinType)int.Parse(s)));
		}
		else
		{
			// With no saved history, only the current skin counts as played.
			playedSkins = new HashSet<ESkinType>();
			playedSkins.Add (CurrentSkin);
		}
	}
}

/// <summary>
/// Catalogue entry set in the inspector; the constructor sets only the skin type, leaving order 0,
/// an empty title and both flags false.
/// </summary>
[System.Serializable]
public class SkinItem
{
    [SerializeField]
    protected int sortingOrder;
    [SerializeField]
    protected ESkinType skinType;
    [SerializeField]
    protected bool hideIfWasNotObtained;
    [SerializeField]
    protected string title = string.Empty;
    [SerializeField]
    protected bool isPotencialDefaultSkin;

    public SkinItem(ESkinType skinType)
    {
        this.skinType = skinType;
    }

    public bool HideIfWasNotObtained { get { return hideIfWasNotObtained; } }
    public bool IsPotencialDefaultSkin { get { return isPotencialDefaultSkin; } }
    public int SortingOrder { get { return sortingOrder; } }
    public ESkinType SkinType { get { return skinType; } }
}
