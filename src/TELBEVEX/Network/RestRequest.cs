/*
 * Runs a single REST call as a Unity coroutine and turns its outcome into typed response and error
 * objects. Execute starts MakeRequest, which checks the URL, sends the body, polls the
 * UnityWebRequest until it is done or times out, and maps transport failures to local error codes.
 * ResponseHandler then parses the JSON or builds an error, checks internet reachability for
 * network-like failures and hands the result to FinishRequest. FinishRequest raises the static
 * BaseRestRequest hooks shared by every request type and then calls Callback. Subclasses supply
 * URL parameters, the body and the parsing through the virtual methods.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SyvaNix.Common;
using UnityEngine;
using UnityEngine.Networking;

namespace TELBEVEX.Network
{
    /// <summary>
    /// The hooks are static, so a single subscriber such as RequestEventHandler sees requests of
    /// every type. Each hook is checked for null before it is raised.
    /// </summary>
    public abstract class BaseRestRequest
    {
        public delegate void OnRequestStartedDelegate(string requestName);

        public delegate void OnRequestFinishedDelegate(string requestName, float processingTime);

        public delegate void OnRequestFailedDelegate(string requestName, long errorCode, float processingTime);

        public static OnRequestStartedDelegate OnRequestStarted;
        public static OnRequestFinishedDelegate OnRequestSucceed;
        public static OnRequestFailedDelegate OnRequestFailed;
    }

    public abstract class RestRequest<TRespsonse, TError> : BaseRestRequest, IRequest 
        where TRespsonse : RestResponse 
        where TError : ErrorResponse, new()
    {
        /// <summary>
        /// Local codes for failures detected on the client, set in MakeRequest or ResponseHandler.
        /// Other codes come from the HTTP status or from the server's error object.
        /// </summary>
        private const long UnknownErrorCode = 9999;
        private const long UrlIsNotValidCode = 9998;
        private const long RequestTimeoutCode = 9997;
        private const long CannotParseResponseDataCode = 9996;
        private const long NoInternetConnectionCode = 9995;
        private const long CannotResolveDestinationHostCode = 9994;
        private const long CannotConnectToDestinationHostCode = 9993;

        protected string URL = string.Empty;

        protected string HTTPMethod = "POST";

        protected bool handleResponseWithErrors = true;       

        public delegate string GetAccessTokenDelegate();

        protected GetAccessTokenDelegate GetAccessToken;

        protected Action<TRespsonse, TError> Callback;

        /// <summary>
        /// Measured in seconds. MakeRequest compares it with the sum of Time.deltaTime, so it
        /// follows scaled game time. With timeout 10 and frames of 0.02 s, the request gives up
        /// after about 500 frames.
        /// </summary>
        protected float timeout = 5;

        public RestRequest(string url, string httpMethod, float timeOut, Action<TRespsonse, TError> callback, GetAccessTokenDelegate getAccessToken)
        {
            URL = url;
            HTTPMethod = httpMethod;
            timeout = timeOut;
            Callback = callback;
            GetAccessToken = getAccessToken;
        }

        #region Request
        protected string requestTypeName
        {
            get
            {                              
                // Gives the analytics name, for example "TELBEVEX.Network.GetAccountRequest"
                // becomes "GetAccount".
                return GetType().ToString().Replace("Request", string.Empty).Replace("TELBEVEX.Network.", string.Empty);
            }
        }

        protected Coroutine coroutine;
        /// <summary>
        /// Each call starts a new run of MakeRequest and keeps only the latest coroutine, which is
        /// the one Stop halts. Stop does not call Callback.
        /// </summary>
        public void Execute()
        {
            coroutine = CoroutineExecuter.Execute(MakeRequest());
        }

        protected float requestStartTime;
        public void Stop()
        {
            if (coroutine != null)
            {                
                CoroutineExecuter.Stop(coroutine);
            }            
        }
        
        protected IEnumerator MakeRequest()
        {
            // Unscaled time keeps the analytics duration independent of the time scale.
            requestStartTime = Time.unscaledTime;
            if(BaseRestRequest.OnRequestStarted != null)
            {
                BaseRestRequest.OnRequestStarted(requestTypeName);
            }
                        
            string data = string.Empty;
            string errorMessage = string.Empty;
            long errorCode = -1;           

            string urlParams = GetURLParams();
            // Only the base URL is validated. Parameters are added after "?" only when
            // GetURLParams returns text.
            string url = URL + (!string.IsNullOrEmpty(urlParams) ? "?" + urlParams : string.Empty);
                        
            // A relative or non-http(s) URL fails with UrlIsNotValidCode before any network call,
            // and that code skips the internet check in ResponseHandler.
            if (!IsUrlValid(URL))
            {
                errorCode = UrlIsNotValidCode;

                ResponseHandler(data, errorCode);

                yield break;
            }

            #region Call to server
            // The using block disposes the web request after ResponseHandler returns, including
            // after a timeout.
            using (UnityWebRequest www = new UnityWebRequest(url, HTTPMethod))
            {
                byte[] body = GetRequestBody();

				// Without a body, no upload handler is set and only the URL is sent.
				if (body != null && body.Length > 0)
				{
				    UploadHandler uploader = new UploadHandlerRaw(body);
                    uploader.contentType = "application/json";
				    www.uploadHandler = uploader;
				}

                www.downloadHandler = new DownloadHandlerBuffer();
                www.Send();

                float timeOut = 0f;

                // Polls once per frame. The timeout break leaves errorCode set, so the body is not
                // read.
                while (!www.isDone)
                {
                    yield return null;

                    timeOut += Time.deltaTime;
                    if(timeOut > timeout)
                    {
                        errorCode = RequestTimeoutCode;

                        break;
                    }
                }
                
                if (errorCode == -1 && (www.downloadHandler != null))
                {
                    data = www.downloadHandler.text;
                }

                // The status code is used only when no body came back, so an error status with a
                // JSON body is parsed like a normal reply. A responseCode of 0 means no HTTP
                // response arrived, so the message text picks the local code.
                if (string.IsNullOrEmpty(data) && errorCode == -1 && www.isError)
                {
                    errorCode = www.responseCode;
                    errorMessage = www.error;

                    if(errorCode == 0)
                    {
                        if(errorMessage.Contains("Cannot resolve destination host"))
                        {
                            errorCode = CannotResolveDestinationHostCode;
                        }
                        else if (errorMessage.Contains("Cannot connect to destination host"))
                        {
                            errorCode = CannotConnectToDestinationHostCode;
                        }
                        else
                        {
                            errorCode = UnknownErrorCode;
                        }
                    }
                }

                ResponseHandler(data, errorCode, errorMessage);                
            }
            #endregion
        }

        #endregion       
        
        #region Response

        protected void ResponseHandler(string data, long errorCode = -1, string errorMessage =  "")
        {
            TRespsonse dataResponse = null;
            TError errorResponse = null;

            if (errorCode != -1)
            {
                errorResponse = new TError()
                {
                    code = errorCode,
                    error = "UnityWebRequest Error",
                    message = errorMessage
                };
            }
            else      //Parse JSON
            {
                ParseJson(data, out dataResponse, out errorResponse);
				 
                 // A reply with neither a "response" nor an "error" key, or text that is not JSON,
                 // becomes CannotParseResponseDataCode with the raw text as its message.
                 if(dataResponse == null && errorResponse == null)
                {
                    errorResponse = new TError()
                    {
                        code = CannotParseResponseDataCode,
                        error = "Cannot Parse data",
                        message = data
                    };
                } 
            }            

            if(errorResponse != null)
            {
                // Only network-like failures trigger the connectivity check. For example, a
                // timeout (9997) goes through it, while an HTTP 404 or a server error object goes
                // straight to FinishRequest. The second callback replaces the error with
                // NoInternetConnectionCode.
                if (errorResponse.code == RequestTimeoutCode || errorResponse.code == CannotResolveDestinationHostCode
                    || errorResponse.code == CannotConnectToDestinationHostCode ||
                   errorResponse.code == UnknownErrorCode || errorResponse.code == CannotParseResponseDataCode)
                {
                    SmartFoxConnection.CheckForInternetConnection(() =>
                    {
                        this.FinishRequest(dataResponse, errorResponse);

                    }, () =>
                    {
                        errorResponse = new TError()
                        {
                            code = NoInternetConnectionCode,
                            error = "No internet connection",
                            message = "No internet connection",
                        };

                        this.FinishRequest(dataResponse, errorResponse);
                    });
                }
                else
                {                    
                    FinishRequest(dataResponse, errorResponse);
                }                
            }         
            else
            {                
                FinishRequest(dataResponse, errorResponse);
            }            
        }

        /// <summary>
        /// Logs the error and reports the elapsed unscaled seconds since MakeRequest began to the
        /// hooks, and only then calls the callback.
        /// </summary>
        protected void FinishRequest(TRespsonse data, TError error)
        {
            if (error != null)
            {
                LogWraper.LogError("RestRequest: ResponseHandler: Error: " + error.code + " " + error.error + " " + error.message);
                if (OnRequestFailed != null)
                {
                    OnRequestFailed(requestTypeName, error.code, Time.unscaledTime - requestStartTime);
                }
            }
            else
            {
                if(OnRequestSucceed != null)
                {
                    OnRequestSucceed(requestTypeName, Time.unscaledTime - requestStartTime);
                }
            }

            // When handleResponseWithErrors is false, errors are reported to analytics only: the
            // callback gets no error, so the queue still advances.
            if (!handleResponseWithErrors && error != null)
            {
                error = null;
            }

            if (Callback != null)
            {
                Callback(data, error);
            }
        }

        /// <summary>
        /// Reads the "response" and "error" keys of the top-level JSON. For example,
        /// {"error":{"code":13}} gives a null response and an error with code 13. Both may be
        /// non-null, and then ResponseHandler takes the error path.
        /// </summary>
        protected virtual void ParseJson(string data, out TRespsonse dataResponse, out TError errorResponse)
        {
            dataResponse = ParseJsonKey<TRespsonse>("response", data);
            errorResponse = ParseJsonKey<TError>("error", data);
        }

        /// <summary>
        /// Re-serialises the value under key and maps it with JsonUtility, which fills fields by
        /// name. A missing key or a NULL-typed parse returns null.
        /// </summary>
        protected T ParseJsonKey<T>(string key, string data) where T : RestResponse
        {
            T res = null;

            JSONObject jsonObject = new JSONObject(data);

            if (jsonObject.type != JSONObject.Type.NULL)
            {
                JSONObject valueObject = jsonObject[key];
                if (valueObject != null)
                {
                    res = JsonUtility.FromJson<T>(valueObject.ToString());                    
                }
            }

            return res;
        }
        #endregion

        /// <summary>
        /// By default there is no query string; subclasses override this to add one.
        /// </summary>
        protected virtual string GetURLParams()
        {
            return string.Empty;
        }

        /// <summary>
        /// By default this returns null, so no body is sent.
        /// </summary>
        protected virtual byte[] GetRequestBody()
        {
            return null;
        }

        /// <summary>
        /// Accepts only absolute http or https URLs.
        /// </summary>
        protected bool IsUrlValid(string url)
        {
            Uri uriResult;            
            bool isValid = Uri.TryCreate(url, UriKind.Absolute, out uriResult)
                                && (uriResult.Scheme == Uri.UriSchemeHttp || uriResult.Scheme == Uri.UriSchemeHttps);

            return isValid;
        }
    }
}
