/*
 * Records the chosen difficulty, logs a game start, closes the dialog and loads scene 2, with the
 * title showing the current category.
 */
using UnityEngine;
using UnityEngine.UI;

public class DifficultyDialog : Dialog
{
    public static DifficultyDialog instance;

	public GameObject content;

    protected override void Awake()
    {
        base.Awake();
		instance = this;
    }

	protected override void Start()
	{
		base.Start();
		content.SetActive(value: true);
		
		title.GetComponent<Text>().text = GameState.category;
	}

	public void OnButtonClick(int difficulty)
	{
		GameState.difficulty = difficulty;
		StatisticAnalysis.GameStart("First");
		Close();
		CUtils.LoadScene(2);
	}
}
