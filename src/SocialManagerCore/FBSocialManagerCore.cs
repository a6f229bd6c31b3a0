/*
 * Implements the social-manager contract on the Facebook SDK: login with read permissions,
 * fetching the player's first name and gender, and app requests for help, invites and gifts. Init
 * waits on FBWrapper's shared initDelegates list before marking itself ready and raising
 * onInitCompletedDelegates. Login asks the SDK to log in only when no session exists or a required
 * permission is missing, then always requests /me. The login delegates receive an empty string on
 * success or an error text. isLoggedIn is set only by that Graph reply, so an SDK session alone
 * does not count as logged in.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;
using SyvaNix.Common;

namespace SocialManagerCore
{
	public class FBSocialManagerCore : SocialManagerCoreBase
	{
		private static FBSocialManagerCore mInstance = null;

		private const string INVITE_OBJECT_ID = null;
		public delegate void OnGetInfoAboutMeDelegate(Dictionary<string,string> result);
		public OnGetInfoAboutMeDelegate onGetInfoAboutMeDelegates;

		private bool isInit = false;
		private bool isLoggedIn = false;

		private List<string> REQUIRED_READ_PERMISSIONS = new List<string>();

		public FBSocialManagerCore()
		{
		}

		/// <summary>
		/// Returns true for a null or empty list; otherwise every listed permission must be in the
		/// current token's permissions.
		/// </summary>
		bool UserHadGrantedPermissions(List<string> requiredPermissions)
		{
			if(requiredPermissions != null && requiredPermissions.Count > 0)
			{
				foreach(string permission in requiredPermissions)
				{
					if(!Facebook.Unity.AccessToken.CurrentAccessToken.Permissions.Contains(permission))
					{
						return false;
					}
				}
			}
			return true;
		}
		public override string AccessToken
		{
			get
			{
				Facebook.Unity.AccessToken token = Facebook.Unity.AccessToken.CurrentAccessToken;
				return (token != null) ? token.TokenString : string.Empty;
			}
		}
		public override string UserId
		{
			get
			{
				Facebook.Unity.AccessToken token = Facebook.Unity.AccessToken.CurrentAccessToken;
				return (token != null) ? token.UserId : string.Empty;
			}
		}
		public static FBSocialManagerCore Instance
		{
			get
			{
				if(mInstance == null)
				{
					GameObject g = new GameObject("_FBSocialManager");
					mInstance = g.AddComponent(typeof(FBSocialManagerCore)) as FBSocialManagerCore;
					GameObject.DontDestroyOnLoad(mInstance);
					mInstance.Reset();
				}
				return mInstance;
			}
		}
		public bool IsInit
		{
			get
			{
				return FBWrapper.Instance.IsInitialized && isInit;
			}
		}
		public override void Init()
		{
			if(!FBWrapper.Instance.IsInitialized)
			{
				FBWrapper.Instance.initDelegates += () =>{
					this.OnInitEvent();
				};
				FBWrapper.Instance.Init();
			}
			else
			{
				this.OnInitEvent();
			}
		}
		void OnInitEvent()
		{
			isInit = true;
			if(onInitCompletedDelegates != null)
			{
				onInitCompletedDelegates(string.Empty);
			}
		}

		public override void Logout(bool complete)
		{
			if(IsInit)
			{
				isLoggedIn = false;
				Reset();
				if(complete)
				{
					FB.LogOut();
				}
			}
		}
		public override bool IsLoggedIn
		{
			get
			{
				// Needs both the SDK session and a successful /me fetch, and is false before
				// initialization.
				return IsInit ? FB.IsLoggedIn && isLoggedIn : false;
			}
		}
		public override void Login()
		{
			Reset();
			if(!FB.IsLoggedIn || !UserHadGrantedPermissions(REQUIRED_READ_PERMISSIONS))
			{
				FB.LogInWithReadPermissions(REQUIRED_READ_PERMISSIONS, OnLoginWithReadPermissionsEvent);
			}
			else
			{
				// When a session with the needed permissions already exists, an empty result is
				// fed to the same handler, so both paths end in the /me request.
				OnLoginWithReadPermissionsEvent(new LoginResult(new ResultContainer(string.Empty)));
			}
		}

		void OnLoginWithReadPermissionsEvent(ILoginResult result)
		{
			if(!FB.IsLoggedIn)
			{
				// Failure is judged by the SDK's login state, not by result.Error; a missing error
				// text becomes Unknown_error.
				string error = result.Error != null ? result.Error : "Unknown_error";

				if(onLoginDelegates != null)
				{
					onLoginDelegates(error);
				}
			}
			else
			{
				FB.API("/me?fields=first_name,gender", HttpMethod.GET, OnFBGetCurrentUserCallback);
			}
		}

		public override void SendHelpRequest()
		{
			if(IsLoggedIn)
			{
				UILoadingIndicatorFactory.Show(true, true);
				FB.AppRequest("Help!", null, null, null, null, string.Empty, string.Empty, (result) =>
				{
					UILoadingIndicatorFactory.Hide();
				});
			}
		}

		public override void ShowInviteBox()
		{
			UILoadingIndicatorFactory.Show(true, true);
			FB.AppRequest("Invite!", OGActionType.SEND, INVITE_OBJECT_ID, null, null, null, string.Empty, string.Empty, (result) =>
			{
				UILoadingIndicatorFactory.Hide();
			});
		}

		public override void SendGift(string objectID)
		{
			UILoadingIndicatorFactory.Show(true, true);
			FB.AppRequest("Gifts!", OGActionType.SEND, objectID, null, null, null, string.Empty, string.Empty, (result) =>
			{
				UILoadingIndicatorFactory.Hide();
			});
		}

		void OnFBGetCurrentUserCallback(IGraphResult result)
		{
			string error = string.Empty;

			if(string.IsNullOrEmpty(result.Error))
			{
				if(result.ResultDictionary != null)
				{
					if(result.ResultDictionary.ContainsKey("first_name"))
					{
						// Trim strips surrounding double quotes from the value's text form.
						UserFirstName = result.ResultDictionary["first_name"].ToString().Trim('"');
					}
					else
					{
						error = "Can not find first_name field in response: " + result.RawResult;
					}

					// Gender is optional: when it is absent, no error is set.
					if(result.ResultDictionary.ContainsKey("gender"))
					{
						UserGender = result.ResultDictionary["gender"].ToString().Trim('"');
					}
				}
				else
				{
					error = "Response is empty: " + result.RawResult;
				}
			}
			else
			{
				error = result.Error;
			}

			// Only an empty error counts as logged in. For example, a response without first_name
			// leaves isLoggedIn false, while the delegates still receive the message.
			isLoggedIn = string.IsNullOrEmpty(error);

			if(!string.IsNullOrEmpty(error))
			{
				LogWraper.LogError("ERROR: FBSocialManagerCore: OnFBGetCurrentUserCallback: " + error);
			}

			if(onLoginDelegates != null)
			{
				onLoginDelegates(error);
			}
		}
	}
}
