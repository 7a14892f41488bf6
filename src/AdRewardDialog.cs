/*
 * Reward dialog that shows a ruby amount and, on claim, flies five ruby sprites from the claim
 * button to the ruby balance while counting the label down, then closes itself a second later.
 * SetCoinCount must run before the claim so the split uses the right amount.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class AdRewardDialog : Dialog
{
	public static AdRewardDialog instance;

	public GameObject RubyFly;

	public Transform claimTr;

	public Text CoinCount;

	private int rewardNum;

	/// <summary>
	/// Cleared on the first claim, so later clicks start a coroutine that does nothing.
	/// </summary>
	private bool tag;

	protected override void Start()
	{
		base.Start();
		tag = true;
	}

	protected override void Awake()
	{
		base.Awake();
		instance = this;
	}

	public void SetCoinCount(int coinCount)
	{
		CoinCount.text = "+" + coinCount;
		rewardNum = coinCount;
	}

    public void OnDailyClaimClicked()
    {
		Sound.instance.PlayButton(Sound.Button.Default);
		StartCoroutine(ClaimEffect());
	}

	private IEnumerator ClaimEffect()
	{
		if (tag)
		{
			tag = false;
			Transform balance = GameObject.FindWithTag("RubyBalance").transform;
			Transform rubyBalance = balance.Find("Ruby").transform;
			Vector3 middlePoint = CUtils.GetMiddlePoint(claimTr.position, rubyBalance.position, -0.4f);
			Vector3[] waypoints = new Vector3[3]
			{
				claimTr.position,
				middlePoint,
				rubyBalance.position
			};
			int lastNum = rewardNum;
			for (int i = 0; i < 5; i++)
			{
				GameObject gameObj = Instantiate(RubyFly);
				gameObj.SetActive(value: true);
				gameObj.transform.position = waypoints[0];
				gameObj.transform.localScale = 0.3f * Vector3.one;
				if (i == 4)
				{
					// The last fly also carries the remainder so the five shares sum to rewardNum:
					// for 23, four carry 4 and this one 4+3=7, and the label ends at +0.
					iTween.MoveTo(gameObj, iTween.Hash("path", waypoints, "speed", 20, "oncomplete", "OnMoveComplete", "oncompleteparams", rewardNum / 5 + rewardNum % 5));
					lastNum -= rewardNum / 5 + rewardNum % 5;
					CoinCount.text = "+" + lastNum;
				}
				else
				{
					iTween.MoveTo(gameObj, iTween.Hash("path", waypoints, "speed", 20, "oncomplete", "OnMoveComplete", "oncompleteparams", rewardNum / 5));
					lastNum -= rewardNum / 5;
					CoinCount.text = "+" + lastNum;
				}
				iTween.ScaleTo(gameObj, iTween.Hash("scale", 0.2f * Vector3.one, "time", 0.5f));
				yield return new WaitForSeconds(0.1f);
			}
			Timer.Schedule(this, 1f, delegate
			{
				DialogController.instance.CloseDialog(DialogType.RewardAd);
			});
		}
	}
}
