/*
 * Reports an install to a tracking endpoint once, on Start: DoRequest collects the app id,
 * campaign action id, hardware address, language code, device model, external IP and OS version
 * into a query string. It waits for the IP lookup coroutine first, then sends a GET and logs an
 * error when the reply lacks OK. The test flag selects which endpoint is used.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Net.NetworkInformation;

/// <summary>
/// Mobpartner.
/// 
/// Install with Mobpartner
/// </summary>
public class Mobpartner : MonoBehaviour
{	
	public string	bundleid;
	public string	campaignActionId;
	public bool		test = true;

	private string 	testUrl = "http://iphone.mobpartner.mobi/track_test.php";
	private string	prodUrl = "http://iphone.mobpartner.mobi/track.php";
	
	private string	ipAddress = null;
	
	void Start ()
	{
		StartCoroutine(DoRequest());
	}
	
	public IEnumerator DoRequest()
	{
		
		string completeUrl = string.Empty;
		
		if (test) {
			completeUrl = testUrl;
		} else {
			completeUrl = prodUrl;	
		}		
		
		// Each parameter below ends with & except osversion, the last one appended.
		completeUrl += "?";
		
		Debug.Log("[MOBPARTNER] 1: " + completeUrl);
		
		string appIdParam = "app_id=" + bundleid + "&";
		
		Debug.Log("[MOBPARTNER] 2: " + appIdParam);		
		
		string campaignActionIdParam = "campaign_action_id=" + campaignActionId + "&";
		
		Debug.Log("[MOBPARTNER] 3: " + campaignActionIdParam);
		
		string macAddress = "macaddress=" + GetMacAddress() + "&";
		
		Debug.Log("[MOBPARTNER] 4: " + macAddress);
		
		string lang = "lang=" + GetLang() + "&";
		
		Debug.Log("[MOBPARTNER] 5: " + lang);		
		
		string model = "model=" + SystemInfo.deviceModel + "&";
		
		Debug.Log("[MOBPARTNER] 6: " + model);
		
		// Must finish before ip is read; if the lookup leaves ipAddress null, concatenation yields
		// an empty ip value.
		yield return StartCoroutine(GetExternalIp());
		
		string ip = "ip=" + ipAddress + "&";
		
		Debug.Log("[MOBPARTNER] 7: " + ip);
		
		string osversion = "osversion=" + SystemInfo.operatingSystem;		
		
		Debug.Log("[MOBPARTNER] 8: " + osversion);
		
		completeUrl += appIdParam;
		completeUrl += campaignActionIdParam;
		completeUrl += macAddress;
		completeUrl += lang;
		completeUrl += model;
		completeUrl += ip;
		completeUrl += osversion;
		
		StartCoroutine(Httprequest(completeUrl));
	}
	
	IEnumerator Httprequest(string _url)
	{
		// EscapeUriString escapes characters such as spaces in the device model but leaves the ?,
		// & and = separators intact.
		_url = Uri.EscapeUriString(_url);
        Debug.Log("[MobPartner] requesting url: " + _url);
        
		WWW request = new WWW(_url);
        yield return request;
        
		Debug.Log("[MobPartner] res: " + request.text);

		// Success is judged only by OK appearing anywhere in the reply text.
		if (!request.text.Contains("OK"))
	    {
			Debug.LogError("[ERROR] Bad request for MobPartner: " + _url + " RESULT: " + request.text);
			Debug.LogError("[ERROR] WWW error: " + request.error);
		}
	}
	
	string GetMacAddress()
	{
		NetworkInterface[] nics = NetworkInterface.GetAllNetworkInterfaces();
		
		foreach (NetworkInterface adapter in nics) {			
            // Returns the first Ethernet adapter's address as unseparated hex digits; if none
            // exists, an empty string is sent.
            if ((adapter.NetworkInterfaceType == NetworkInterfaceType.Ethernet)  && (adapter.GetPhysicalAddress().ToString() != null)) {
                return adapter.GetPhysicalAddress().ToString();
            }			
        }
		
		Debug.LogError("[ERROR] No mac adress found for this device");
		return string.Empty;
    }
     
	string GetLang()
	{
		SystemLanguage language = Application.systemLanguage;
		string langCode = string.Empty;
		
		switch (language) {
			case SystemLanguage.English:
				langCode = "en";
				break;
			case SystemLanguage.Spanish:
				langCode = "es";
				break;
			case SystemLanguage.French:
				langCode = "fr";
				break;
			case SystemLanguage.Italian:
				langCode = "it";
				break;	
			case SystemLanguage.Portuguese:
				langCode = "pt";
				break;
			case SystemLanguage.Chinese:
				langCode = "zh";
				break;
			case SystemLanguage.German:
				langCode = "de";
				break;				
			default:
				// Other languages fall back to the enum name, for example Japanese, not a
				// two-letter code.
				langCode = language.ToString();
                break;
		}
		return langCode;
	}
	
	IEnumerator GetExternalIp()
	{
		WWW myExtIPWWW = new WWW("http://checkip.dyndns.org");
		if (myExtIPWWW == null) {
			yield break;
		}  
		yield return myExtIPWWW;
		
		ipAddress = myExtIPWWW.text;
		// Keeps the text after the first colon up to the first <, then trims: A: B<tail gives B.
		// Without a colon IndexOf returns -1, so the start stays at 0.
		ipAddress = ipAddress.Substring(ipAddress.IndexOf(":") + 1);
		int endIndex = ipAddress.IndexOf("<");
		if (endIndex >= 0) {
			ipAddress = ipAddress.Substring(0, endIndex);
		}
		ipAddress = ipAddress.Trim();
	}
	
}
