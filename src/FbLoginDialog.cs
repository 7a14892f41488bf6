/*
 * A Facebook login prompt: type 0 (the close button) dismisses it, and any other type starts a
 * Facebook login.
 */
using UnityEngine;

public class FbLoginDialog : Dialog
{
    protected override void Awake()
    {
        base.Awake();

    }

    protected override void Start()
    {
        base.Start();
    }

    public void OnButtonClick(int type)
    {
        //type == 1:确定按钮；type == 0：叉号
        if(type == 0)
        {
            Close();
        }else
        {
            FacebookController.instance.LoginFacebook();
        }
    }
}
