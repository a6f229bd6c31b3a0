/*
 * Keeps the client's auth session and runs REST API calls one at a time through a shared queue.
 * Each public call builds a request with a URL from MakeUrl and a callback chain, wraps it with
 * the calling object in a RequestWithTarget and passes it to HandleRequests, which starts it at
 * once only when the queue is empty. RequestCallback sits last in the chains of queued requests
 * other than the router's; it removes the finished head and starts the next entry, and start and
 * finish events are raised around each burst. An access-token error from the server triggers a
 * refresh outside the queue, after which the head runs again. Init must be called first, because
 * MakeUrl and RestConfig read the stored config.
 */
using System;
using System.Collections.Generic;
using SyvaNix.Common;
using UnityEngine;
using UnityEngine.Networking;

namespace TELBEVEX.Network
{
    /// <summary>
    /// Holds the tokens of the current login. IsInited becomes true only after an auth response
    /// with a non-empty access token, and ExpiresIn and SetTime stay -1 until the first update.
    /// </summary>
    public class Session
    {
        private bool isInited = false;

        public bool IsInited { get { return isInited; } }

        public string AccessToken = string.Empty;

        public string RefreshToken = string.Empty;

        public int ExpiresIn = -1;

        public float SetTime = -1;

        /// <summary>
        /// Overwrites every field from the response, so a response with an empty access token
        /// resets IsInited to false. SetTime uses Time.timeSinceLevelLoad, which restarts when a
        /// scene is loaded.
        /// </summary>
        public void UpdateSession(AuthResponse authResponse)
        {
            isInited = !string.IsNullOrEmpty(authResponse.access_token);

            AccessToken = authResponse.access_token;
            RefreshToken = authResponse.refresh_token;
            ExpiresIn = authResponse.expires_in;

            SetTime = Time.timeSinceLevelLoad;
        }
    }

    /// <summary>
    /// Set through RestAPICore.Init. MakeUrl joins protocol, hostUrl and port into the base of each
    /// request URL, and apiKey and apiSecret are passed to the auth and refresh requests.
    /// </summary>
    public class RestAPIConfig
    {
        public string protocol;
        public string hostUrl;
        public int port;
        public string apiKey;
        public string apiSecret;
    }

    /// <summary>
    /// Pairs a request with the object that issued it, so StopRequests can find requests by owner.
    /// The target may be null, and a null request turns Execute and Stop into no-ops.
    /// </summary>
    public class RequestWithTarget
    {
        private object target;        
        IRequest request;       

        public RequestWithTarget(object target, IRequest request)
        {
            this.target = target;            
            this.request = request;
        }

        public object Target
        {
            get { return target; }
        }
        
        public void Execute()
        {
            if (request != null)
            {
                request.Execute();
            }
        }

        public void Stop()
        {
            if (request != null)
            {
                request.Stop();
            }
        }
    }

    public static class RestAPICore
    {
        #region External events       

        public delegate void OnRequestError(ERestErrorCodes errorCode);

        public delegate void OnStartRequestsExecuting();

        public delegate void OnFinishRequestsExecuting();

        /// <summary>
        /// Raised by HandleRequests when a request arrives at an empty queue, which marks the start
        /// of a burst.
        /// </summary>
        public static OnStartRequestsExecuting onStartRequestsExecuting = null;

        /// <summary>
        /// Raised by RequestCallback when the queue becomes empty after a request finishes.
        /// </summary>
        public static OnStartRequestsExecuting onFinishRequestsExecuting = null;

        /// <summary>
        /// Receives, cast to ERestErrorCodes, the server or local error code of each failure that
        /// reaches RequestCallback or OnRefreshToken.
        /// </summary>
        public static OnRequestError onRequestError = null;

        #endregion        

        #region Vars

        /// <summary>
        /// The error code that RequestCallback treats as a rejected access token. It triggers a
        /// refresh instead of advancing the queue.
        /// </summary>
        private const long InvalidAccessTokenCode = 13;

        static Session currentSession = new Session();

        public static Session CurrentSession { get { return currentSession; } }

        static RestAPIConfig restConfig = null;

        /// <summary>
        /// When Init has not run yet, this logs an error but still returns the null config.
        /// </summary>
        public static RestAPIConfig RestConfig
        {
            get
            {
                if (restConfig == null)
                {
                    LogWraper.LogError("first you must call Init() method");
                }

                return restConfig;
            }
        }

        /// <summary>
        /// Holds the path that MakeUrl appends for each method; Auth and RefreshToken share one
        /// path. Looking up a key missing from this table throws KeyNotFoundException.
        /// </summary>
        static Dictionary<ERestMethodType, string> RestMethodsUrls = new Dictionary<ERestMethodType, string>
        {
            {ERestMethodType.Undefined, string.Empty},
            {ERestMethodType.Auth, "/backend/auth/token"},
            {ERestMethodType.RefreshToken, "/backend/auth/token"},
            {ERestMethodType.GetAccount, "/backend/api/account/me"},
            {ERestMethodType.ChangeNickname, "/backend/api/account/setNickname"},
            {ERestMethodType.ConnectFBAcount, "/backend/api/account/bindFacebook"},
            {ERestMethodType.GetSettings, "/backend/api/global/settings"},
            {ERestMethodType.SubmitConnectionTest, "/backend/api/dev/lagMonitor/add"},
            {ERestMethodType.CommitAndroidInAppPurchase, "/backend/api/purchases/android/exists"},
            {ERestMethodType.CommitIOSInAppPurchase, "/backend/api/purchases/ios/exists"},
            {ERestMethodType.Router, "/"},
        };

        /// <summary>
        /// Maps the method enum to the verb string given to UnityWebRequest. Every call in this
        /// class uses POST.
        /// </summary>
        static Dictionary<EHttpMethod, string> HTTPMethodNames = new Dictionary<EHttpMethod, string>
        {
            {EHttpMethod.Undefined, string.Empty},
            {EHttpMethod.POST, "POST"},
            {EHttpMethod.GET, "GET"}
        };

        /// <summary>
        /// The head is the request currently running, and the others wait in call order. Entries
        /// leave only through RequestCallback, StopRequests or Init.
        /// </summary>
        static LinkedList<RequestWithTarget> RequestQueue = new LinkedList<RequestWithTarget>();

        #endregion

        /// <summary>
        /// Replaces the config and empties the queue without calling Stop on the requests it drops.
        /// </summary>
        public static void Init(RestAPIConfig config)
        {
            restConfig = config;

            RequestQueue.Clear();
        }

        /// <summary>
        /// With port 8080, the result is protocol, "://", hostUrl, ":8080" and then the path from
        /// RestMethodsUrls. With port 0, the ":8080" part is left out.
        /// </summary>
        private static string MakeUrl(ERestMethodType method)
        {
            string port = restConfig.port != 0 ? ":" + restConfig.port : string.Empty;
            return string.Format("{0}://{1}{2}{3}", restConfig.protocol, restConfig.hostUrl, port, RestMethodsUrls[method]);
        }

        /// <summary>
        /// The request is appended even when it runs at once, so the running request stays the head
        /// until RequestCallback removes it. Calling three methods in a row starts the first and
        /// leaves the other two waiting.
        /// </summary>
        private static void HandleRequests(RequestWithTarget request)
        {
            if (RequestQueue.Count == 0)
            {
                if (onStartRequestsExecuting != null)
                {
                    onStartRequestsExecuting();
                }

                request.Execute();
            }

            RequestQueue.AddLast(request);           
        }

        /// <summary>
        /// Runs after the caller's callback in each queued chain. On an error it reports the code
        /// through onRequestError. Then, unless the code calls for a token refresh, it drops the
        /// head and either starts the next request or raises the finish event. The Count check
        /// covers a queue already emptied by Init or StopRequests.
        /// </summary>
        private static void RequestCallback(RestResponse response, ErrorResponse error)
        {
            if (error != null)
            {
                if (onRequestError != null)
                {
                    onRequestError((ERestErrorCodes)error.code);
                }

                // The failed request is kept at the head of the queue and executed again once
                // OnRefreshToken succeeds; a failed refresh drops it and the queue moves on.
                if (error.code == InvalidAccessTokenCode)
                {
                    RefreshToken(null, OnRefreshToken, false).Execute();

                    return;
                }
            }

            if(RequestQueue.Count > 0)
            {
                RequestQueue.RemoveFirst();
            }            

            if (RequestQueue.Count == 0)
            {
                if (onFinishRequestsExecuting != null)
                {
                    onFinishRequestsExecuting();
                }
            }
            else
            {
                RequestQueue.First.Value.Execute();
            }
        }

        /// <summary>
        /// Callback of the unqueued refresh started by RequestCallback. On success it stores the
        /// new tokens and reruns the head, normally the request that got the token error. A refresh
        /// error is reported only after the queue has moved on.
        /// </summary>
        static void OnRefreshToken(AuthResponse response, ErrorResponse error)
        {
            if(error == null && response != null)
            {
                CurrentSession.UpdateSession(response);

                if(RequestQueue.Count != 0)
                {
                    RequestQueue.First.Value.Execute();
                }
            }
            else
            {
                // The rejected request is dropped so that the rest of the queue can run.
                RequestCallback(null, null);
            }

            if (error != null && onRequestError != null)
            {
                onRequestError((ERestErrorCodes)error.code);
            }
        }

        /// <summary>
        /// We will remove all request with target
        /// </summary>
        /// <param name="target">Target object, that called request</param>
        public static void StopRequests(object target)
        {
            if (target == null)
            {
                LogWraper.LogWarning("RestAPICore: StopRequests: target is null. Requests without target will be deleted");
            }

            // The head is remembered so that, after removals, a new head is started only if the
            // running one was removed. A surviving head is already running and is not started
            // twice.
            RequestWithTarget curRequest = RequestQueue.First != null ? RequestQueue.First.Value : null;                       

            var removeItems = new List<RequestWithTarget>();
            foreach (var request in RequestQueue)
            {                
                // A request matches when its target Equals the given one, or when both are null. A
                // null argument therefore removes only the requests issued without an owner.
                if ((request.Target != null && request.Target.Equals(target)) ||
                    (target == null && request.Target == null))
                {
                    removeItems.Add(request);
                }
            }

            // Removal happens in a second pass because a LinkedList cannot be changed while it is
            // enumerated. For a RestRequest, Stop only halts the coroutine, so RequestCallback
            // does not run for the removed items.
            foreach (var item in removeItems)
            {
                item.Stop();

                RequestQueue.Remove(item);
            }

            if(RequestQueue.Count > 0 &&  RequestQueue.First.Value != curRequest)
            {
                RequestQueue.First.Value.Execute();
            }
        }

        /// <summary>
        /// Passed to requests as a delegate, so each invocation returns the token the session holds
        /// at that moment, including one replaced by a refresh.
        /// </summary>
        private static string GetAccessToken()
        {
            return CurrentSession.AccessToken;
        }

        /// <summary>
        /// True once an auth or refresh response with a non-empty access token has been stored.
        /// </summary>
        public static bool IsAuthorized
        {
            get { return CurrentSession.IsInited; }
        }

        /// <summary>
        /// Get new session
        /// </summary>
        public static void SignIn(string udid, string fbid, string language_country_code, string location_country_code, string language, object target, Action<AuthResponse, ErrorResponse> callback = null)
        {
            // The chain order matters. OnGetToken stores the new session first, then the caller's
            // callback sees it, and RequestCallback advances the queue last. Adding a null
            // callback leaves the chain unchanged, and the timeout passed here, as everywhere in
            // this class, is 10 seconds.
            Action<AuthResponse, ErrorResponse> cb = OnGetToken;
            cb += callback;
            cb += RequestCallback;            

            AuthRequest authRequest = new AuthRequest(MakeUrl(ERestMethodType.Auth),
                                                        HTTPMethodNames[EHttpMethod.POST],
                                                               10.0f,
                                                               cb,
                                                               GetAccessToken,
                                                               RestConfig.apiKey,
                                                               RestConfig.apiSecret,
                                                               udid,
                                                               fbid,
                                                               location_country_code,
                                                               language_country_code,
                                                               language);            

            HandleRequests(new RequestWithTarget(target, authRequest));
        }

        /// <summary>
        /// Refresh session token
        /// </summary>
        public static IRequest RefreshToken(object target, Action<AuthResponse, ErrorResponse> callback = null, bool handleRequest = true)
        {
            // With handleRequest false, the request is neither queued nor given RequestCallback,
            // and the caller must call Execute on the returned request, as RequestCallback does.
            // Either way, the request carries the refresh token the session holds when it is
            // built.
            Action<AuthResponse, ErrorResponse> cb = OnGetToken;
            cb += callback;

            if (handleRequest)
            {
                cb += RequestCallback;
            }            

            RefreshTokenRequest authRequest = new RefreshTokenRequest(MakeUrl(ERestMethodType.RefreshToken),
                                                        HTTPMethodNames[EHttpMethod.POST],
                                                               10.0f,
                                                               cb,
                                                               GetAccessToken,
                                                               RestConfig.apiKey,
                                                               RestConfig.apiSecret,
                                                               CurrentSession.RefreshToken);            

            if (handleRequest)
            {
                HandleRequests(new RequestWithTarget(target, authRequest));
            }
            
            return authRequest;
        }

        /// <summary>
        /// Stores tokens whenever a response object arrives, whatever the error argument holds. A
        /// null response leaves the session unchanged.
        /// </summary>
        static void OnGetToken(AuthResponse response, ErrorResponse error)
        {         
            if (response != null)
            {
                CurrentSession.UpdateSession(response);
            }
        }

        /// <summary>
        /// Call account info
        /// </summary>
        public static void GetAccount(object target, Action<AccountResponse, ErrorResponse> callback = null)
        {
            // RequestCallback is added after the caller's callback, so the caller sees the result
            // before the next queued request starts. The access token is copied when the request
            // is built, while GetAccessToken returns the current one.
            callback += RequestCallback;

            GetAccountRequest handler = new GetAccountRequest(MakeUrl(ERestMethodType.GetAccount),
                                                                HTTPMethodNames[EHttpMethod.POST],
                                                                10.0f,
                                                                callback,
                                                                GetAccessToken,
                                                                CurrentSession.AccessToken);

            HandleRequests(new RequestWithTarget(target, handler));            
        }

        /// <summary>
        /// Change nickname
        /// </summary>
        public static void ChangeNickname(string nick, object target, Action<AccountResponse, ErrorResponse> callback = null)
        {
            // Uses the same chain and queueing as GetAccount; nick is passed to the request
            // unchanged.
            callback += RequestCallback;

            ChangeNicknameRequest handler = new ChangeNicknameRequest(MakeUrl(ERestMethodType.ChangeNickname),
                                                                HTTPMethodNames[EHttpMethod.POST],
                                                                10.0f,
                                                                callback,
                                                                GetAccessToken,
                                                                CurrentSession.AccessToken,
                                                                nick);

            HandleRequests(new RequestWithTarget(target, handler));
        }
       
        public static void ConnectFBAccount(string fbid, bool force, object target, Action<AccountResponse, ErrorResponse> callback = null)
        {
            // fbid and force go to the request unchanged; chaining and queueing follow GetAccount.
            callback += RequestCallback;

            ConnectFBAccountRequest handler = new ConnectFBAccountRequest(MakeUrl(ERestMethodType.ConnectFBAcount),
                                                           HTTPMethodNames[EHttpMethod.POST],
                                                           10.0f,
                                                           callback,
                                                           GetAccessToken,
                                                           CurrentSession.AccessToken, 
                                                           fbid,
                                                           force);


            HandleRequests(new RequestWithTarget(target, handler));
        }

        public static void GetHostUrlFromRouter(object target,  Action<RouterResponse, ErrorResponse> callback = null)
        {
            // The router request has no RequestCallback attached: it stays queued until the
            // RestAPICore.Init of ConnectionConfigManager.Setup clears the queue, and its error is
            // left to the caller rather than raised through onRequestError.
            RouterRequest handler = new RouterRequest(MakeUrl(ERestMethodType.Router),
                                                           HTTPMethodNames[EHttpMethod.POST],
                                                           10.0f,
                                                           callback);


            HandleRequests(new RequestWithTarget(target, handler));
        }

        /// <summary>
        /// Get Settings
        /// </summary>
        public static void GetSettings(RuntimePlatform platform, object target, Action<SettingsResponse, ErrorResponse> callback = null)
        {
            // Waits behind any running request; platform is the Unity runtime platform handed to
            // the request.
            callback += RequestCallback;

            GetSettingsRequest handler = new GetSettingsRequest(MakeUrl(ERestMethodType.GetSettings),
                                                                HTTPMethodNames[EHttpMethod.POST],
                                                                10.0f,
                                                                callback,
                                                                GetAccessToken,
                                                                CurrentSession.AccessToken,
                                                                platform);

            HandleRequests(new RequestWithTarget(target, handler));            
        }

        /// <summary>
        /// Submit connection test
        /// </summary>
        public static void SubmitConnectionTest(int testHash, double m, double d, double cv, double min, double max, object target, Action<ConnectionTestResponse, ErrorResponse> callback = null)
        {
            // The measured values are passed on unchanged, and the caller's callback runs before
            // the queue advances.
            callback += RequestCallback;

            SubmitConnectionTestRequest handler = new SubmitConnectionTestRequest(MakeUrl(ERestMethodType.SubmitConnectionTest),
                                                                HTTPMethodNames[EHttpMethod.POST],
                                                                10.0f,
                                                                callback,
                                                                GetAccessToken,
                                                                CurrentSession.AccessToken,
                                                                testHash, m, d, cv, min, max);

            HandleRequests(new RequestWithTarget(target, handler));            
        }

        public static void CommitAndroidInAppPurchase(string productId, string purchaseToken, object target, Action<CommitAndroidInAppPurchaseResponse, ErrorResponse> callback = null)
        {
            // Purchase commits use the same queue, so a commit waits for any running request and,
            // after an access-token error, is run again once the refresh succeeds.
            callback += RequestCallback;

            CommitAndroidInAppPurchaseRequest handler = new CommitAndroidInAppPurchaseRequest(
                                                                MakeUrl(ERestMethodType.CommitAndroidInAppPurchase),
                                                                HTTPMethodNames[EHttpMethod.POST],
                                                                10.0f,
                                                                callback,
                                                                GetAccessToken,
                                                                CurrentSession.AccessToken,
                                                                productId, purchaseToken);

            HandleRequests(new RequestWithTarget(target, handler));
        }

        public static void CommitIOSInAppPurchase( string transactionReceipt, object target, Action<CommitIOSInAppPurchaseResponse, ErrorResponse> callback = null)
        {
            // The receipt goes to the request as given; queueing and retry follow the Android
            // commit.
            callback += RequestCallback;

            CommitIOSInAppPurchaseRequest handler = new CommitIOSInAppPurchaseRequest(
                                                                MakeUrl(ERestMethodType.CommitIOSInAppPurchase),
                                                                HTTPMethodNames[EHttpMethod.POST],
                                                                10.0f,
                                                                callback,
                                                                GetAccessToken,
                                                                CurrentSession.AccessToken,
                                                                transactionReceipt);

            HandleRequests(new RequestWithTarget(target, handler));
        }
    }
}
