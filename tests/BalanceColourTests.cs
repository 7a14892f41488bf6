/*
 * Puts a CurrencyBallance next to a Text and expects it to write the balance there, red at 99 and
 * white at 100. The colour updates straight after a credit or a debit, with no further engine
 * step.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// CurrencyBallance shows the balance, red below 100 coins.
public class BalanceColourTests : GameTest
{
    [Fact]
    public void BalanceTurnsRedBelowAHundred()
    {
        CurrencyController.SetBalance(99);
        var text = new GameObject("Coins").AddComponent<Text>();
        text.gameObject.AddComponent<CurrencyBallance>();
        EngineHost.Step(0);
        Assert.Equal(("99", Color.red), (text.text, text.color));
        CurrencyController.CreditBalance(1);
        Assert.Equal(("100", Color.white), (text.text, text.color));
        CurrencyController.DebitBalance(1);
        Assert.Equal(Color.red, text.color);
    }
}
