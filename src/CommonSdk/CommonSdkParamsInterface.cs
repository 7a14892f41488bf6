/*
 * Supplies configurable parameters and device or app metadata by calling static methods on a Java
 * class through Unity's Android bridge. Each getter starts from a local fallback, which is the
 * caller's default, a fixed value, or Unity or .NET data. It replaces that fallback with the Java
 * result only when the class handle is non-null. GetRefreshInterval layers two GetLong lookups and
 * a hardcoded fallback to build an interval in milliseconds.
 */
using System;
using UnityEngine;

namespace CommonSdk
{
	/// <summary>
	/// common_sdk获取可配置参数接口
	/// </summary>
	public interface CommonSdkParamsInterface
	{
		long GetRefreshInterval(string type, string positionId);
		bool GetBoolean(string key, bool defaultValue);
		double GetDouble(string key, double defaultValue);
		int GetInt(string key, int defaultValue);
		long GetLong(string key, long defaultValue);
		string GetParamString();
		string GetString(string key, string defaultValue);
		int GetClientID();
		string GetCh();
		string GetSubCh();
		string GetDeviceModel();
		string GetVersion();
		string GetTimeZone();
		string GetPkgName();
		string GetOsVersion();

	}

	/// <summary>
	/// CommonSdkParamsInterface实现类
	/// </summary>
	public class CommonSdkParamsImpl : CommonSdkParamsInterface 
	{
		private const string CLASS_NAME = "com.goliath.wordsearch.AndroidProx";

		private static CommonSdkParamsImpl instance;

		/// <summary>
		/// Created in the constructor; every getter checks it against null before calling into Java
		/// and otherwise keeps its local fallback.
		/// </summary>
		AndroidJavaClass adPriorityManagerClass = null;

		public CommonSdkParamsImpl ()
		{
			adPriorityManagerClass = new AndroidJavaClass(CLASS_NAME);
		}

		public static CommonSdkParamsImpl GetInstance() 
		{
			if (instance == null) {
				instance = new CommonSdkParamsImpl ();
			}

			return instance;
		}

		/// <summary>
		/// Refresh keys are built as type + this + positionId, e.g. "admob_banner" and "home" give
		/// "admob_banner_ad_refresh_home".
		/// </summary>
		private static string AD_REFRESH = "_ad_refresh_";

		private static string DEFAULT = "default";

		public static string WIN_AD_SHOW_INTERVAL = "win_ad_show_interval";

		public long GetRefreshInterval(string type, string positionId) 
		{
			// -1 is the not-found sentinel, so a stored -1 cannot be told apart from a missing
			// key. If the per-position key and then the type's "default" key both give -1, types
			// starting with "admob_banner" get 600 and all others 0. The result is multiplied by
			// 1000, so 600 becomes 600000 and a stored 30 becomes 30000.
			long interval = GetInstance().GetLong(type + AD_REFRESH + positionId, -1);
			if (interval == -1) {
				interval = GetInstance().GetLong(type + AD_REFRESH + DEFAULT, -1);
			}

			if (interval == -1) {
				if (type.StartsWith("admob_banner")) {
					interval = 600;
				} else {
					interval = 0;
				}
			}
			return interval * 1000;
		}

		public bool GetBoolean(string key, bool defaultValue) 
		{
			bool result = defaultValue;
			if (adPriorityManagerClass != null) {
				// The default is passed to Java as well, so when the handle exists the result for
				// an absent key is decided on the Java side.
				result = adPriorityManagerClass.CallStatic<bool>("getBoolean", key, defaultValue);
			}

			return result;
		}

		public double GetDouble(string key, double defaultValue)
		{
			double result = defaultValue;
			if (adPriorityManagerClass != null) {
				result = adPriorityManagerClass.CallStatic<double>("getDouble", key, defaultValue);
			}

			return result;
		}

		public int GetInt(string key, int defaultValue)
		{
			int result = defaultValue;
			if (adPriorityManagerClass != null) {
				result = adPriorityManagerClass.CallStatic<int>("getInt", key, defaultValue);
			}

			return result;
		}

		public long GetLong(string key, long defaultValue)
		{
			long result = defaultValue;
			if (adPriorityManagerClass != null) {
				result = adPriorityManagerClass.CallStatic<long>("getLong", key, defaultValue);
			}

			return result;
		}

		public string GetParamString()
		{
			// Empty string is returned when there is no handle.
			string result = string.Empty;
			if (adPriorityManagerClass != null) {
				result = adPriorityManagerClass.CallStatic<string>("getParamString");
			}

			return result;
		}

		public string GetString(string key, string defaultValue)
		{
			string result = defaultValue;
			if (adPriorityManagerClass != null) {
				result = adPriorityManagerClass.CallStatic<string>("getString", key, defaultValue);
			}

			return result;
		}

		public int GetClientID()
		{
			// 141 here and "unity_editor" in the two channel getters are the values returned when
			// no Java handle exists.
			int ch = 141;
			if (adPriorityManagerClass != null) {
				ch = adPriorityManagerClass.CallStatic<int>("getClientID");
			}
			return ch;
		}

		public string GetCh()
		{
			string ch = "unity_editor";
			if (adPriorityManagerClass != null) {
				ch = adPriorityManagerClass.CallStatic<string>("getCh");
			}
			return ch;
		}

		public string GetSubCh()
		{
			string ch = "unity_editor";
			if (adPriorityManagerClass != null) {
				ch = adPriorityManagerClass.CallStatic<string>("getSubCh");
			}
			return ch;
		}

		public string GetDeviceModel()
		{
			// Without a handle this reports Unity's SystemInfo model instead of the Java value.
			string deviceModel = SystemInfo.deviceModel;
			if (adPriorityManagerClass != null) {
				deviceModel = adPriorityManagerClass.CallStatic<string>("getDeviceModel");
			}
			return deviceModel;
		}

		public string GetVersion()
		{
			string version = string.Empty;
			if (adPriorityManagerClass != null) {
				version = adPriorityManagerClass.CallStatic<string>("pkgVersion");
			}
			return version;
		}

		public string GetTimeZone()
		{
			// Falls back to the .NET local time zone id.
			string timeZone = TimeZoneInfo.Local.Id;
			if (adPriorityManagerClass != null) {
				timeZone = adPriorityManagerClass.CallStatic<string>("getTimeZone");
			}
			return timeZone;
		}

		public string GetPkgName()
		{
			string result = string.Empty;
			if (adPriorityManagerClass != null) {
				result = adPriorityManagerClass.CallStatic<string>("getPackageName");
			}
			return result;
		}

		public string GetOsVersion()
		{
			string version = Application.unityVersion;
			if (adPriorityManagerClass != null) {
				version = adPriorityManagerClass.CallStatic<string>("getOSVersion");
			}
			return version;
		}
	}
}
