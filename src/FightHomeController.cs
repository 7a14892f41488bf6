/*
 * Drives the fight home screen. On entry it closes the client connection, and for a logged-in
 * player it fills the avatar and name from Facebook and turns the login button into an invite
 * button. A login started from the button runs OnFacebookLoginComplete, which sets isLoginedLoad
 * so that the later name callback fetches the server's user record through OnGetUserInfo. That
 * record is compared with the local coins, wins, losses and unlocked category count. Any
 * difference stores the record in PlayerUtil.playerData and raises a save-conflict dialog, after
 * which battle information is refreshed. An empty server reply instead marks the player logged in
 * and uploads the local data.
 */
using Facebook.Unity;
using SimpleJSON;
using Bravivio;
using System;
using UnityEngine;
using UnityEngine.UI;

public class FightHomeController : BaseController
{
    public GameObject userIcon;
    public Text userName;
    public Text loginButton;
    public BattleInformation battleInformation;
    /// <summary>
    /// Only a login begun on this screen sets this flag. It decides whether OnUserIdAndNameLoaded
    /// goes on to fetch server data, so names loaded in Awake for an already logged-in player
    /// trigger no fetch.
    /// </summary>
    private bool isLoginedLoad;
    private void Awake()
    {
        base.Awake();
        ClientManager.Instance.Close();
        isLoginedLoad = false;
        if (PlayerUtil.IsLogined())
        {
            FacebookController.instance.LoadUserIcon(OnUserIconLoaded);
            FacebookController.instance.LoadUserIdAndName(OnUserIdAndNameLoaded);
            loginButton.text = "Invite Friends";
            // A non-empty playerData holds a server record that has not been settled, such as the
            // one OnGetUserInfo stores on a mismatch, so the conflict dialog appears again when
            // the player returns here.
            if (!string.IsNullOrEmpty(PlayerUtil.playerData))
            {
                DialogController.instance.ShowDialog(DialogType.SaveConflict, DialogShow.REPLACE_CURRENT);
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape leaves for scene 0 only when no dialog is open and no scene load is already
            // running, so a repeated key press does not start a second load.
            if (DialogController.instance.IsDialogShowing() == false && !CUtils.isSceneLoading)
                CUtils.LoadScene(0,true);
        }
    }

    private void OnUserIdAndNameLoaded(string userId, string name)
    {
        if (!string.IsNullOrEmpty(name))
        {
            this.userName.text = name;
        }
        loginButton.text = "Invite Friends";
        if (isLoginedLoad)
        {
            NetWorkHallManager.Instance.GetUserInfo(CUtils.GetUserId(), OnGetUserInfo);
        }
    }

    public void OnLoginFbClick()
    {
        if (PlayerUtil.IsLogined() == false)
        {
            DialogController.instance.ShowDialog(DialogType.FBLogin, DialogShow.REPLACE_CURRENT);
            // Unsubscribed in OnFacebookLoginComplete or when this screen goes; a click while
            // logged out keeps one handler.
            FacebookController.instance.onFacebookLoginComplete -= OnFacebookLoginComplete;
            FacebookController.instance.onFacebookLoginComplete += OnFacebookLoginComplete;
        }
        else
        {
            FacebookController.instance.Invite();
        }
    }
    public void OnQuickMatch()
    {
        if (PlayerUtil.IsLogined() == true)
        {
            StatisticAnalysis.QuickMatchStart("FB", "Home");
        }
        else
        {
            StatisticAnalysis.QuickMatchStart("Guest", "Home");
        }
        CUtils.LoadScene(7, false);
    }

    private void OnFacebookLoginComplete()
    {
        isLoginedLoad = true;
        FacebookController.instance.onFacebookLoginComplete -= OnFacebookLoginComplete;
        FacebookController.instance.LoadUserIcon(OnUserIconLoaded);
        FacebookController.instance.LoadUserIdAndName(OnUserIdAndNameLoaded);
        // The loading dialog stays up until OnGetUserInfo closes it, which happens only after the
        // name callback runs with isLoginedLoad set.
        DialogController.instance.ShowDialog(DialogType.Loading, DialogShow.REPLACE_CURRENT);
    }
    private void OnUserIconLoaded(Texture texture)
    {
        if (texture != null)
        {
            userIcon.GetComponent<CircleImage>().enabled = true;
            userIcon.GetComponent<CircleImage>().sprite = Sprite.Create(PlayerUtil.Texture2Texture2D(texture), new Rect(0, 0, texture.width, texture.height), new Vector2(0, 0));
        }
    }
    private void OnGetUserInfo(string result)
    {
        DialogController.instance.CloseDialog(DialogType.Loading);
        if (!string.IsNullOrEmpty(result))
        {
            JSONNode userInfo = JSON.Parse(result);
            int coin_count = Bravivio.Utils.StringToInt(userInfo["coin_count"]);
            int victory_count = Bravivio.Utils.StringToInt(userInfo["victory_count"]);
            int fail_count = Bravivio.Utils.StringToInt(userInfo["fail_count"]);
            string unlockCategory = userInfo["unlock_count"];
            // Unlocked categories are compared only by the count of comma-separated entries. For
            // example, server "a,b,c" against local "a,b,d" gives 3 and 3, so those alone raise no
            // conflict.
            if (coin_count != CurrencyController.GetBalance() || victory_count != CUtils.GetVictoryCount()
                || fail_count != CUtils.GetFailCount() || unlockCategory.Split(',').Length != CategoryContorller.LoadUnlockCategoryString().Split(',').Length)
            {
                PlayerUtil.playerData = result;
                DialogController.instance.ShowDialog(DialogType.SaveConflict, DialogShow.REPLACE_CURRENT);
                // The handler is subscribed only on a conflict, and OnDialogsClosed removes
                // itself, so the refresh runs once per conflict.
                DialogController.instance.onDialogsClosed += OnDialogsClosed;
            }
        }
        else
        {
            // An empty reply is treated as no server record: the login flag is set and the local
            // data is uploaded.
            CUtils.SetLogin(true);
            NetWorkHallManager.Instance.SaveUserInfo();
        }
    }

    private void OnDialogsClosed()
    {
        DialogController.instance.onDialogsClosed -= OnDialogsClosed;
        battleInformation.ReFreshData();
    }

    public void PlayWithFriend()
    {
        Toast.instance.ShowShopMessage("Coming soon", 0f, 1.5f);
    }

    void OnDestroy()
    {
        FacebookController.instance.onFacebookLoginComplete -= OnFacebookLoginComplete;
    }
}
