/*
 * Shows the currency balance as text on this GameObject, red below 100 and white otherwise. It
 * refreshes in Start and on each balance-change event until OnDestroy unsubscribes. The coroutine
 * overload first steps the shown number by one per frame.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class CurrencyBallance : MonoBehaviour
{
	private int Internal = 100;
	// Use this for initialization
	void Start ()
	{
		UpdateBalance ();
		CurrencyController.onBalanceChanged += OnBalanceChanged;
	}

	private void UpdateBalance ()
	{
		int balance = CurrencyController.GetBalance ();
		gameObject.SetText (balance.ToString ());
		if (CurrencyController.GetBalance () < 100) {
			this.gameObject.GetComponent<Text> ().color = Color.red;
		} else {
			this.gameObject.GetComponent<Text> ().color = Color.white;
		}
	}

	private IEnumerator UpdateBalance (int current, int value)
	{
		if (value > 0) {
			// A rise counts at most Internal steps: +250 from 40 shows 41 to 140, then the real
			// balance.
			if (value > Internal)
				value = Internal;
			for (int i = 1; i <= value; i++) {
				gameObject.SetText ((current + i).ToString ());
				yield return null;
			}
		} else {
			// A fall counts at most Internal/2 steps, which is 50.
			if (value < -Internal / 2)
				value = -Internal / 2;

			for (int i = -1; i >= value; i--) {
				gameObject.SetText ((current + i).ToString ());
				yield return null;
			}
		}
		UpdateBalance ();
	}

	void OnBalanceChanged (int current, int value)
	{
		UpdateBalance ();
	}

	void OnDestroy ()
	{
		CurrencyController.onBalanceChanged -= OnBalanceChanged;
	}
}
