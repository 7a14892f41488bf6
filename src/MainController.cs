/*
 * Runs a single-player round. Start loads the level for GameState's category and difficulty into
 * the answer, question and question-background views, hides the countdown, shows the category as
 * the title, and shows a bottom banner. Play time adds up each frame while no dialog is open, and
 * OnComplete shows the win dialog one second after the first completion.
 */
using UnityEngine;
using UnityEngine.UI;
using Bravivio;
using Timer = Bravivio.Timer;
using System.Threading;
using Stores;
using ZKWCryptoPlayerPrefs;

public class MainController : BaseController
{
    public GameObject howToPlay;
    /// <summary>
    /// This flag guards OnComplete, so repeated completions schedule only one win dialog and one
    /// win sound.
    /// </summary>
    private bool isGameComplete;
    public static MainController instance;
    [HideInInspector]
    public GameSearchLevel gameLevel;
    public GameObject header;

    private Text txtTimer;
    private Image clockImg;
    [HideInInspector]
    public float gameTime;

    protected override void Awake()
    {
        base.Awake();
        instance = this;
    }

    protected override void Start()
    {
        base.Start();
        gameTime = 0;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        gameLevel = Utils.Load(GameState.category, GameState.difficulty);
       
        Answer.instance.Load(gameLevel);
        Question.instance.Load(gameLevel);
        Questionbg.instance.Load(gameLevel);

        // This local header hides the field of the same name and holds the CountDown child, which
        // is set up and then hidden, so this mode shows no countdown.
        Transform header = this.header.GetComponent<RectTransform>().Find("CountDown");
        txtTimer = header.Find("time").GetComponent<Text>();
        clockImg = header.Find("ImageClock").GetComponent<Image>();
        clockImg.sprite = CUtils.GetSprite("Main/ico-time");
        txtTimer.color = new UnityEngine.Color(1, 1, 1);
        header.gameObject.SetActive(false);

        Transform title = this.header.GetComponent<RectTransform>().Find("Title");
        title.gameObject.SetActive(true);
        title.GetComponent<Text>().text = GameState.category;
        BottomBanner.instance.ShowBanner();

    }
    public void ShowDialogSetting()
    {
        DialogController.instance.ShowDialog(DialogType.Settings, DialogShow.REPLACE_CURRENT);
    }

    public void OnComplete()
    {
        if (isGameComplete)
            return;
        isGameComplete = true;

        Timer.Schedule(this, 1.0f, () =>
        {
            DialogController.instance.ShowDialog(DialogType.Win, DialogShow.REPLACE_CURRENT);
            Sound.instance.Play(Sound.Others.Win);
        });
    }
    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (DialogController.instance.IsDialogShowing() == false)
                OnBack();
        }
        TimerText();
    }
    public void OnBack()
    {
        DialogController.instance.ShowDialog(DialogType.Pause, DialogShow.REPLACE_CURRENT);
    }

    private void TimerText()
    {
        if (!DialogController.instance.IsDialogShowing()) {
            // Time stops while pause, settings or any other dialog is open, so GetPlayTime leaves
            // those periods out. It truncates the total, so 12.9 seconds gives 12.
            gameTime += Time.deltaTime;
        }
    }

    internal long GetPlayTime()
    {
        return (long)gameTime;
    }
}
