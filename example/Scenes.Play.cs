// Scene builders for solo play (Main) and endless play (Endless), with the dialogs only they show.
using System;
using Bravivio;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

// The win dialogs' opening clip: its end event calls winAniEnd.setAniEnd.
public class PlayWinClip : MonoBehaviour
{
    void Start()
    {
        // Calls setAniEnd one second after the dialog starts, in place of the clip's end event;
        // this needs winAniEnd on the same object, which PlayWin adds.
        Timer.Schedule(this, 1f, GetComponent<winAniEnd>().setAniEnd);
    }
}

// The hint clip: drives Hint.hintValue while the Animator's doHint is on.
public class PlayHintClip : MonoBehaviour
{
    void Update()
    {
        // Each frame, while doHint is set, hintValue ramps from 0.1 to 0.9 once a second (at
        // Time.time 2.25 it is 0.3); otherwise it is 0. Hint and Animator must sit on this object.
        GetComponent<Hint>().hintValue = GetComponent<Animator>().GetBool("doHint") ? 0.1f + 0.8f * (Time.time % 1) : 0;
    }
}

public static partial class Scenes
{
    /// <summary>
    /// Binds a parameterless method, found by name, to target for types known here only through a
    /// base class; CreateDelegate throws when no such method exists.
    /// </summary>
    static UnityAction PlayCall(object target, string method)
    {
        return (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), target, method);
    }

    // What both play scenes hold: the dialogs, the coin header, the top bar, the banner, the board, the hints.
    // The board's classes differ by mode but share their field names.
    static DialogController PlayScene<TBg, TQ, TA, TC>(bool endless, out dynamic bg, out dynamic q, out dynamic a)
        where TBg : Component where TQ : Component where TA : Component where TC : BaseController
    {
        // bg, q and a come back as dynamic, so the fields set on them here and in MainScene and
        // Endless resolve by name at run time, and a name missing from the type throws when the
        // scene is built.
        Services();
        var dc = Canvas(out var canvas);
        // Reuses a Canvas component if the canvas object already has one.
        var cvs = canvas.GetComponent<Canvas>() ?? canvas.gameObject.AddComponent<Canvas>();
        // Pause has no close button: Resume sends 0 and Quit sends 1.
        var pause = Kit.Dialog<PauseDialog>("Pause", "Paused", null);
        pause.image = Kit.Add<Image>("Icon", pause.transform);
        Kit.IntBtn(pause, pause.transform, "Resume", 0);
        Kit.IntBtn(pause, pause.transform, "Quit", 1);
        dc.baseDialogs[(int)DialogType.Pause] = pause;
        Header(canvas);
        var bar = Kit.Obj("Bar", canvas);
        var countDown = Kit.Obj("CountDown", bar.transform).transform;
        Kit.Label("time", countDown);
        Kit.Add<Image>("ImageClock", countDown);
        // Endless puts a progress bar in the top bar; Main gets a hidden Title label instead.
        if (endless)
        {
            Kit.Add<Image>("ProgressBar", Kit.Obj("Panel", bar.transform).transform);
        }
        else
        {
            Kit.Label("Title", bar.transform).gameObject.SetActive(false);
        }
        Kit.Add<BottomBanner>("Banner", canvas);
        var bgc = Kit.Add<TBg>("QuestionBg", canvas);
        var grid = Kit.Add<TQ>("Question", bgc.transform);
        grid.gameObject.AddComponent<GridLayoutGroup>();
        // bg and q are assigned before any field is set through them.
        bg = bgc;
        q = grid;
        q.prefabText = Kit.Prefab<Text>("Char");
        q.answerText = Kit.Label("AnswerText", canvas);
        q.cvs = cvs;
        bg.line = Kit.Prefab<LineRenderer>("Line").gameObject;
        bg.question = grid.gameObject;
        bg.canvas = cvs;
        a = Kit.Add<TA>("Answer", canvas);
        a.prefabText = Kit.Prefab<Text>("Word");
        a.SHOW_NUMBER = 5;
        var anim = Kit.Add<Text>("AnimText", canvas).gameObject;
        anim.AddComponent<Animator>();
        anim.AddComponent<AnimText>().answerText = q.answerText;
        var hint = Kit.Add<Hint>("Hint", canvas);
        hint.gameObject.AddComponent<Animator>();
        hint.gameObject.AddComponent<PlayHintClip>();
        hint.lineHint = Kit.Add<LineRenderer>("HintLine", hint.transform);
        hint.questionBg = bgc.gameObject;
        // Both hint buttons call one highlight method, chosen once by mode, passing 0 for the
        // first button and 1 for the second; the background and the hint component hold the same
        // two buttons.
        UnityAction<int> use = endless ? hint.HightLightTextEndless : hint.HightLightText;
        bg.hintButton1 = hint.hintButton1 = Kit.Btn("Hint1", hint.transform, "60", () => use(0));
        bg.hintButton2 = hint.hintButton2 = Kit.Btn("Hint2", hint.transform, "30", () => use(1));
        // The number labels are looked up with inactive children included.
        hint.hintNumber1 = hint.hintButton1.GetComponentInChildren<Text>(true);
        hint.hintNumber2 = hint.hintButton2.GetComponentInChildren<Text>(true);
        // The controller is named by mode, and its header is the top bar, not the coin header.
        Component cc = Kit.Add<TC>(endless ? "EndlessController" : "MainController", canvas);
        dynamic c = cc;
        c.header = bar;
        c.howToPlay = Kit.Obj("HowToPlay", canvas);
        c.howToPlay.SetActive(false);
        Kit.Btn("Pause", canvas, "Pause", PlayCall(cc, "OnBack"));
        Kit.Btn("Settings", canvas, "Settings", PlayCall(cc, "ShowDialogSetting"));
        return dc;
    }

    // The parts that WinDialog and EndlessWinDialog share (same field and method names).
    static Dialog PlayWin<T>(string name, string title) where T : Dialog
    {
        var d = Kit.Dialog<T>(name, title, null);
        var t = d.transform;
        // Either win dialog type is filled through dynamic, so the same field names work on both.
        dynamic w = d;
        w.imageCatagory = Kit.Add<Image>("Icon", t);
        Kit.Add<Image>("Coin", t).transform.localPosition = new Vector3(0, -1, 0);
        w.TextCoinShow = Kit.Label("Coins", t).gameObject;
        w.currentModel = Kit.Label("Mode", t).gameObject;
        w.currentRecord = Kit.Label("Record", t).gameObject;
        w.bestRecord = Kit.Label("Best", t).gameObject;
        w.buttonPlayAgin = Kit.Btn("PlayAgain", t, "Play Again", PlayCall(d, "OnButtonPlayAginClick")).gameObject;
        w.ButtonBack = Kit.Btn("Back", t, "Back", PlayCall(d, "OnButtonBackClick")).gameObject;
        // The reward-ad offer starts hidden, with its Watch and No thanks buttons inside.
        var ad = Kit.Obj("RewardAd", t);
        w.rewardAd = ad;
        w.rewardText = Kit.Label("Offer", ad.transform).gameObject;
        Kit.Btn("Watch", ad.transform, "Watch", PlayCall(d, "OpenRewardAD"));
        Kit.Btn("NoThanks", ad.transform, "No thanks", PlayCall(d, "CloseRewardAdWindow"));
        ad.SetActive(false);
        w.RubyFly = Kit.Prefab<RubyFly>("RubyFly").gameObject;
        d.gameObject.AddComponent<winAniEnd>();
        d.gameObject.AddComponent<PlayWinClip>();
        return d;
    }

    static void MainScene()
    {
        var dc = PlayScene<Questionbg, Question, Answer, MainController>(false, out var bg, out var q, out var a);
        // The main board's Question1 points at the board's own transform.
        q.Question1 = q.transform;
        // The selection label gets a ChooseContorller with an underline line and its own Animator.
        var choose = q.answerText.gameObject.AddComponent<ChooseContorller>();
        choose.backImage = Kit.Add<LineRenderer>("Underline", q.answerText.transform).gameObject;
        choose.animator = q.answerText.gameObject.AddComponent<Animator>();
        dc.baseDialogs[(int)DialogType.Win] = PlayWin<WinDialog>("Win", "");
    }

    static void Endless()
    {
        var dc = PlayScene<EndlessQuestionBg, EndlessQuestion, EndlessAnswer, EndlessController>(true, out var bg, out var q, out var a);
        // The endless board, its background and the answer list each point at their own transform.
        q.Question = q.transform;
        bg.QuestionBg = bg.transform;
        a.Answer = a.transform;
        // The time-up offer sends 1 for Watch and 0 for No thanks.
        var up = Kit.Dialog<TimeUpDialog>("TimeUp", "Time's up!", null);
        up.image = Kit.Add<Image>("Icon", up.transform);
        up.Content = Kit.Obj("Content", up.transform);
        Kit.Label("Offer", up.Content.transform, "Watch a video for 30 more seconds?");
        Kit.IntBtn(up, up.Content.transform, "Watch", 1);
        Kit.IntBtn(up, up.Content.transform, "No thanks", 0);
        dc.baseDialogs[(int)DialogType.TimeUp] = up;
        dc.baseDialogs[(int)DialogType.EndlessWin] = PlayWin<EndlessWinDialog>("EndlessWin", "Result");
    }
}
