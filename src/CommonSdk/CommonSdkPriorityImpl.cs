/*
 * Wraps a Java class reached through Unity's Android bridge. It fetches an ordered priority list,
 * checks whether any of a fixed set of apps is installed, and reads per-position ad ids. Callers
 * use the lazily created singleton; because the Java handle is static, each constructor call
 * replaces it for all instances.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CommonSdk
{
	/// <summary>
	/// common_sdk 功能接口
	/// </summary>
	public class CommonSdkPriorityImpl : CommonSdkPriorityInterface
	{
		private const string CLASS_NAME = "com.goliath.wordsearch.AndroidProx";

		private static CommonSdkPriorityImpl instance;

		private static AndroidJavaClass adPriorityManagerClass = null;

		public CommonSdkPriorityImpl ()
		{
			adPriorityManagerClass = new AndroidJavaClass(CLASS_NAME); 
		}

		public static CommonSdkPriorityImpl GetInstance() 
		{
			if (instance == null) {
				instance = new CommonSdkPriorityImpl ();
			}

			return instance;
		}

		public List<string> GetPriorityList (string unitId, bool isUseDefaultConfig)
		{
			Debug.Log ("getPriorityList start");
			List<string> priorityList = new List<string>();
			Debug.Log ("instance != null" + (adPriorityManagerClass != null));
			if (adPriorityManagerClass != null) {
				// The returned Java list is copied element by element through size and get, and
				// its reference is then disposed. A null handle or null list gives an empty list,
				// never null.
				AndroidJavaObject prioritys = adPriorityManagerClass.CallStatic<AndroidJavaObject>("getPList", unitId, isUseDefaultConfig);
				if (prioritys != null) {
					int size = prioritys.Call<int>("size");
					Debug.Log ("prioritys.size :" + size);
					for (int i = 0; i < size; i++) {
						string pri = prioritys.Call<string>("get", i);
						Debug.Log ("prioritys :" + pri);
						priorityList.Add (pri);
					}
					prioritys.Dispose();
					Debug.Log ("getPriorityList data : " + priorityList);
				}
			}
			Debug.Log ("priorityList.size :" + priorityList.Count);
			return priorityList;
		}
		public bool isShowFB()
		{
			// True when there is no handle; otherwise true only if at least one of the five
			// packages reports installed, and || stops at the first hit.
			bool isShow = true;
			if (adPriorityManagerClass != null) {
				if (adPriorityManagerClass.CallStatic<bool>("isInstalled", "com.facebook.katana") ||
					adPriorityManagerClass.CallStatic<bool>("isInstalled", "com.facebook.lite") ||
					adPriorityManagerClass.CallStatic<bool>("isInstalled", "com.instagram.android") ||
					adPriorityManagerClass.CallStatic<bool>("isInstalled", "com.facebook.orca") ||
					adPriorityManagerClass.CallStatic<bool>("isInstalled", "com.facebook.mlite")) {

					isShow = true;
				} else {
					isShow = false;
				}
			}

			return isShow;
		}

		public string GetAdId(string positionId, string adType)
		{
			string adId = null;
			if (adPriorityManagerClass != null) {
				// Same key format the ad manager logs, e.g. adType "banner" and position "home"
				// give "banner_home_ADID". Null is passed as the default, so an empty result lets
				// the ad manager fall back to its bundled config.
				string key = adType + "_" + positionId + "_ADID";
				adId = adPriorityManagerClass.CallStatic<string>("getString", key, null);
			}
			return adId;
		}
	}
}
