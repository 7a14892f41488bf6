using UnityEngine;

public class RateDialog : YesNoDialog
{
	public override void OnYesClick()
	{
		base.OnYesClick();
        // Runs after the base yes handling, then calls CUtils.RateGame.
        CUtils.RateGame();
	}

	public override void OnNoClick()
	{
		base.OnNoClick();
	}
}
