// Scene parts every builder shares: the kept services, the canvas with the shared dialogs, the coin header.
using System;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static T Keep<T>(string name) where T : Component
    {
        var c = Kit.Add<T>(name);
        UnityEngine.Object.DontDestroyOnLoad(c.gameObject);
        return c;
    }

    // The services that live across scenes, made once and kept with DontDestroyOnLoad.
    public static void Services()
    {
        if (Sound.instance == null) Keep<Sound>("Sound");
        if (AdController.instance == null) Keep<AdController>("AdController");
        if (ClientManager.Instance == null) Keep<ClientManager>("ClientManager");
        if (NetWorkHallManager.Instance == null)
        {
            Keep<NetWorkHallManager>("NetWorkHallManager").serverUrl = "http://127.0.0.1:" + (Environment.GetEnvironmentVariable("WORDSEARCH_HALL_PORT") ?? "8801");
        }
        if (FacebookController.instance == null) Keep<FacebookController>("FacebookController");
        if (NotificationController.instance == null) Keep<NotificationController>("NotificationController");
        if (ConfigController.instance == null) Keep<ConfigController>("ConfigController").config = new Config { facebookPageID = "wordsearch.page" };
    }

    // The scene's canvas with its DialogController (and overlay) holding the shared dialog prefabs:
    // Settings, Shop, RewardAd, RewardAdExplain, Loading. A scene adds its own to baseDialogs.
    public static DialogController Canvas(out Transform canvas)
    {
        canvas = Kit.Obj("Canvas").transform;
        var dc = Kit.Add<DialogController>("Dialogs", canvas);
        var d = dc.baseDialogs = new Dialog[Enum.GetValues(typeof(DialogType)).Length];
        Kit.Add<DialogOverlay>("Overlay", canvas).gameObject.AddComponent<Image>().enabled = false;
        d[(int)DialogType.Settings] = Kit.Dialog<Dialog>("Settings", "Settings");
        var shop = Kit.Dialog<Dialog>("Shop", "Shop");
        shop.gameObject.AddComponent<IapTools>().mButton = Kit.Btn("Buy", shop.transform, "Buy coins", null);
        d[(int)DialogType.Shop] = shop;
        var reward = Kit.Dialog<AdRewardDialog>("RewardAd", "Free coins", null);
        reward.CoinCount = Kit.Label("CoinCount", reward.transform);
        reward.claimTr = Kit.Btn("Claim", reward.transform, "Claim", reward.OnDailyClaimClicked).transform;
        reward.claimTr.localPosition = new Vector3(0, -1, 0);
        reward.RubyFly = Kit.Prefab<RubyFly>("RubyFly").gameObject;
        d[(int)DialogType.RewardAd] = reward;
        var explain = Kit.Dialog<AdRewardExplainDialog>("RewardAdExplain", "Watch a video to get free coins");
        Kit.Btn("Watch", explain.transform, "Watch", explain.OnButtonClick);
        d[(int)DialogType.RewardAdExplain] = explain;
        d[(int)DialogType.Loading] = Kit.Dialog<Dialog>("Loading", "Loading...", null);
        return dc;
    }

    // The coin header: the balance, where flying coins land, and the free-coins button.
    public static void Header(Transform parent)
    {
        var header = Kit.Obj("Header", parent, "RubyBalance").transform;
        header.localPosition = new Vector3(0, 3, 0);
        Kit.Obj("Ruby", header, "RubyAddPosition");
        Kit.Label("Balance", header, "", "RubyBalanceCount").gameObject.AddComponent<CurrencyBallance>();
        var region = Kit.Add<RewardAdRegion>("FreeCoins", header);
        region.startCoin = Kit.Btn("FreeCoin", region.transform, "Free coins", region.showAD).gameObject;
        region.startCoin.SetActive(false);
    }
}
