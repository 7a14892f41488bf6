/*
 * Resolves an ad unit id for a position and ad type through a lazily created singleton. It first
 * asks the priority bridge, which reads the native key/value store. Only when that gives null or
 * empty does it fall back to a JSON resource bundled with the app.
 */
using UnityEngine;
using Newtonsoft.Json;
using System.IO;
using System.Collections.Generic;

namespace CommonSdk {
	public class CommonSdkAdManager {
		private const string DEFAULT_CONFIG = "AdConfig/Default_ad_config";

		private static CommonSdkAdManager instance;

		public static CommonSdkAdManager GetInstance() 
		{
			if (instance == null) {
				instance = new CommonSdkAdManager ();
			}
			return instance;
		}

		public string GetAdId(string positionId, string adType) 
		{
			string adId = null;
			string key = adType + "_" + positionId + "_ADID";
			Debug.Log("key :" + key);
			adId = CommonSdkPriorityImpl.GetInstance ().GetAdId(positionId, adType);
			Debug.Log("adId :" + adId);
			// Null or empty from the bridge triggers the bundled default; the bridge returns null
			// when it has no Java class handle.
			if (string.IsNullOrEmpty (adId)) {
				adId = GetDefaultAdId (positionId, adType);
			}
			return adId;
		}

		private string GetDefaultAdId(string positionId, string adType)
		{
			Debug.Log("Application.dataPath :" + Application.dataPath);
			TextAsset defaultConfigFile = Resources.Load (DEFAULT_CONFIG) as TextAsset;
			Debug.Log("default ad config :" + defaultConfigFile.text);
			JsonSerializer serializer = new JsonSerializer();
	        StringReader reader = new StringReader(defaultConfigFile.text);
	        // The resource must be a JSON object keyed by position id, whose values map ad type to
	        // ad id, e.g. {"home":{"banner":"id1"}}.
	        Dictionary<string, Dictionary<string, string>> dictionary = serializer.Deserialize(new JsonTextReader(reader), typeof(Dictionary<string, Dictionary<string, string>>)) as Dictionary<string, Dictionary<string, string>>;

			string defaultAdId = string.Empty;
			// A missing position or missing type yields an empty string rather than null, so
			// callers get a non-null string here.
			if (dictionary.ContainsKey (positionId) && dictionary[positionId].ContainsKey(adType)) {
				defaultAdId = dictionary [positionId] [adType];
			}
			Debug.Log("defaultAdId :" + defaultAdId);
			return defaultAdId;
		}
	}
}
