/*
 * Handles two events of the daily reward dialog. OnAnimationEnd swaps the first content panel for
 * the second and third, fills the "Get NX" multiplier text from DailyRewardDialog.random, picks
 * the ad button state and calls addAction. OnDailyClaimClicked starts ClaimEffect. ClaimEffect
 * flies five ruby sprites along a path to the balance and counts the shown reward down as each one
 * leaves. It then records the claim and closes the dialog a second later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DailyRewardEvent : MonoBehaviour {

    public GameObject Content1;
    public GameObject Content2;
    public GameObject Content3;

    public GameObject RubyFly;

    public Transform claimTr;

    // Use this for initialization
    void Start () {
		
	}
    public void OnAnimationEnd() {
        Content1.SetActive(false);
        Content2.SetActive(true);
        Content3.SetActive(true);
        DailyRewardDialog.instance.WatchAd.SetActive(false);
        DailyRewardDialog.instance.UnvaliableAd.SetActive(false);
        // Loading is shown by default; only a reward video that has already loaded switches to
        // Watch Ad. UnvaliableAd stays hidden in both cases.
        DailyRewardDialog.instance.LoadingAd.SetActive(true);
        GameObject.FindGameObjectWithTag("DailyRewardCountText2").GetComponent<UnityEngine.UI.Text>().text = "Get " + DailyRewardDialog.instance.random + "X";
        if (AdController.instance.IsLoadRewardVideoAdSuccess())
        {
            DailyRewardDialog.instance.WatchAd.SetActive(true);
            GameObject.FindGameObjectWithTag("DailyRewardCountText").GetComponent<UnityEngine.UI.Text>().text = "Get " + DailyRewardDialog.instance.random + "X";
            DailyRewardDialog.instance.UnvaliableAd.SetActive(false);
            DailyRewardDialog.instance.LoadingAd.SetActive(false);
        }
        DailyRewardDialog.instance.addAction();

        
    }

    public void OnDailyClaimClicked()
    {
        Sound.instance.PlayButton(Sound.Button.Default);
		StartCoroutine(ClaimEffect());
		
    }


	IEnumerator ClaimEffect() {
		Transform rubyBalance = GameObject.FindWithTag("RubyAddPosition").transform;
		// The path runs from the claim button through a middle point from CUtils.GetMiddlePoint to
		// the balance, giving iTween a curved route.
		Vector3 middlePoint = CUtils.GetMiddlePoint(claimTr.position,rubyBalance.position,-0.4f);
		Vector3[] waypoints = { claimTr.position, middlePoint, rubyBalance.position };
        int lastNum = DailyRewardDialog.instance.ConinCount;

        // The total is split five ways: four flights carry ConinCount / 5, and the last also
        // carries the remainder, so the parts add up to ConinCount. Example: 23 gives 4, 4, 4, 4
        // and 7, and the label reads 19, 15, 11, 7, then 0.
        for (int i = 0; i < 5; i++)
        {
			GameObject gameObj = Instantiate(this.RubyFly);
			gameObj.SetActive(true);
			gameObj.transform.position = waypoints[0];
			gameObj.transform.localScale = 0.3f * Vector3.one;
            if (i == 4)
            {
                Debug.Log("oncompleteparams..." + DailyRewardDialog.instance.ConinCount);
                // The share is passed as oncompleteparams to the OnMoveComplete callback, which
                // runs when that sprite finishes its path.
                iTween.MoveTo(gameObj, iTween.Hash("path", waypoints, "speed", 20, "oncomplete", "OnMoveComplete", "oncompleteparams", DailyRewardDialog.instance.ConinCount/5 + DailyRewardDialog.instance.ConinCount % 5));
                lastNum -= DailyRewardDialog.instance.ConinCount / 5 + DailyRewardDialog.instance.ConinCount % 5;
                DailyRewardDialog.instance.CoinCount.text = "+" + lastNum;
            }
            else
            {
                iTween.MoveTo(gameObj, iTween.Hash("path", waypoints, "speed", 20, "oncomplete", "OnMoveComplete", "oncompleteparams", DailyRewardDialog.instance.ConinCount / 5));
                lastNum -= DailyRewardDialog.instance.ConinCount / 5;
                DailyRewardDialog.instance.CoinCount.text = "+" + lastNum;
            }
            iTween.ScaleTo(gameObj, iTween.Hash("scale", 0.2f * Vector3.one, "time", 0.5f));

            yield return new WaitForSeconds(0.1f);
        }		

        // The claim is recorded once all five sprites have launched, about 0.5 s in, not when they
        // land.
        CUtils.SetCurrentDailyRewardTime();
        CUtils.SetDailyRewardEd();

        // The dialog closes one second after the last launch.
        Timer.Schedule(this, 1f, () =>
        {
            DialogController.instance.CloseDialog(DialogType.DailyReward);
        });
    }

	
}
