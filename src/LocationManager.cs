/*
 * Looks up the device's country code from a GPS fix reverse-geocoded through Google's geocoding
 * XML service, caches it in static state and notifies listeners through a static delegate.
 * RequestCountryCode either fires the callback at once for a cached result or starts the coroutine
 * via CoroutineExecuter on the lazily created instance. The coroutine marks the lookup done and
 * fires the callback whether or not a code was found. ResetLocation clears only the done flag, so
 * the next request reruns the lookup while the previous code stays readable.
 */
using SyvaNix.Common;
using UnityEngine;
using System.Xml;
using System.Collections;


public class LocationManager
{
	public delegate void OnCountryCodeGotDelegate();
	
	/// <summary>
	/// Called with no arguments after each finished request, failed ones included. Listeners read
	/// CountryCode for the result.
	/// </summary>
	public static OnCountryCodeGotDelegate OnOnGotCountryCode = null;
	
	private static string countryCode = string.Empty;
	public static string CountryCode { get { return countryCode; } }
	
	private static bool gotCountryCode = false;
	
	private static LocationManager instance = null;
	
	public static LocationManager Instance
	{
		get
        {
			return instance ?? ( instance = new LocationManager() );
        }
	}
	
	public static void RequestCountryCode()
	{		
		// This flag is set only when the coroutine ends, so a request made while a lookup is still
		// running starts another coroutine.
		if( gotCountryCode )
		{			
			if( OnOnGotCountryCode != null )
				OnOnGotCountryCode();
			
			return;
		}
			
		CoroutineExecuter.Execute( Instance.GettingCountryCodeByGPSCoroutine() );
	}
	
	private IEnumerator GettingCountryCodeByGPSCoroutine()
	{		
        if( Input.location.isEnabledByUser )
		{
			Input.location.Start();		
			// Allows up to five one-second waits for the location service to leave the
			// Initializing state.
			int maximumWait = 5;
	
	        // Wait until service initializes
	        while( Input.location.status == LocationServiceStatus.Initializing
	            && maximumWait > 0 ) 
	        {
	            yield return new WaitForSeconds(1);
	            maximumWait--;
	        }
			
			// Service didn't initialize in 5 seconds or failed
	        if( maximumWait < 1 || Input.location.status == LocationServiceStatus.Failed )
			{
	            Input.location.Stop();
	        }
			else
			{			
				// Access granted and location value could be retrieved
				float latitude = Input.location.lastData.latitude;
				float longitude = Input.location.lastData.longitude;
				
				bool countryFound = false;
				
				Input.location.Stop();
				
				using( WWW www = new WWW( "https://maps.googleapis.com/maps/api/geocode/xml?latlng=" 
					+ latitude + "," + longitude + "&sensor=true" ) )
				{				
					// The timer adds each frame's delta time, so the download is abandoned once
					// about five seconds of frames have passed. The using block disposes the
					// request on every path.
					float timer = 0.0f;
					bool failed = false;
					
					while( !www.isDone ) 
					{
						if( timer > 5.0f )
						{
							failed = true;
							break;
						}
						
						timer += Time.deltaTime;
						    
						yield return null;
					}			
					
					if( !failed && null == www.error )
					{
						XmlDocument xmlDocResponse = new XmlDocument();                
						xmlDocResponse.XmlResolver = null;
			            xmlDocResponse.LoadXml( www.text );
					
						// Only the first result element is scanned. Each address_component's
						// short_name overwrites countryCode, and the loop stops after the first
						// component typed country. For a city component followed by a country
						// component, countryCode takes the city's short name and then the
						// country's.
						if( xmlDocResponse.GetElementsByTagName( "status" ).Item( 0 ).ChildNodes.Item( 0 ).Value == "OK" )
						{                        
							foreach( XmlNode inResultNode in xmlDocResponse.GetElementsByTagName( "result" ).Item( 0 ).ChildNodes )
							{							
								if( inResultNode.Name == "address_component" )
								{                            
									foreach( XmlNode inAddresComponentNode in inResultNode.ChildNodes )                            
									{                                
										if( inAddresComponentNode.Name == "short_name" )                                
										{                                
											countryCode = inAddresComponentNode.FirstChild.Value;
										}
						                
						                if( inAddresComponentNode.Name == "type" && inAddresComponentNode.FirstChild.Value == "country" )
										{
						                    countryFound = true;
						                }
									}
						
									if( countryFound )
										break;
								}
							}
						}
					}
				}				
			}
		}
		// Set even when no code was found, so later requests reuse the cached, possibly empty,
		// code until ResetLocation is called.
		gotCountryCode = true;
		
		if (string.IsNullOrEmpty(countryCode))
		{
			LogWraper.LogError("GPSManager: GettingCountryCodeByGPSCoroutine: Didn't get Code with GPS");
		}

		if( OnOnGotCountryCode != null )
		{
			OnOnGotCountryCode();
		}
	}
	
	public static void ResetLocation()
	{
		gotCountryCode = false;
	}
}
