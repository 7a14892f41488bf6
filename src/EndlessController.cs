/*
 * Runs the endless game mode. On start it loads a level for the current category and difficulty
 * into the answer, background and question views, then counts a server-configured time limit down
 * each frame. The countdown pauses while a dialog is showing or the question is animating, while
 * gameTime adds up play time. addTime extends the clock and recolors the timer the same way the
 * per-frame path does. When time first runs out with a rewarded video loaded, a TimeUp dialog
 * appears and setCheckTimer must be called to resume. Otherwise the EndlessWin dialog ends the
 * run.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class EndlessController : BaseController {
    /// <summary>
    /// Assigned in Awake so other scripts can reach the live controller; it holds whichever
    /// instance woke last.
    /// </summary>
    public static EndlessController instance;

    [HideInInspector]
    public GameSearchLevel gameLevel;

    public GameObject howToPlay;
    public GameObject header;

    Text txtTimer;
    Image progressBar;
    Image clockImg;
    /// <summary>
    /// Time of the last warning tick sound; TimerText compares against it so the tick plays at most
    /// about once per second.
    /// </summary>
    public DateTime lastPlayTime;
    public float timeUptimeValue;
    /// <summary>
    /// Full time limit, used as the fill denominator: with a limit of 60 and 15 seconds left, the
    /// bar is 0.25 full.
    /// </summary>
    float totalTime;
    float warningTimeValue;
    bool checkTimer;

    [HideInInspector]
    public float gameTime = 0;

    private bool isGameComplete = false;
    private bool firstShowTimeUp = false;

    protected override void Awake() {
        base.Awake();
        instance = this;
    }

    // Use this for initialization
    protected override void Start() {
        base.Start();
        gameTime = 0;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        // loadSource must run first because loadQuestion reads the gameLevel it assigns.
        loadSource();
        loadQuestion();

        timeUptimeValue = ServerConfigManager.GetInstance().getTimeUpValue();
        totalTime = ServerConfigManager.GetInstance().getTimeUpValue();
        warningTimeValue = ServerConfigManager.GetInstance().getWarningTimeValue();

        // The header needs a CountDown child holding time and ImageClock, and a Panel holding
        // ProgressBar; if any is missing, Find returns null and the lookups below throw.
        Transform countDown = this.header.GetComponent<RectTransform>().Find("CountDown");
        Transform panel = this.header.GetComponent<RectTransform>().Find("Panel");
        progressBar = panel.Find("ProgressBar").GetComponent<Image>();
        txtTimer = countDown.Find("time").GetComponent<Text>();
        clockImg = countDown.Find("ImageClock").GetComponent<Image>();
        clockImg.sprite = CUtils.GetSprite("Main/ico-time");

        txtTimer.color = new Color(1, 1, 1);

        txtTimer.text = TimeUtil.FormatTimeToMMSS(timeUptimeValue);
        progressBar.type = Image.Type.Filled;
        progressBar.fillMethod = Image.FillMethod.Horizontal;
        progressBar.fillOrigin = 0;
        progressBar.fillAmount = 1;
        firstShowTimeUp = true;
        BottomBanner.instance.ShowBanner();
        // Turned on last so TimerText never runs the countdown before the timer UI references are
        // assigned.
        checkTimer = true;
    }

    public void setCheckTimer() {
        this.checkTimer = true;
    }

    // Load source
    public void loadSource() {
        gameLevel = Bravivio.Utils.Load(GameState.category, GameState.difficulty);

        EndlessAnswer.instance.Load(gameLevel);
        EndlessQuestionBg.instance.Load(gameLevel);
    }

    // Load question
    public void loadQuestion() {
        EndlessQuestion.instance.Load(gameLevel);
    }

    public void ShowDialogSetting() {
        DialogController.instance.ShowDialog(DialogType.Settings, DialogShow.REPLACE_CURRENT);
    }

    // On Complete, show win dialog
    public void OnComplete() {
        // Repeated completion calls schedule only one Win dialog, shown one second later.
        if (isGameComplete) return;
        isGameComplete = true;
        Timer.Schedule(this, 1, () => {
            DialogController.instance.ShowDialog(DialogType.Win, DialogShow.REPLACE_CURRENT);
            Sound.instance.Play(Sound.Others.Win);
        });
    }

    void Update() {
        if (Input.GetKeyDown(KeyCode.Escape) && !DialogController.instance.IsDialogShowing()) {
            OnBack();
        }
        TimerText();
    }

    public void OnBack() {
        DialogController.instance.ShowDialog(DialogType.Pause, DialogShow.REPLACE_CURRENT);
    }

    public void addTime(int sec) {
        // A remaining time below zero blocks any further change; a negative sec can push it there.
        if (timeUptimeValue < 0) {
            return;
        }
        timeUptimeValue += sec;
        // Adding past the limit gives a ratio above 1, which Unity clamps to a full bar.
        progressBar.fillAmount = timeUptimeValue / totalTime;
        txtTimer.text = TimeUtil.FormatTimeToMMSS(timeUptimeValue);
        if (timeUptimeValue >= 0) {
            if (timeUptimeValue <= warningTimeValue) {
                clockImg.sprite = CUtils.GetSprite("Main/ico-time-red");
                txtTimer.color = new Color(252f / 255, 56f / 255, 80f / 255);
                progressBar.color = new Color(252f / 255, 56f / 255, 80f / 255);

            } else {
                clockImg.sprite = CUtils.GetSprite("Main/ico-time");
                txtTimer.color = new Color(1, 1, 1);
                progressBar.color = new Color(126f / 255, 102f / 255, 1);
            }
        }
    }

    void TimerText() {
        if (DialogController.instance.IsDialogShowing() || EndlessQuestion.instance.disAni || EndlessQuestion.instance.showAni)
            return;
        // Play time keeps growing even while the countdown is switched off.
        gameTime += Time.deltaTime;
        if (!this.checkTimer) {
            return;
        }
        timeUptimeValue -= Time.deltaTime;
        if (timeUptimeValue >= 0) {
            if (timeUptimeValue <= warningTimeValue) {
                clockImg.sprite = CUtils.GetSprite("Main/ico-time-red");
                txtTimer.color = new Color(252f / 255, 56f / 255, 80f / 255);
                progressBar.color = new Color(252f / 255, 56f / 255, 80f / 255);
                TimeSpan endTime = DateTime.Now.Subtract(lastPlayTime);
                if (endTime.TotalSeconds >= 1) {
                    lastPlayTime = DateTime.Now;
                    Sound.instance.Play(Sound.Others.Music_5);
                }

            } else {
                clockImg.sprite = CUtils.GetSprite("Main/ico-time");
                txtTimer.color = new Color(1, 1, 1);
                progressBar.color = new Color(126f / 255, 102f / 255, 1);
            }
            txtTimer.text = TimeUtil.FormatTimeToMMSS(timeUptimeValue);
            progressBar.fillAmount = timeUptimeValue / totalTime;
        } else {
            // This runs once per run-out, since the countdown stays off until setCheckTimer turns
            // it back on.
            checkTimer = false;
            // Clamping to zero rather than leaving a negative value lets addTime's guard accept
            // time granted after the TimeUp dialog.
            timeUptimeValue = 0;
            // The TimeUp offer is shown once per run and only if a rewarded video has loaded; a
            // second run-out goes straight to EndlessWin.
            if (firstShowTimeUp && AdController.instance.IsLoadRewardVideoAdSuccess()) {
                firstShowTimeUp = false;
                DialogController.instance.ShowDialog(DialogType.TimeUp, DialogShow.REPLACE_CURRENT);
            } else {
                BottomBanner.instance.DestroyBanner();
                DialogController.instance.ShowDialog(DialogType.EndlessWin, DialogShow.REPLACE_CURRENT);
            }
        }
    }
    /// <summary>
    /// Truncates to whole seconds, so 12.9 seconds of play reports 12.
    /// </summary>
    internal long GetPlayTime() {
        return (long)gameTime;
    }
}
