/*
 * Reports an installation once per device. On start, unless the CallHomeSubmitted preference
 * exists, it builds a JSON body with language, OS version, OS name, model, app id and device id
 * and posts it. The preference is set only on success, so a failed post is retried on a later
 * start. _testCase switches both the device id and the endpoint to test values.
 */
using UnityEngine;
using System.Collections;

public class CallHome : MonoBehaviour
{
	public string _bundle_ID;
	public bool _testCase;
	public string _testUniqueID;
	
	private string _callHomeURL = "https://installs.example/api/partner/newInstallations/" ;
	private string _testCallHomeURL = "https://installs.example/api/test/newInstallations/" ;


	// Use this for initialization
	private IEnumerator Start ()
	{
		if(PlayerPrefs.HasKey("CallHomeSubmitted") == false){
        	Debug.Log ("start process CallHome!");
			
			string language = Application.systemLanguage.ToString();
			
			string os = SystemInfo.operatingSystem;
			
			
			string system = iPhoneSettings.systemName;
	
			string uniqueID = iPhoneSettings.uniqueIdentifier;
			
			string device_model = iPhoneSettings.model;
			string device_generation = iPhoneSettings.generation.ToString();

				
			Hashtable json = new Hashtable();
			Hashtable device_param = new Hashtable();
			device_param.Add("lang",language);
			device_param.Add("osVer",os);
			device_param.Add("osName",system);
			// Android sends the model string; any other system name sends the generation value
			// instead.
			if(system == "Android OS")
			{
				device_param.Add("model",device_model);
			}else{
				device_param.Add("model",device_generation);				
			}
			json.Add("device",device_param);
			
			
			if(system == "Android OS")
			{
				// The prefix marks the platform: bundle "x" becomes "and:packageName:x" or
				// "ios:bundleId:x".
				json.Add("appId","and:packageName:"+_bundle_ID);
			}else{
				json.Add("appId","ios:bundleId:"+_bundle_ID);				
			}
			
			
			Hashtable user_param = new Hashtable();
			string uploadUniqueID;
			if(_testCase){
				uploadUniqueID = _testUniqueID;
			}else{
				uploadUniqueID = uniqueID;			
			}
			if(system == "Android OS")
			{
				user_param.Add("and:deviceId",uploadUniqueID);
			}else{
				user_param.Add("ios:deviceId",uploadUniqueID);				
			}
			json.Add("user",user_param);
				
			string encodedJSON = MiniJSON.JsonEncode(json);
			byte[] encodedBytes = new System.Text.UTF8Encoding().GetBytes(encodedJSON);
			
			Hashtable postHeader = new Hashtable() ;
			postHeader.Add("Content-Type", "application/json");

			string uploadURL;
			if(_testCase){
				uploadURL = _testCallHomeURL;
			}else{
				uploadURL = _callHomeURL;			
			}

			// Passing a body makes WWW send a POST; yielding waits for the response without
			// blocking frames.
			WWW upload = new WWW( uploadURL , encodedBytes , postHeader ) ;
			yield return upload;

					// error is null only when the request succeeded.
					if( upload.error == null )
					{
						Debug.Log ("submited to CallHome server");
						PlayerPrefs.SetInt("CallHomeSubmitted",1);
					}else{
						Debug.Log ("error occur!");						
					}
		}
	}

}
