using UnityEngine;
using UnityEngine.UI;
public class RubyFly : MonoBehaviour
{

    public Animator rubyBulanceAnim;
    /// <summary>
    /// 飞行结束
    /// </summary>
    public void OnMoveComplete(int ballcance)
    {
        iTween.ScaleTo(this.gameObject, Vector3.zero, 0.15f);
        Destroy(this.gameObject, 0.2f);
        if (ballcance > 0)
        {
            CurrencyController.CreditBalance(ballcance);
        }
        Debug.Log("OnMoveComplete..." + ballcance);
    }
}
