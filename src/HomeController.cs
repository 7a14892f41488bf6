/*
 * Home screen that may offer a daily reward on start and routes three menu buttons by index. Index
 * 0 loads scene 1, index 1 likes the configured Facebook page or starts a login, and index 2 loads
 * scene 6. Every click, even one with an unknown index, plays the default button sound.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using Bravivio;
using Facebook.Unity;

public class HomeController : BaseController
{
    // Use this for initialization
    void Start()
    {
        // The reward dialog is skipped on the install day and on a day when a reward was already
        // recorded; both checks compare formatted time strings.
        if (!CUtils.GetCurrentFormatTime().Equals(CUtils.GetInstallTimeInDays()) && !CUtils.GetCurrentFormatTime().Equals(CUtils.getLastDailyRewardTime())) { 
            DialogController.instance.ShowDialog(DialogType.DailyReward, DialogShow.REPLACE_CURRENT);
        }
    }
    // Update is called once per frame
    void Update()
    {

    }

    private const int PLAY = 0;
    private const int FACEBOOK = 1;
    private const int ONLINE = 2;

    public void OnClick(int index)
    {
        switch (index)
        {
            case PLAY:
                CUtils.LoadScene(1,false);
                break;
            case FACEBOOK:
                // Liking the page is also the fallback when Facebook features are off in config,
                // so no login is attempted in that case.
                if (FB.IsLoggedIn || !ConfigController.Config.enableFacebookFeatures)
                {
                    CUtils.LikeFacebookPage(ConfigController.Config.facebookPageID);
                }
                else
                {
                    FacebookController.instance.LoginFacebook();
                }
                break;
            case ONLINE:
                CUtils.LoadScene(6, false);
                break;
        }
        Sound.instance.PlayButton(Sound.Button.Default);
    }
}
