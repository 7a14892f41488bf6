/*
 * Ends a flying reward icon: it shrinks over 0.15 s, is destroyed at 0.2 s, and any positive coin
 * count is credited.
 */
using UnityEngine;
using UnityEngine.UI;
public class RubyFly : MonoBehaviour
{

    public Animator rubyBulanceAnim;
    /// <summary>
    /// 飞行结束
    /// </summary>
    public void OnMoveComplete(int coins)
    {
        iTween.ScaleTo(this.gameObject, Vector3.zero, 0.15f);
        Destroy(this.gameObject, 0.2f);
        if (coins > 0)
        {
            CurrencyController.CreditBalance(coins);
        }
        Debug.Log("OnMoveComplete..." + coins);
    }
}
