/*
 * Lets the player pick a mode: -1 selects mode 0 and opens the difficulty dialog once this one has
 * finished closing, while -2 selects mode 1 and loads scene 3 directly.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameModeDialog : Dialog
{
    public static GameModeDialog instance;

	public GameObject Content;

	protected override void Awake()
	{
		base.Awake();
		instance = this;
	}

	protected override void Start()
    {
        base.Start();

		title.GetComponent<Text>().text = GameState.category;
	}

	public void OnButtonClick(int difficulty) {
		Sound.instance.PlayButton(Sound.Button.Default);
		if (difficulty == -1) {
			GameState.gameMode = 0;
			Close();
			onDialogCompleteClosed += OnCloseCompleted;
		}
		else if(difficulty == -2) {
			GameState.gameMode = 1;

			StatisticAnalysis.GameStart("First");

			Close();
			CUtils.LoadScene(3);
		}
	}

	public void OnCloseCompleted()
	{
		// Unsubscribes first so the handler runs only once per close.
		onDialogCompleteClosed -= OnCloseCompleted;
		DialogController.instance.ShowDialog(DialogType.Difficulty, DialogShow.REPLACE_CURRENT);
	}
}
