/*
 * Bootstraps the first scene: Awake publishes this object as the static instance, caps the frame
 * rate at 60, turns on Rijndael for CPlayerPrefs, records platform version strings, sets up the
 * user and caches ServiceManager. Start keeps the screen awake and preloads an interstitial ad;
 * two public methods open and close the settings dialog.
 */
using UnityEngine;
using Stores;
using ZKWCryptoPlayerPrefs;

public class FirstSceneController : MonoBehaviour { 
	public static FirstSceneController instance;

	public ServiceManager serviceManager;

    public GameObject SettingDialog;

    private void Awake()
    {
        instance = this;
        Application.targetFrameRate = 60;
        CPlayerPrefs.useRijndael(true);

        CUtils.SetAndroidVersion("1.0.0");

        CUtils.SetIOSVersion("1.0");

        CUtils.SetWindowsPhoneVersion("1.0.0.0");

        // Install time is recorded only on a launch where the game isn't yet marked initialized,
        // so later launches keep the first value.
        if (!CUtils.IsGameInitialized())
        {
            CUtils.SetInitGame();

            CUtils.SetInstallTime();
        }
        PlayerUtil.InitUser();

        // Outside test mode, the Unity logger is muted for the rest of the run.
        if (!BuildUtil.GetInstance().GetTestMode())
        {
            Debug.unityLogger.logEnabled = false;
        }

        serviceManager = ServiceManager.Instance;
    }

    public void ShowDialogSetting() {
        DialogController.instance.ShowDialog(DialogType.Settings, DialogShow.REPLACE_CURRENT);
    }
    public void CloseDialogSetting() {
        DialogController.instance.CloseDialog(DialogType.Settings);
    }

    public void Start() {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        // This needs AdController.instance to be set by the time Start runs.
        if(AdController.instance.isCanloadInterstitial()) {
            
            AdController.instance.LoadInterstitialAd();
        }
    }
} 
