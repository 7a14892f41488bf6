/*
 * Exposes remotely tunable game and ad settings as integers. Each getter asks the
 * CommonSdkParamsImpl singleton for the value under a fixed key string and falls back to a
 * hard-coded default. One shared instance is created on the first GetInstance call, and the class
 * keeps no other state, so the getters can be called in any order.
 */
using CommonSdk;


//服务器参数调整
public class ServerConfigManager
{
    private static ServerConfigManager instance;

    public static string INTER_AD_SHOW_INTERVAL_WITH_INSTALL = "inter_ad_show_interval_with_install";//老新用户插屏间隔时间差
    public static string INTER_AD_SHOW_INTERVAL = "inter_ad_show_interval";

    private const string ENDLESS_TOTAL_TIME = "endless_total_time";
    private const string WARNING_TIME_VALUE = "waring_time_value";
    public static string ENDLESS_MATCH_WORD_REWARD = "endless_match_word_reward";
    
    public ServerConfigManager()
    {
    }

    /// <summary>
    /// Creates the instance on the first call and returns that same object on every later call.
    /// </summary>
    public static ServerConfigManager GetInstance()
    {
        if (instance == null)
        {
            instance = new ServerConfigManager();
        }

        return instance;
    }

    internal int getTimeUpValue()
    {
        return CommonSdkParamsImpl.GetInstance().GetInt(ENDLESS_TOTAL_TIME, 180);
    }

    internal int getWarningTimeValue()
    {
        return CommonSdkParamsImpl.GetInstance().GetInt(WARNING_TIME_VALUE, 30);
    }

    public int getInterAdShowWithInstallInterval()
    {
        // The default 60 * 60 * 2 evaluates to 7200.
        return CommonSdkParamsImpl.GetInstance().GetInt(INTER_AD_SHOW_INTERVAL_WITH_INSTALL, 60 * 60 * 2);
    }
    
    public int getShowInterAdInterval()
    {
        return CommonSdkParamsImpl.GetInstance().GetInt(INTER_AD_SHOW_INTERVAL, 60);
    }
    
    public int getMatchWordReward()
    {
        return CommonSdkParamsImpl.GetInstance().GetInt(ENDLESS_MATCH_WORD_REWARD, 10);
    }
}
