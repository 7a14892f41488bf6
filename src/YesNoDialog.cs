using System;

/// <summary>
/// A dialog with a yes and a no button; either runs its handler, if any, and closes the dialog.
/// </summary>
public class YesNoDialog : Dialog
{
    public Action onYesClick;
    public Action onNoClick;

    public virtual void OnYesClick()
    {
        Sound.instance.PlayButton(Sound.Button.Default);
        if (onYesClick != null)
        {
            onYesClick();
        }
        Close();
    }

    public virtual void OnNoClick()
    {
        Sound.instance.PlayButton(Sound.Button.Default);
        if (onNoClick != null)
        {
            onNoClick();
        }
        Close();
    }
}
