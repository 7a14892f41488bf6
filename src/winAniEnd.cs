/*
 * Called when a win animation ends; forwards to WinDialog if one exists, otherwise to
 * EndlessWinDialog.
 */
using UnityEngine;

public class winAniEnd : MonoBehaviour
{

    void Start()
    {

    }

    void Update()
    {

    }
    public void setAniEnd() {
        if (WinDialog.instance != null)
        {
            WinDialog.instance.aniEnd();
        }
        else {
            EndlessWinDialog.instance.aniEnd();
        }
    }
    public void aniStart() {
    }
}
