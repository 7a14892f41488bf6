// Scene builders for Home (0) and Category (1).
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// Stands in for the reward box's reveal clip, whose end event calls DailyRewardEvent.OnAnimationEnd.
public class HomeBoxClip : MonoBehaviour
{
    public DailyRewardEvent ev;
    /// <summary>
    /// Calls OnAnimationEnd half a second after Play, in place of the clip's end event.
    /// </summary>
    public void Play() => Bravivio.Timer.Schedule(this, 0.5f, ev.OnAnimationEnd);
}

public static partial class Scenes
{
    /// <summary>
    /// Builds a yes/no dialog directly under the canvas and hides it until its Show is called,
    /// unlike the dialog prefabs kept in baseDialogs; the caller wires that Show to the opening
    /// button.
    /// </summary>
    static T HomeYesNo<T>(Transform canvas, string name, string title) where T : YesNoDialog
    {
        var d = Kit.Add<T>(name, canvas);
        d.title = Kit.Label("Title", d.transform, title).gameObject;
        Kit.Btn("Yes", d.transform, "Yes", d.OnYesClick);
        Kit.Btn("No", d.transform, "No", d.OnNoClick);
        d.gameObject.SetActive(false);
        return d;
    }

    /// <summary>
    /// Gives each label an IntButton aimed at the dialog: a pair of labels gets -1 and -2, and any
    /// other count gets the index, so Normal and Endless send -1 and -2 while the four difficulties
    /// send 0 to 3.
    /// </summary>
    static void HomeIntBtns(Component dialog, GameObject content, params string[] labels)
    {
        for (int i = 0; i < labels.Length; i++)
        {
            Kit.IntBtn(dialog, content.transform, labels[i], labels.Length == 2 ? -1 - i : i);
        }
    }

    /// <summary>
    /// Builds Home: the services, the canvas with the shared dialogs, the coin header, two
    /// controllers on one object outside the canvas, the menu buttons, and the RemoveAd and
    /// DailyReward dialog prefabs.
    /// </summary>
    static void Home()
    {
        Services();
        var dc = Canvas(out var canvas);
        Header(canvas);
        var go = Kit.Obj("Home");
        var first = go.AddComponent<FirstSceneController>();
        var home = go.AddComponent<HomeController>();
        // The three mode buttons send 0, 1 and 2 to the home controller's OnClick.
        Kit.Btn("Play", canvas, "Play", () => home.OnClick(0));
        Kit.Btn("Facebook", canvas, "Facebook", () => home.OnClick(1));
        Kit.Btn("Online", canvas, "Online", () => home.OnClick(2));
        Kit.Btn("Settings", canvas, "Settings", first.ShowDialogSetting);
        Kit.Btn("RemoveAds", canvas, "Remove ads", () => dc.ShowDialog(DialogType.RemoveAd, DialogShow.REPLACE_CURRENT));
        Kit.Btn("Rate", canvas, "Rate", HomeYesNo<RateDialog>(canvas, "RateDialog", "Enjoying the game? Rate it!").Show);
        Kit.Btn("Quit", canvas, "Quit", HomeYesNo<QuitGameDialog>(canvas, "QuitGameDialog", "Quit the game?").Show);

        var remove = Kit.Dialog<RemoveAdDialog>("RemoveAd", "Remove ads");
        remove.Content = Kit.Obj("Content", remove.transform);
        Kit.Btn("Remove", remove.Content.transform, "Shop", remove.OnRemoveButtonClick);
        // The prefab is stored at its DialogType index in baseDialogs, the same value the
        // RemoveAds button passes to ShowDialog.
        dc.baseDialogs[(int)DialogType.RemoveAd] = remove;

        // A null closeLabel leaves this dialog without a close button.
        var daily = Kit.Dialog<DailyRewardDialog>("DailyReward", "Daily reward", null);
        var ev = daily.gameObject.AddComponent<DailyRewardEvent>();
        var clip = daily.gameObject.AddComponent<HomeBoxClip>();
        clip.ev = ev;
        // The dialog and its event component hold the same three content panels.
        ev.Content1 = daily.Content1 = Kit.Obj("Content1", daily.transform);
        ev.Content2 = daily.Content2 = Kit.Obj("Content2", daily.transform);
        ev.Content3 = daily.Content3 = Kit.Obj("Content3", daily.transform);
        for (int i = 1; i <= 3; i++)
        {
            // Each box runs OnDailyRewardClicked and then starts the clip, whose timer calls
            // OnAnimationEnd half a second later.
            Kit.Btn("Box" + i, daily.Content1.transform, "Box " + i, daily.OnDailyRewardClicked).onClick.AddListener(clip.Play);
        }
        daily.LargeImage = Kit.Add<Image>("LargeImage", daily.Content2.transform);
        daily.CoinCount = Kit.Label("CoinCount", daily.Content2.transform);
        var c3 = daily.Content3.transform;
        daily.LoadingAd = Kit.Label("LoadingAd", c3, "Loading video...").gameObject;
        // The two count labels are reached through their tags rather than through dialog fields,
        // and both start with empty text.
        Kit.Label("Text", daily.LoadingAd.transform, "", "DailyRewardCountText2");
        daily.WatchAd = Kit.Btn("WatchAd", c3, "", daily.SowRewardAd).gameObject;
        daily.WatchAd.transform.Find("Text").gameObject.tag = "DailyRewardCountText";
        daily.UnvaliableAd = Kit.Label("UnvaliableAd", c3, "No video available").gameObject;
        ev.claimTr = Kit.Btn("Claim", c3, "Claim", ev.OnDailyClaimClicked).transform;
        ev.claimTr.localPosition = new Vector3(0, -1, 0);
        ev.RubyFly = Kit.Prefab<RubyFly>("RubyFly").gameObject;
        dc.baseDialogs[(int)DialogType.DailyReward] = daily;
    }

    /// <summary>
    /// Builds Category: a scroll list that the controller fills from two categories, the item
    /// prefab it copies, and the game mode, difficulty and unlock dialogs.
    /// </summary>
    static void Category()
    {
        Services();
        var dc = Canvas(out var canvas);
        Header(canvas);
        var cc = Kit.Add<CategoryContorller>("Category");
        cc.scrollRect = Kit.Add<ScrollRect>("List", canvas);
        cc.scrollContent = (RectTransform)Kit.Obj("Content", cc.scrollRect.transform).transform;
        // ANIMALS starts unlocked at order 1; FRUITS leaves unLock unset and sits at order 2.
        cc.catagoryList = new List<CategoryData>
        {
            new CategoryData { name = "ANIMALS", icon = "Icons/ANIMALS", lockedIcon = "Icons/ANIMALS_locked", unLock = true, order = 1 },
            new CategoryData { name = "FRUITS", icon = "Icons/FRUITS", lockedIcon = "Icons/FRUITS_locked", order = 2 }
        };
        var item = Kit.Prefab<Button>("categoryButton");
        Kit.Label("Name", item.transform);
        Kit.Add<Image>("Icon", item.transform);
        Kit.Label("Lock", item.transform, "Locked");
        Kit.Obj("UnLock", item.transform);
        // The CategoryButton lives on the prefab itself, and its OnButtonClick is the item's click
        // listener.
        item.onClick.AddListener(item.gameObject.AddComponent<CategoryButton>().OnButtonClick);
        cc.categoryButton = item.gameObject;

        var mode = Kit.Dialog<GameModeDialog>("GameMode", "", "Back");
        HomeIntBtns(mode, mode.Content = Kit.Obj("Content", mode.transform), "Normal", "Endless");
        dc.baseDialogs[(int)DialogType.GameMode] = mode;
        var level = Kit.Dialog<DifficultyDialog>("Difficulty", "", "Back");
        HomeIntBtns(level, level.content = Kit.Obj("Content", level.transform), "Beginner", "Easy", "Medium", "Advanced");
        dc.baseDialogs[(int)DialogType.Difficulty] = level;

        // This dialog has no default close button: Cancel closes it, and the button labelled
        // Unlock calls OnConfirmClick.
        var unlock = Kit.Dialog<UnLocakDialog>("UnlockCatagory", "Unlock category", null);
        var c = (unlock.Content = Kit.Obj("Content", unlock.transform)).transform;
        Kit.Add<Image>("Icon", c);
        Kit.Label("Title", c);
        Kit.Label("Content", c, "Unlock this category for 500 coins?");
        Kit.Btn("Claim", c, "Unlock", unlock.OnConfirmClick);
        Kit.Btn("Cancel", c, "Cancel", unlock.Close);
        dc.baseDialogs[(int)DialogType.UnlockCatagory] = unlock;
    }
}
