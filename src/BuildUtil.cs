/*
 * Exposes static methods of an Android Java class through a lazily created singleton, so game code
 * can read a test-mode flag and send reward and install values to the Java side. Every call is
 * skipped when the class handle is null.
 */
using UnityEngine;

public class BuildUtil
{
    private static BuildUtil instance;
    private static AndroidJavaClass buildUtilClass;
    
    public BuildUtil()
    {
        // The handle is static, so each constructed instance replaces the one shared by all
        // instances.
        buildUtilClass = new AndroidJavaClass("com.goliath.wordsearch.BuildUtil");
    }
    
    public static BuildUtil GetInstance()
    {
        if (instance == null)
        {
            instance = new BuildUtil();
        }
        return instance;
    }
    
    public bool GetTestMode()
    {
        // With no handle, test mode is reported as true.
        bool result = true;
        
        if (buildUtilClass != null)
        {
            result = buildUtilClass.CallStatic<bool>("getTestMode");
        }
        
        return result;
    }
    
    public void SetDailyRewardTime(string rewardTime)
    {
        if (buildUtilClass != null)
        {
            buildUtilClass.CallStatic("setDailyRewardTime", rewardTime);
        }
    }
    
    public void SetInstallTime(string installTime)
    {
        if (buildUtilClass != null)
        {
            buildUtilClass.CallStatic("setInstallTime", installTime);
        }
    }
    
    public void SetDailyRewardEd(bool isRewarded)
    {
        if (buildUtilClass != null)
        {
            buildUtilClass.CallStatic("setDailyRewardEd", isRewarded);
        }
    }
}
