/*
 * Shows a dialog for unlocking the current category. Start fills it from the category named by
 * GameState.category, and below 500 coins it swaps in a not-enough-coins message with Claim hidden
 * and Cancel shown. Confirming plays a click, closes the dialog and then calls the callback stored
 * in UnlockConfirmed.
 */
using Firebase.Analytics;
using System;
using UnityEngine;
using UnityEngine.UI;

public class UnLocakDialog : Dialog
{
	/// <summary>
	/// Set in Awake, so it refers to the most recently awakened dialog.
	/// </summary>
	public static UnLocakDialog instance = null;
    public GameObject Content;
    private CategoryData categoryData;
    private FBNativeAdBridgeCallback unlockConfirmed;

    public delegate void FBNativeAdBridgeCallback();
    public FBNativeAdBridgeCallback UnlockConfirmed { set { unlockConfirmed = value; } internal get { return unlockConfirmed; } }
    protected override void Awake()
	{
		base.Awake ();
		instance = this;
    }
    protected override void Start()
    {
        base.Start();
        // Matches by exact name, and the lines after read the match's fields, so a category with
        // that name must exist.
        categoryData = CategoryContorller.instance.catagoryList.Find(data => data.name.Equals(GameState.category));
        Content.SetActive(true);
        Content.transform.Find("Icon").GetComponent<Image>().sprite = CUtils.GetSprite(categoryData.lockedIcon);
        Content.transform.Find("Title").GetComponent<Text>().text = categoryData.name;
        // A balance of exactly 500 fails this check, so the unlock layout stays.
        if (CurrencyController.GetBalance() < 500)
        {
            Content.transform.Find("Content").GetComponent<Text>().text = "You don't have enough coins to unlock this category.";
            Content.transform.Find("Claim").gameObject.SetActive(false);
        Content.transform.Find("Cancel").gameObject.SetActive(true);
        }

    }
    public override void Close()
    {
        base.Close();
    }
    public override void Show()
    {
        base.Show();
    }

    public void OnConfirmClick()
    {
        Sound.instance.PlayButton(Sound.Button.Default);
        Close();
        // Runs after Close; UnlockConfirmed must be assigned first, or invoking it throws.
        UnlockConfirmed();
    }
}
