/*
 * Builds the four online scenes, Match, MatchResult, FightHome and Waiting, which Scenes.Register
 * places at indices 4 to 7. Each builder first makes sure the kept services exist. It then creates
 * a canvas with the shared dialogs, adds the scene's own dialog prefabs to baseDialogs at their
 * DialogType index, creates the scene's controller and fills its inspector fields with freshly
 * made objects. Panel makes a child that can start hidden, and Info makes a player card. The names
 * and texts chosen here are what Host.Look prints and what Host.Click matches.
 */
using NSUListView;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Creates a named child and sets its active flag; an inactive panel stays out of Look and
    /// Click until something activates it.
    /// </summary>
    static GameObject Panel(string name, Transform parent, bool active = true)
    {
        var go = Kit.Obj(name, parent);
        go.SetActive(active);
        return go;
    }

    // A player's card: Name text and DefaultIcon/Icon avatar.
    static GameObject Info(string name, Transform parent, string player)
    {
        var info = Kit.Obj(name, parent);
        Kit.Label("Name", info.transform, player);
        // The avatar sits at DefaultIcon/Icon, one level deeper than the name label.
        Kit.Add<CircleImage>("Icon", Kit.Obj("DefaultIcon", info.transform).transform);
        return info;
    }

    static void Match()
    {
        Services();
        var dc = Canvas(out var canvas);
        // The canvas object gets a Canvas component here, and the board and its background share
        // it.
        var cvs = canvas.gameObject.AddComponent<Canvas>();
        // The dialog's close button reads Resume, and a separate Leave button calls OnExitGame.
        var pause = Kit.Dialog<PauseMatchDialog>("PauseMatchGame", "Leave the match? It counts as a loss.", "Resume");
        Kit.Btn("Leave", pause.transform, "Leave", pause.OnExitGame);
        dc.baseDialogs[(int)DialogType.PauseMatchGame] = pause;
        var mc = Kit.Add<MatchController>("Match", canvas);
        mc.header = Kit.Obj("Header", canvas);
        mc.userIcon = Kit.Add<CircleImage>("MyIcon", canvas).gameObject;
        mc.userName = Kit.Label("MyName", canvas, "Guest");
        mc.userMatch = Kit.Obj("Rival", canvas);
        Kit.Label("Name", mc.userMatch.transform, "Opponent");
        Kit.Add<CircleImage>("Icon", Kit.Obj("Avatar", mc.userMatch.transform).transform);
        var words = Kit.Add<Answer>("Words", canvas);
        words.prefabText = Kit.Prefab<Text>("Word");
        // The word list shows 8 words here, against 5 in the solo play scenes.
        words.SHOW_NUMBER = 8;
        var bg = mc.matchQuestionBg = Kit.Add<MatchQuestionbg>("Board", canvas);
        // The letter board sits under its background, and each references the other; its
        // GridLayoutGroup supplies the cell size that Host.Drag reads.
        var grid = mc.matchQuestion = Kit.Add<MatchQuestion>("Grid", bg.transform);
        grid.gameObject.AddComponent<GridLayoutGroup>();
        grid.prefabText = Kit.Prefab<Text>("Letter");
        grid.answerText = Kit.Label("Selection", canvas);
        grid.cvs = cvs;
        grid.bg = bg;
        bg.line = Kit.Prefab<LineRenderer>("Line").gameObject;
        bg.question = grid.gameObject;
        bg.canvas = cvs;
        bg.matchQuestion = grid;
        var found = Kit.Add<AnimText>("Found", canvas);
        found.gameObject.AddComponent<Text>();
        found.gameObject.AddComponent<Animator>();
        // The found-word text shares the board's selection label.
        found.answerText = grid.answerText;
        Kit.Btn("Pause", canvas, "Pause", mc.OnBack);
        Kit.Btn("Settings", canvas, "Settings", mc.ShowDialogSetting);
    }

    static void MatchResult()
    {
        Services();
        Canvas(out var canvas);
        var r = Kit.Add<MatchGameReultController>("MatchResult", canvas);
        r.ResultDesc = Kit.Label("Result", canvas);
        r.ResultCount = Kit.Label("Tally", canvas);
        r.Player1 = Kit.Obj("Player1", canvas);
        r.Player2 = Kit.Obj("Player2", canvas);
        r.Player1Ico = Kit.Add<CircleImage>("Icon", r.Player1.transform).gameObject;
        r.Player2Ico = Kit.Add<CircleImage>("Icon", r.Player2.transform).gameObject;
        // Each player's name label is placed under that player's icon.
        Kit.Label("Name", r.Player1Ico.transform, "Guest");
        Kit.Label("Name", r.Player2Ico.transform, "Opponent");
        // Only the Next panel starts visible, with Invite, Over and Waiting hidden, so at first
        // "click NewOpponent" reaches the button in Next, because the one under Over is inactive.
        var b1 = (r.Bottom1 = Panel("Invite", canvas, false)).transform;
        Kit.Label("Text", b1, "Your opponent wants a rematch.");
        Kit.Btn("Accept", b1, "Accept", r.AcceptReMatch);
        Kit.Btn("Decline", b1, "Decline", r.SendDeclineReMatch);
        var b2 = (r.Bottom2 = Panel("Next", canvas)).transform;
        Kit.Btn("Rematch", b2, "Rematch", r.RequestReMatch);
        Kit.Btn("NewOpponent", b2, "New Opponent", r.startNewGame);
        var b3 = (r.Bottom3 = Panel("Over", canvas, false)).transform;
        r.declineDesc = Kit.Label("Message", b3, "Your opponent has left.");
        Kit.Btn("NewOpponent", b3, "New Opponent", r.startNewGame);
        r.WartingRegion = Panel("Waiting", canvas, false);
        Kit.Label("Text", r.WartingRegion.transform, "Waiting for your opponent...");
        Kit.Btn("Back", canvas, "Back", r.OnBack);
    }

    static void FightHome()
    {
        Services();
        var dc = Canvas(out var canvas);
        var d = dc.baseDialogs;
        // Both FightHome dialogs have no close button and answer through IntButtons: Continue
        // sends 1 and Close sends 0 to the login dialog, and Use Server sends 0 and Use Device
        // sends 1 to the save conflict dialog.
        var login = Kit.Dialog<FbLoginDialog>("FBLogin", "Log in with Facebook to save your progress and play with friends", null);
        Kit.IntBtn(login, login.transform, "Continue", 1);
        Kit.IntBtn(login, login.transform, "Close", 0);
        d[(int)DialogType.FBLogin] = login;
        var save = Kit.Dialog<SaveConflictDialog>("SaveConflict", "Which progress do you keep?", null);
        save.exitingData = Kit.Obj("Server", save.transform);
        save.newData = Kit.Obj("Device", save.transform);
        string[] names = { "Coins", "Categories", "Wins", "Losses" };
        // Makes eight panels, the first four under Server and the rest under Device, each with a
        // Name label and an empty Text; the panel names repeat on each side, so i = 5 gives Panel
        // (1) under Device named Categories.
        for (int i = 0; i < 8; i++)
        {
            var p = Kit.Obj(i % 4 == 0 ? "Panel" : "Panel (" + i % 4 + ")", (i < 4 ? save.exitingData : save.newData).transform).transform;
            Kit.Label("Name", p, names[i % 4]);
            Kit.Label("Text", p);
        }
        Kit.IntBtn(save, save.transform, "Use Server", 0);
        Kit.IntBtn(save, save.transform, "Use Device", 1);
        d[(int)DialogType.SaveConflict] = save;
        Header(canvas);
        var toast = Kit.Add<Toast>("Toast", canvas);
        toast.message = Kit.Label("Message", toast.transform);
        // The toast's message starts hidden.
        toast.message.gameObject.SetActive(false);
        var fh = Kit.Add<FightHomeController>("FightHome", canvas);
        fh.userIcon = Kit.Add<CircleImage>("Icon", canvas).gameObject;
        fh.userName = Kit.Label("Name", canvas, "Guest");
        var rec = fh.battleInformation = Kit.Add<BattleInformation>("Record", canvas);
        rec.progress = Kit.Add<Image>("Bar", rec.transform);
        rec.progressBarText = Kit.Label("WinRate", rec.transform);
        rec.winCount = Kit.Label("Wins", rec.transform);
        rec.losesCount = Kit.Label("Losses", rec.transform);
        rec.streak = Kit.Label("Streak", rec.transform);
        // The field keeps the button's Text rather than the button, so the controller can change
        // the label.
        fh.loginButton = Kit.Btn("Login", canvas, "Log in", fh.OnLoginFbClick).GetComponentInChildren<Text>();
        Kit.Btn("QuickMatch", canvas, "Quick Match", fh.OnQuickMatch);
        Kit.Btn("PlayWithFriend", canvas, "Play with Friend", fh.PlayWithFriend);
        var friends = Kit.Add<FriendList>("Friends", canvas);
        // The list view shares the Friends object, and each row is copied from the Friend prefab
        // with its Name label.
        var list = friends.listView = friends.gameObject.AddComponent<IUListView>();
        var item = Kit.Prefab<FriendItem>("Friend");
        item.text = Kit.Label("Name", item.transform);
        list.itemPrefab = item.gameObject;
    }

    static void Waiting()
    {
        Services();
        Canvas(out var canvas);
        var w = Kit.Add<WaitingController>("Waiting", canvas);
        // Two player cards sit under an animated Match object; the status label gets a Typewriter,
        // and Retry starts hidden inside the progress panel.
        w.userMatch = Kit.Obj("Match", canvas);
        w.userMatch.AddComponent<Animator>();
        Info("MyInfo", w.userMatch.transform, "Guest");
        Info("RivalInfo", w.userMatch.transform, "Opponent");
        w.matchDescibe = Kit.Label("Status", canvas, "Finding Opponent…").gameObject;
        w.matchDescibe.AddComponent<Engine.Typewriter>();
        w.matchInfo = Kit.Obj("Info", canvas);
        Kit.Add<Image>("PrograssBar", w.matchInfo.transform);
        Kit.Btn("Retry", w.matchInfo.transform, "Retry", w.OnRetryClick).gameObject.SetActive(false);
    }
}
