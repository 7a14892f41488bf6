/*
 * Shows a reward amount and, on close, credits the balance with whatever number amountText holds.
 */
using UnityEngine;
using UnityEngine.UI;
public class RewardedVideoDialog : Dialog
{
	public Text amountText;

	public Text messageText;

	public void SetAmount(int amount)
	{
		amountText.text = amount.ToString();
		messageText.text = string.Format(messageText.text, amount);
	}

	public void Claim()
	{

		Close();
		Sound.instance.PlayButton(Sound.Button.Default);
	}


	public override void Close()
	{
		base.Close();
        CurrencyController.CreditBalance(int.Parse(amountText.text));
	}
}
