/*
 * Time-up dialog for endless play: one choice ends the run with the win dialog, the other plays a
 * rewarded video through a nested callback that adds 30 seconds on reward or falls back to the win
 * dialog if the ad closes unrewarded.
 */
using UnityEngine;
using UnityEngine.UI;

public class TimeUpDialog : Dialog
{
    public static TimeUpDialog instance;

    public GameObject Content;

	public Image image;

	public bool isReward;

	public bool isClose;

	private CallBack addTimeCallBack = new CallBack();

    protected override void Awake()
    {
        base.Awake();
		instance = this;
    }

	protected override void Start()
	{
		base.Start();
		
		Content.SetActive(value: true);
	}

	public void OnButtonClick(int type)
	{
		if (type == 0)
		{
			BottomBanner.instance.DestroyBanner();
			DialogController.instance.ShowDialog(DialogType.EndlessWin, DialogShow.REPLACE_CURRENT);
		}
		else if (type == 1)
		{
			OpenRewardAD();
			// Both flags are reset so each callback method acts at most once per video.
			isReward = false;
			isClose = false;
			Close();
		}
	}

	public void OpenRewardAD()
	{
		AdController.instance.ShowRewardVideoAd();
		AdController.instance.setAddTimeCallBack(addTimeCallBack);
	}

	public class CallBack : AddTimeCallBack
	{
		public CallBack()
		{
		}

		public void reward()
		{
			// Reads the flags through the static instance, since the callback holds no reference
			// to the dialog.
			if (!instance.isReward)
			{
				EndlessController.instance.addTime(30);
				EndlessController.instance.setCheckTimer();
				AdController.instance.setAddTimeCallBack(null);
				instance.isReward = true;
			}
		}

		public void onAdClose(bool isReward)
		{
			if (!instance.isClose)
			{
				if (!isReward)
				{
					BottomBanner.instance.DestroyBanner();
					DialogController.instance.ShowDialog(DialogType.EndlessWin, DialogShow.REPLACE_CURRENT);
				}
				AdController.instance.setAddTimeCallBack(null);
				instance.isClose = true;
			}
		}
	}

	public interface AddTimeCallBack
	{
		void reward();

		void onAdClose(bool isReward);
	}
}
