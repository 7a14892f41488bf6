/*
 * Remove-ads prompt whose button swaps it for the shop dialog; the Close and Show overrides only
 * defer to the base dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class RemoveAdDialog : Dialog
{
	public static RemoveAdDialog instance;

	public GameObject Content;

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

	public override void Close()
	{
		base.Close();
	}

	public override void Show()
	{
		base.Show();
	}
	
	public void OnRemoveButtonClick()
	{
        Sound.instance.PlayButton(Sound.Button.Default);
		DialogController.instance.ShowDialog(DialogType.Shop, DialogShow.REPLACE_CURRENT);
	}
}
