/*
 * Runs an online match round against the rival recorded in PlayerUtil. Awake loads the player's
 * own Facebook avatar and name. For a rival id starting with "fb" it also loads the rival's avatar
 * and name through the by-id loaders, and in test mode the AI rival's name is shown directly.
 * Start takes the level from ClientManager and loads it into the shared Answer view and this
 * scene's match question views. Play time adds up only while no dialog is open, and the win dialog
 * appears one second after the first completion. Escape opens the match pause dialog instead of
 * the ordinary one.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using Bravivio;
using UnityEngine.SceneManagement;
using Timer = Bravivio.Timer;

public class MatchController : BaseController
{
    private bool isGameComplete;
    public static MatchController instance;
    [HideInInspector]
    public GameSearchLevel gameLevel;
    public GameObject header;
    public GameObject userIcon;
    public Text userName;

    public GameObject userMatch;
    public MatchQuestion matchQuestion;
    public MatchQuestionbg matchQuestionBg;
    [HideInInspector]
    public float gameTime;

    protected override void Awake()
    {
        base.Awake();
        instance = this;
        FacebookController.instance.LoadUserIcon(OnUserIconLoaded);
        FacebookController.instance.LoadUserIdAndName(OnUserIdAndNameLoaded);
        // An empty rival id leaves the rival slot as the scene set it.
        if (!String.IsNullOrEmpty(PlayerUtil.rivalId))
        {
            if (PlayerUtil.rivalId.StartsWith("fb"))
            {
                FacebookController.instance.LoadUserIconById(OnUserIconLoadedById);
                FacebookController.instance.LoadUserIdAndNameById(OnUserIdAndNameLoadedById);
            }
            else
            {

                if (BuildUtil.GetInstance().GetTestMode())
                {

                    // Outside test mode, a rival without an "fb" id gets no name here. In test
                    // mode, only the AI player's name is filled in.
                    if (ClientManager.AI_PLAYER_NAME.Equals(PlayerUtil.rivalName))
                    {
                        // The AI name is already known locally, so the by-id name callback is
                        // called directly instead of through Facebook.
                        OnUserIdAndNameLoadedById(PlayerUtil.rivalName);
                    }
                }
            }
        }
    }

    protected override void Start()
    {
        base.Start();
        gameTime = 0;
        // The level comes from the client connection, so ClientManager must hold the match level
        // before this scene starts.
        gameLevel = ClientManager.Instance.gameLevel;

        Answer.instance.Load(gameLevel);
        matchQuestion.Load(gameLevel);
        matchQuestionBg.Load(gameLevel);
    }
    private void OnUserIconLoaded(Texture texture)
    {
        if (texture != null)
        {
            userIcon.GetComponent<CircleImage>().enabled = true;
            userIcon.GetComponent<CircleImage>().sprite = Sprite.Create(PlayerUtil.Texture2Texture2D(texture), new Rect(0, 0, texture.width, texture.height), new Vector2(0, 0));
        }
    }

    private void OnUserIdAndNameLoaded(string userId, string name)
    {
        if (!string.IsNullOrEmpty(name))
        {
            this.userName.text = name;
        }
    }
    private void OnUserIdAndNameLoadedById(string name)
    {
        if (!string.IsNullOrEmpty(name))
        {
            // The rival's name label is found by the child path Name under userMatch; renaming
            // that child in the scene breaks this lookup.
            userMatch.transform.Find("Name").GetComponent<Text>().text = name;
        }
    }
    private void OnUserIconLoadedById(Texture texture)
    {
        if (texture != null)
        {
            // The rival's avatar sits at Avatar/Icon under userMatch, while the player's own icon
            // is set on userIcon itself.
            CircleImage rivalCircleImage = userMatch.transform.Find("Avatar").transform.Find("Icon").GetComponent<CircleImage>();
            rivalCircleImage.enabled = true;
            rivalCircleImage.sprite = Sprite.Create(PlayerUtil.Texture2Texture2D(texture), new Rect(0, 0, texture.width, texture.height), new Vector2(0, 0));
        }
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
        DialogController.instance.ShowDialog(DialogType.PauseMatchGame, DialogShow.REPLACE_CURRENT);
    }



    private void TimerText()
    {
        if (!DialogController.instance.IsDialogShowing())
        {
            gameTime += Time.deltaTime;
        }
    }

    internal long GetPlayTime()
    {
        return (long)gameTime;
    }
}
