using System;
using SyvaNix;
using System.Collections.Generic;
using SocialManagerCore;
using UnityEngine;

/// <summary>
/// Singleton facade over the per-network managers. Every static member goes through Instance, so
/// the first call from anywhere creates the hidden "_SocialManager" object.
/// </summary>
public class SocialManager : MonoBehaviour
{
    private static SocialManager mInstance = null;
    
    /// <summary>
    /// Only fbManager is assigned, in the Instance getter. The vk, gc and ok fields stay null, so
    /// each branch that checks them does nothing or returns its default.
    /// </summary>
    private SocialManagerCoreBase fbManager = null; //Facebook manager
    private SocialManagerCoreBase vkManager = null; //Vkontakte manager
    private SocialManagerCoreBase gcManager = null; //Game Center manager
    private SocialManagerCoreBase okManager = null; //Odnoklassniki manager

    /// <summary>
    /// The prefs key is this prefix plus the enum name, e.g. "SocialConnectedToFacebook". It holds
    /// 1 after a login without errors and 0 otherwise.
    /// </summary>
    private const string PrefsPrefix = "SocialConnectedTo";

    /// <summary>
    /// delegate function when a user has loged into the game.
    ///<param name="errorMessage">errorMessage is a string variable will be set a value when an error occur, if not it will be an empty string</param>
    ///<param name="target">which social target has inited</param>
    /// </summary>
    public delegate void OnLogin(string errorMessage, ESocialTarget target);
    public OnLogin onLoginDelegates;

    /// <summary>
    /// delegate function when a user has loged out the game.
    ///<param name="target">which social target has inited</param>
    /// </summary>
    public delegate void OnLogout(ESocialTarget target);
    public OnLogout onLogoutDelegates;

    /// <summary>
    /// delegate function when a social target has finished initializing
    ///<param name="errorMessage">error messsage, if there is an error occured, if not this will be a empty string</param>
    ///<param name="target">which social target has inited</param>
    /// </summary>
    public delegate void OnInitCompletedDelegate(string errorMessage, ESocialTarget target);
    public OnInitCompletedDelegate onInitCompletedDelegates;

    /// <summary>
    /// delegate invite friends hander when a social target has finished initializing
    ///<param name="errorMessage">error messsage, if there is an error occured, if not this will be a empty string</param>
    ///<param name="target">which social target has inited</param>
    ///<param name="userId">A user identifier</param>
    /// </summary>
    public delegate void OnGetInfoAboutMeDelegate(string errorMessage, ESocialTarget target, string userId);
    public OnGetInfoAboutMeDelegate onGetInfoAboutMeDelegates;

    /// <summary>
    /// Init and Reset(SocialAll) reach the managers only through this list. A manager assigned to a
    /// field but not added here is never initialised or reset by them.
    /// </summary>
    List<SocialManagerCoreBase> allSocialManagers = new List<SocialManagerCoreBase>();// contains all social insatnces.

    #region Getters & Setters

    /// <summary>
    /// The first logged-in network wins, in the order Facebook, Vkontakte, Odnoklassniki.
    /// GameCenter is never consulted. Returns an empty string when none is logged in.
    /// </summary>
    public string CurrentSocialUserId
    {
        get
        {
            string res = string.Empty;

            if (IsLoggedIn(ESocialTarget.Facebook))
            {
                res = GetUserId(ESocialTarget.Facebook);
            }
            else if (IsLoggedIn(ESocialTarget.Vkontakte))
            {
                res = GetUserId(ESocialTarget.Vkontakte);
            }
            else if (IsLoggedIn(ESocialTarget.Odnoklassniki))
            {
                res = GetUserId(ESocialTarget.Odnoklassniki);
            }

            return res;
        }
    }

    /// <summary>
    /// Same priority as CurrentSocialUserId. Returns empty when no network is logged in.
    /// </summary>
    public string CurrentSocialUserFirstName
    {
        get
        {
            string res = string.Empty;

            if (IsLoggedIn(ESocialTarget.Facebook))
            {
                res = GetUserFirstName(ESocialTarget.Facebook);
            }
            else if (IsLoggedIn(ESocialTarget.Vkontakte))
            {
                res = GetUserFirstName(ESocialTarget.Vkontakte);
            }
            else if (IsLoggedIn(ESocialTarget.Odnoklassniki))
            {
                res = GetUserFirstName(ESocialTarget.Odnoklassniki);
            }

            return res;
        }
    }

    /// <summary>
    /// Only Facebook is consulted. A user logged in only elsewhere gets an empty birthday.
    /// </summary>
    public string CurrentSocialUserBirthday
    {
        get
        {
            var result = string.Empty;

            if (IsLoggedIn(ESocialTarget.Facebook))
            {
                result = GetUserBirthday(ESocialTarget.Facebook);
            }

            return result;
        }
    }

    /// <summary>
    /// Returns 0 when there is no Facebook birthday. The birthday string goes through
    /// Convert.ToDateTime with the current culture, and a string it cannot parse throws
    /// FormatException here.
    /// </summary>
    public int CurrentSocialUserAge
    {
        get
        {
            int result = 0;
            var tempResult = string.Empty;

            if (IsLoggedIn(ESocialTarget.Facebook))
            {
                tempResult = GetUserBirthday(ESocialTarget.Facebook);
            }

            if (!string.IsNullOrEmpty(tempResult))
            {
                var tempDate = Convert.ToDateTime(tempResult);
                // The year difference counts a birthday not yet reached this year as a full year.
                // For a user born 30 calendar years ago whose birthday is later this year, this
                // gives 30.
                result = DateTime.Today.Year - tempDate.Year;
                // Compares the birth date with today moved back the same number of years. A later
                // birth date means the birthday is still ahead, so 30 becomes 29. The result > 0
                // check keeps a birth date in the current year from going negative.
                if (result > 0 && tempDate.Date > DateTime.Today.AddYears(-result))
                {
                    result--;
                }
            }

            return result;
        }
    }

    /// <summary>
    /// Only Facebook is consulted, as for the birthday.
    /// </summary>
    public string CurrentSocialUserGender
    {
        get
        {
            var result = string.Empty;

            if (IsLoggedIn(ESocialTarget.Facebook))
            {
                result = GetUserGender(ESocialTarget.Facebook);
            }

            return result;
        }
    }

    /// <summary>
    /// ORs the networks that have a manager. GameCenter is not included, so a GameCenter-only login
    /// reports false.
    /// </summary>
    public bool IsLoginedToSocial
    {
        get
        {
            var result = false;

            if (fbManager != null)
            {
                result = fbManager.IsLoggedIn;
            }

            if (vkManager != null)
            {
                result |= vkManager.IsLoggedIn;
            }

            if (okManager != null)
            {

                result |= okManager.IsLoggedIn;

            }

            return result;
        }
    }

    /// <summary>
    /// Gets a user unique id of social target that user logged into
    /// </summary>
    /// <param name="target">Which social targe that user logged into</param>
    /// <returns>A userId</returns>
    public static string GetUserId(ESocialTarget target)
    {
        // Returns empty for GameCenter, for targets without a manager, and for SocialAll or NA.
        var res = string.Empty;
        switch (target)
        {
            case ESocialTarget.Facebook:
                if (Instance.fbManager != null)
                {
                    res = Instance.fbManager.UserId;
                }
                break;

            case ESocialTarget.Vkontakte:
                if (Instance.vkManager != null)
                {
                    res = Instance.vkManager.UserId;
                }
                break;

            case ESocialTarget.Odnoklassniki:
                if (Instance.okManager != null)
                {
                    res = Instance.okManager.UserId;
                }
                break;
        }

        return res;
    }

    /// <summary>
    /// Gets a user's access token used for logging into SN
    /// </summary>
    /// <param name="target">Which social target that user logged into</param>
    /// <returns>An access token</returns>
    public static string GetAccessToken(ESocialTarget target)
    {
        // Only Facebook and Vkontakte carry a token here. Every other target yields an empty
        // string.
        var res = string.Empty;
        switch (target)
        {
            case ESocialTarget.Facebook:
                if (Instance.fbManager != null)
                {
                    res = Instance.fbManager.AccessToken;
                }
                break;

            case ESocialTarget.Vkontakte:
                if (Instance.vkManager != null)
                {
                    res = Instance.vkManager.AccessToken;
                }
                break;
        }

        return res;
    }

    public static string GetUserFirstName(ESocialTarget target)
    {
        var res = string.Empty;
        switch (target)
        {
            case ESocialTarget.Facebook:
                if (Instance.fbManager != null)
                {
                    res = Instance.fbManager.UserFirstName;
                }
                break;

            case ESocialTarget.Vkontakte:
                if (Instance.vkManager != null)
                {
                    res = Instance.vkManager.UserFirstName;
                }
                break;

            case ESocialTarget.Odnoklassniki:
                if (Instance.okManager != null)
                {
                    res = Instance.okManager.UserFirstName;
                }
                break;
        }

        return res;
    }

    public static string GetUserBirthday(ESocialTarget target)
    {
        var res = string.Empty;
        switch (target)
        {
            case ESocialTarget.Facebook:
                if (Instance.fbManager != null)
                {
                    res = Instance.fbManager.UserBirthday;
                }
                break;

            case ESocialTarget.Vkontakte:
                if (Instance.vkManager != null)
                {
                    res = Instance.vkManager.UserBirthday;
                }
                break;

            case ESocialTarget.Odnoklassniki:
                if (Instance.okManager != null)
                {
                    res = Instance.okManager.UserBirthday;
                }
                break;
        }

        return res;
    }

    public static string GetUserGender(ESocialTarget target)
    {
        var res = string.Empty;
        switch (target)
        {
            case ESocialTarget.Facebook:
                if (Instance.fbManager != null)
                {
                    res = Instance.fbManager.UserGender;
                }
                break;

            case ESocialTarget.Vkontakte:
                if (Instance.vkManager != null)
                {
                    res = Instance.vkManager.UserGender;
                }
                break;

            case ESocialTarget.Odnoklassniki:
                if (Instance.okManager != null)
                {
                    res = Instance.okManager.UserGender;
                }
                break;
        }

        return res;
    }

    #endregion

    #region Initializaion and setup

    /// <summary>
    /// singleton instance
    /// </summary>
    public static SocialManager Instance
    {
        get
        {
            if (mInstance == null)
            {
                // mInstance is assigned before Reset() runs, so the Instance access inside Reset
                // finds it set and does not recurse.
                var mObj = new GameObject("_SocialManager");
                mInstance = mObj.AddComponent(typeof (SocialManager)) as SocialManager;
                // Keeps the manager across scene loads. Only Logout(bool) destroys it.
                GameObject.DontDestroyOnLoad(mInstance);
                //declare all
                mInstance.fbManager = FBSocialManagerCore.Instance;
                
                mInstance.allSocialManagers.Add(mInstance.fbManager);

                Reset(); //reset all data
            }

            return mInstance;
        }
    }

    /// <summary>
    /// Init all social sdk
    /// </summary>
    public static void Init()
    {
        // Removing before adding makes repeated Init calls safe. C# delegate -= of a handler that
        // is absent is a no-op, and += after it leaves exactly one subscription each.
        Instance.RemoveAllEventListners();
        Instance.SetupAllEventListners();

        // With no managers registered, listeners get a single NA init callback carrying the error
        // text, and no manager Init runs.
        if (Instance.allSocialManagers.Count > 0)
        {
            foreach (var mObj in Instance.allSocialManagers)
            {
                mObj.Init();
            }
        }
        else
        {
            if (Instance.onInitCompletedDelegates != null)
            {
                Instance.onInitCompletedDelegates(
                    "Neither platform is supported. Please use define symbols to setup supported platforms",
                    ESocialTarget.NA);
            }
        }
    }

    /// <summary>
    /// Forwards each manager's target-less callbacks to this class's handlers, which add the
    /// ESocialTarget. Each manager then wires its own SDK events.
    /// </summary>
    private void SetupAllEventListners()
    {
        if (fbManager != null)
        {
            fbManager.onInitCompletedDelegates += OnFBInitCompleted;
            fbManager.onLoginDelegates += OnFBLogin;
        }

        if (vkManager != null)
        {
            vkManager.onInitCompletedDelegates += OnVKInitCompleted;
            vkManager.onLoginDelegates += OnVKLogin;
        }

        if (okManager != null)
        {
            okManager.onInitCompletedDelegates += OnOKInitCompleted;
            okManager.onLoginDelegates += OnOKLogin;
        }


        foreach (var mObj in allSocialManagers)
        {
            mObj.SetupAllEventListners();
        }
    }

    private void RemoveAllEventListners()
    {
        if (fbManager != null)
        {
            fbManager.onInitCompletedDelegates -= OnFBInitCompleted;
            fbManager.onLoginDelegates -= OnFBLogin;
        }

        if (vkManager != null)
        {
            vkManager.onInitCompletedDelegates -= OnVKInitCompleted;
            vkManager.onLoginDelegates -= OnVKLogin;
        }

        if (okManager != null)
        {
            okManager.onInitCompletedDelegates -= OnOKInitCompleted;
            okManager.onLoginDelegates -= OnOKLogin;
        }


        foreach (var mObj in allSocialManagers)
        {
            mObj.RemoveAllEventListners();
        }
    }

    /// <summary>
    /// reset single social target or all data
    /// </summary>
    /// <param name="target">social target either single util or all</param>
    public static void Reset(ESocialTarget target = ESocialTarget.SocialAll)
    {
        switch (target)
        {
            case ESocialTarget.SocialAll:
                foreach (var mObj in Instance.allSocialManagers)
                {
                    mObj.Reset();
                }

                break;

            case ESocialTarget.Facebook:
                if (Instance.fbManager != null)
                {
                    Instance.fbManager.Reset();
                }

                break;

            case ESocialTarget.Vkontakte:
                if (Instance.vkManager != null)
                {
                    Instance.vkManager.Reset();
                }

                break;

            case ESocialTarget.GameCenter:
                if (Instance.gcManager != null)
                {
                    Instance.gcManager.Reset();
                }

                break;

            case ESocialTarget.Odnoklassniki:
                if (Instance.okManager != null)
                {
                    Instance.okManager.Reset();
                }

                break;
        }
    }

    #endregion

    #region Action method
    /// <summary>
    /// login to social
    /// </summary>
    /// <param name="target">Social target which user is logging into</param>
    public static void Login(ESocialTarget target)
    {
        // Clears every network's data before any login, so logging into one network also drops the
        // cached profile of another.
        Reset(); //reset all data
        SocialManagerCoreBase socialManagerCoreBase = null;
        if (target == ESocialTarget.Facebook)
        {
            socialManagerCoreBase = Instance.fbManager;
        }

        if (target == ESocialTarget.Vkontakte)
        {
            socialManagerCoreBase = Instance.vkManager;
        }

        if (target == ESocialTarget.GameCenter)
        {
            socialManagerCoreBase = Instance.gcManager;
        }

        if (target == ESocialTarget.Odnoklassniki)
        {
            socialManagerCoreBase = Instance.okManager;
        }

        // With no manager for the target, listeners get an error message instead and the connected
        // pref is left unchanged. The pref is written only by the OnXXLogin handlers.
        if (socialManagerCoreBase != null)
        {
            socialManagerCoreBase.Login();
        }
        else
        {
            if (Instance.onLoginDelegates != null)
            {
                Instance.onLoginDelegates(
                    target +
                    " platform not supported. Please use define symbols to setup supported platforms",
                    target);
            }
        }
    }

    /// <summary>
    /// logout from sn
    /// </summary>
    /// <param name="target">Social target which user is logging into</param>
    public static void Logout(ESocialTarget target, bool complete = true)
    {
        // The logout event and the pref reset below always run, even when the target has no
        // manager and nothing is actually logged out.
        SocialManagerCoreBase socialManagerCoreBase = null;
        if (target == ESocialTarget.Facebook && Instance.fbManager != null)
        {
            socialManagerCoreBase = Instance.fbManager;
        }

        if (target == ESocialTarget.Vkontakte && Instance.vkManager != null)
        {
            socialManagerCoreBase = Instance.vkManager;
        }

        if (target == ESocialTarget.GameCenter && Instance.gcManager != null)
        {
            socialManagerCoreBase = Instance.gcManager;
        }

        if (target == ESocialTarget.Odnoklassniki && Instance.okManager != null)
        {
            socialManagerCoreBase = Instance.okManager;
        }

        if (socialManagerCoreBase != null)
        {
            socialManagerCoreBase.Logout(complete);
        }

        if (Instance.onLogoutDelegates != null)
        {
            Instance.onLogoutDelegates(target);
        }

        // Clear prefs
        PlayerPrefsManager.SetInt(PrefsPrefix + target, 0);
    }

    /// <summary>
    /// logout from all game social.
    /// </summary>
    /// <param name="complete">A boolean veriable to decided whether to force user logout or not</param>
    public static void Logout(bool complete)
    {
        // Iterates every enum value, including SocialAll and NA, so the logout event fires once
        // per value and a pref key is zeroed for each.
        var allKeys = Enum.GetValues(typeof(ESocialTarget));
        foreach (ESocialTarget key in allKeys)
        {
            Logout(key, complete);
        }

        // Destroys the singleton after logging out. The next Instance access builds a fresh one
        // with new managers wired. If no instance existed, the loop above creates one only for it
        // to be destroyed here.
        if (mInstance != null)
        {
            mInstance.RemoveAllEventListners();
            Destroy(mInstance.gameObject);
            mInstance = null;
        }
    }

    /// <summary>
    /// Check whether a user is logged into a social target
    /// </summary>
    /// <param name="target">Social target which user is logging into</param>
    /// <returns>A boolean value either true or false</returns>
    public static bool IsLoggedIn(ESocialTarget target)
    {
        // Any target not listed below, such as SocialAll or NA, reports true.
        if (target == ESocialTarget.Facebook)
        {
            return Instance.fbManager != null && Instance.fbManager.IsLoggedIn;
        }

        if (target == ESocialTarget.GameCenter)
        {
            return Instance.gcManager != null && Instance.gcManager.IsLoggedIn;
        }

        if (target == ESocialTarget.Vkontakte)
        {
            return Instance.vkManager != null && Instance.vkManager.IsLoggedIn;
        }
        if (target == ESocialTarget.Odnoklassniki)
        {
            return Instance.okManager != null && Instance.okManager.IsLoggedIn;
        }

        return true;
    }

    /// <summary>
    /// Check whether pc has already connected to sn
    /// </summary>
    /// <param name="target">Social target which user is logging into</param>
    /// <returns>A boolean value either true or false</returns>
    public static bool IsConnectedTo(ESocialTarget target)
    {
        return PlayerPrefsManager.GetInt(PrefsPrefix + target, 0) == 1;
    }

    #region delegate method when a social has complete authenticating
    

    #region Facebook

    /// <summary>
    /// Listeners are notified before the pref is written, so a handler calling IsConnectedTo still
    /// sees the previous value.
    /// </summary>
    private void OnFBLogin(string errorMessage)
    {
        if (onLoginDelegates != null)
        {
            onLoginDelegates(errorMessage, ESocialTarget.Facebook);
        }

        // Set true if login without errors
        PlayerPrefsManager.SetInt(PrefsPrefix + ESocialTarget.Facebook, string.IsNullOrEmpty(errorMessage) ? 1 : 0);
    }

    #endregion

    #region VK

    private void OnVKLogin(string errorMessage)
    {
        if (onLoginDelegates != null)
        {
            onLoginDelegates(errorMessage, ESocialTarget.Vkontakte);
        }

        // Set true if login without errors
        PlayerPrefsManager.SetInt(PrefsPrefix + ESocialTarget.Vkontakte, string.IsNullOrEmpty(errorMessage) ? 1 : 0);
    }

    #endregion

    #region OK

    private void OnOKLogin(string errorMessage)
    {
        if (onLoginDelegates != null)
        {
            onLoginDelegates(errorMessage, ESocialTarget.Odnoklassniki);
        }

        // Set true if login without errors
        PlayerPrefsManager.SetInt(PrefsPrefix + ESocialTarget.Odnoklassniki, string.IsNullOrEmpty(errorMessage) ? 1 : 0);
    }

    #endregion
    #endregion

    #region delegate method when a social has complete initialize

    /// <summary>
    /// Adds the target to a manager's init result. An empty message means success.
    /// </summary>
    private void OnFBInitCompleted(string errorMessage)
    {
        if (onInitCompletedDelegates != null)
        {
            onInitCompletedDelegates(errorMessage, ESocialTarget.Facebook);
        }
    }

    private void OnVKInitCompleted(string errorMessage)
    {
        if (onInitCompletedDelegates != null)
        {
            onInitCompletedDelegates(errorMessage, ESocialTarget.Vkontakte);
        }
    }

    private void OnOKInitCompleted(string errorMessage)
    {
        if (onInitCompletedDelegates != null)
        {
            onInitCompletedDelegates(errorMessage, ESocialTarget.Odnoklassniki);
        }
    }

    #endregion
    #endregion

    #region Social function

    /// <summary>
    /// Does nothing unless the target's manager exists and is logged in. Other targets are ignored.
    /// </summary>
    public void SendInviteRequest(ESocialTarget target)
    {
        switch (target)
        {
            case ESocialTarget.Facebook:
                if (fbManager != null && fbManager.IsLoggedIn)
                {
                    fbManager.ShowInviteBox();
                }

                break;

            case ESocialTarget.Vkontakte:
                if (vkManager != null && vkManager.IsLoggedIn)
                {
                    vkManager.ShowInviteBox();
                }

                break;

            case ESocialTarget.Odnoklassniki:
                if (okManager != null && okManager.IsLoggedIn)
                {
                    okManager.ShowInviteBox();
                }

                break;
        }
    }

    public void SendHelpRequest(ESocialTarget target)
    {
        switch (target)
        {
            case ESocialTarget.Facebook:
                if (fbManager != null && fbManager.IsLoggedIn)
                {
                    fbManager.SendHelpRequest();
                }

                break;

            case ESocialTarget.Vkontakte:
                if (vkManager != null && vkManager.IsLoggedIn)
                {
                    vkManager.SendHelpRequest();
                    vkManager.ShowInviteBox();
                }

                break;

            case ESocialTarget.Odnoklassniki:
                if (okManager != null && okManager.IsLoggedIn)
                {
                    okManager.SendHelpRequest();
                }

                break;
        }
    }

    /// <summary>
    /// Returns false when the target has no logged-in manager, or for any target not listed.
    /// </summary>
    public bool SendGift(ESocialTarget target, string objectID)
    {
        switch (target)
        {
            case ESocialTarget.Facebook:
                if (fbManager != null && fbManager.IsLoggedIn)
                {
                    fbManager.SendGift(objectID);
                    return true;
                }

                break;

            case ESocialTarget.Vkontakte:
                if (vkManager != null && vkManager.IsLoggedIn)
                {
                    vkManager.SendGift(objectID);
                    return true;
                }
                break;
            case ESocialTarget.Odnoklassniki:
                if (okManager != null && okManager.IsLoggedIn)
                {
                    okManager.SendGift(objectID);
                    return true;
                }
                break;
        }
        return false;
    }

    #endregion
}

#region Social Manager Core Implementation

namespace SocialManagerCore
{
    /// <summary>
    /// A base class that use for other social target to implment
    /// </summary>
    public class SocialManagerCoreBase : MonoBehaviour
    {
        //Whether you are logged into a social or not
        public virtual bool IsLoggedIn { get { return false; } }

        //An access token of the social session
        public virtual string AccessToken { get; protected set; }

        //A user linked with social id
        public virtual string UserId { get; protected set; }

        //A user first name of social information
        public string UserFirstName { get; protected set; }
        //A user gender of social information
        public string UserGender { get; protected set; }
        //A user birthday of social information
        public string UserBirthday { get; protected set; }

        /// <summary>
        /// delegate function when a user has loged into the game.
        ///<param name="errorMessage">errorMessage is a string variable will be set a value when an error occur, if not it will be an empty string</param>
        /// </summary>
        public delegate void OnLogin(string errorMessage);
        /// <summary>
        /// Raised by a subclass with an empty or null message on success. SocialManager treats null
        /// or empty as success when setting the connected pref.
        /// </summary>
        public OnLogin onLoginDelegates;

        /// <summary>
        /// delegate function when a social target has finished initializing
        ///<param name="errorMessage">errorMessage is a string variable will be set a value when an error occur, if not it will be an empty string</param>
        /// </summary>
        public delegate void OnInitCompletedDelegate(string errorMessage);
        public OnInitCompletedDelegate onInitCompletedDelegates;

        //set up all event listeners
        public virtual void SetupAllEventListners()
        {

        }

        //remove all event listeners
        public virtual void RemoveAllEventListners()
        {

        }

        //Init a sn
        public virtual void Init()
        {
        }

        ///reset data
        public virtual void Reset()
        {
        }

        public virtual void Login()
        {
        }

        /// <summary>
        /// logout from sn
        /// </summary>
        /// <param name="complete">A boolean veriable to decided whether to force user logout or not</param>
        public virtual void Logout(bool complete)
        {
        }

        /// <summary>
        /// Sending help request to other social users
        /// </summary>
        public virtual void SendHelpRequest()
        {
        }

        /// <summary>
        /// Showing the invite friends box
        /// </summary>
        public virtual void ShowInviteBox()
        {
        }

        /// <summary>
        /// Sending a gift to other social users
        /// </summary>
        public virtual void SendGift(string objectID)
        {
        }
    }
}
#endregion
