/*
 * Developer test panel for the REST client. Start points the connection config at the develop
 * server, and OnGUI draws an immediate-mode panel whose buttons send sign-in, token refresh,
 * account, nickname and Facebook-link requests. Every request passes this component and Callback,
 * which logs auth and account responses. The nickname and fbid fields hold GUI-edited text read by
 * their buttons, and an account response overwrites the nickname.
 */
using SyvaNix.Common;
using TELBEVEX.Network;
using UnityEngine;

public class TestRest : MonoBehaviour
{
    /// <summary>
    /// Virtual GUI resolution that OnGUI scales to the real screen, so a 1267.2-pixel-wide screen
    /// gives a horizontal scale of 2.
    /// </summary>
    float guiResolutionH = 422.40002f;
    float guiResolutionW = 633.60004f;
    bool forceConnectFB = false;
    bool useDifferentUDID = false;
    string nickname = string.Empty;
    string fbid = string.Empty;

    void Start()
    {
        ConnectionConfigManager.Setup(EServerInstanceType.DEVELOP);
    }

    string GetUUID()
    {
        // With the toggle on, a trailing "1" makes an id that differs from the device's own.
        return useDifferentUDID ? OSInfo.GetUUID() + "1": OSInfo.GetUUID();
    }

	void OnGUI()
	{
        float ratioH = Screen.height / guiResolutionH;
        float ratioW = Screen.width / guiResolutionW;
        // Scaling around the top-left corner lets all layout below use virtual coordinates.
        GUIUtility.ScaleAroundPivot(new Vector2(ratioW, ratioH), new Vector2(0, 0));
        GUILayout.BeginArea(new Rect(0, 0, guiResolutionW, guiResolutionH));
        GUIContent content = new GUIContent();
        GUIStyle style = GUI.skin.box;
        GUILayout.BeginVertical(content, style, GUILayout.Width(guiResolutionW / 2), GUILayout.Height(guiResolutionH));
        {
            GUILayout.Label("Is Authorised " + RestAPICore.IsAuthorized);
            useDifferentUDID = GUILayout.Toggle(useDifferentUDID, "Use another UUID");
            if (GUILayout.Button("Sign In"))
            {
                RestAPICore.SignIn(GetUUID(), SocialManager.GetUserId(ESocialTarget.Facebook), OSInfo.CountryCode, LocationManager.CountryCode, Application.systemLanguage.ToString(), this, (x, y) => Callback(x, y));
                // Clears the field; a later AccountResponse in Callback refills it.
                nickname = string.Empty;
            }
            if (GUILayout.Button("Refresh Token"))
            {
                RestAPICore.RefreshToken(this, (x, y) => Callback(x, y), true);
            }
            if (GUILayout.Button("Get Account"))
            {
                RestAPICore.GetAccount(this, (x, y) => Callback(x, y));
            }            
            if (GUILayout.Button("SignIn GetAcc ChangeNick"))
            {
                // Uses the device UUID directly, ignoring the toggle; the three requests are
                // issued one after another in a single click, not chained through callbacks.
                RestAPICore.SignIn(OSInfo.GetUUID(), SocialManager.GetUserId(ESocialTarget.Facebook), OSInfo.CountryCode, LocationManager.CountryCode, Application.systemLanguage.ToString(), this, (x, y) => Callback(x, y));
                RestAPICore.GetAccount(this, (x, y) => Callback(x, y));
                RestAPICore.ChangeNickname("lol", this, (x, y) => Callback(x, y));
            }
            if (GUILayout.Button("20 GetAcc"))
            {
                // Sends 20 account requests in one click, each reported through Callback.
                for (int i = 0; i < 20; i++)
                {
                    RestAPICore.GetAccount(this, (x, y) => Callback(x, y));
                }
            }
            GUILayout.BeginHorizontal();
            nickname = GUILayout.TextField(nickname, GUILayout.Width(200));
            if (GUILayout.Button("Change Nick"))
            {
                RestAPICore.ChangeNickname(nickname, this, (x, y) => Callback(x, y));
            }
            GUILayout.EndHorizontal();

            forceConnectFB = GUILayout.Toggle(forceConnectFB, "Force Connect FB");
            GUILayout.BeginHorizontal();
            fbid = GUILayout.TextField(fbid, GUILayout.Width(200));
            if (GUILayout.Button("Connect fbid"))
            {
                RestAPICore.ConnectFBAccount(fbid, forceConnectFB, this, (x, y) => Callback(x, y));
            }
            GUILayout.EndHorizontal();
        }
        GUILayout.EndVertical();
		GUILayout.EndArea();
	}

	/// <summary>
	/// The error argument is not read, and a null response does nothing; the type checks are
	/// separate ifs, so a response matching both types is handled by both.
	/// </summary>
	void Callback(RestResponse responce, ErrorResponse error)
	{
        if (responce != null)
        {
            if (responce is AuthResponse) 
            {
                AuthResponse _responce = (AuthResponse)responce;
                LogWraper.Log(_responce.ToString());
            }
            if (responce is AccountResponse) 
            {
                AccountResponse _responce = (AccountResponse)responce;
                LogWraper.Log(_responce.ToString());
                nickname = _responce.nickname;
            }
        }
      
    }
}
