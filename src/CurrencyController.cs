using System;
using ZKWCryptoPlayerPrefs;

/// <summary>
/// The coin balance, kept with CPlayerPrefs. onBalanceChanged gets the balance before the change
/// and the change.
/// </summary>
public static class CurrencyController
{
    public const int DEFAULT_BALANCE = 100;
    private const string BALANCE = "coin_balance";

    public static event Action<int, int> onBalanceChanged;

    public static int GetBalance()
    {
        return CPlayerPrefs.GetInt(BALANCE, DEFAULT_BALANCE);
    }

    public static void SetBalance(int value)
    {
        int current = GetBalance();
        CPlayerPrefs.SetInt(BALANCE, value);
        if (onBalanceChanged != null)
        {
            onBalanceChanged(current, value - current);
        }
    }

    public static void CreditBalance(int value)
    {
        SetBalance(GetBalance() + value);
    }

    public static void DebitBalance(int value)
    {
        SetBalance(GetBalance() - value);
    }
}
