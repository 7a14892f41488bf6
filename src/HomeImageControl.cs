/*
 * Pulses its object with iTween. showAnim ping-pongs the scale toward 1.2 every 0.2 s and names
 * AnimationEnd, which returns it to 1, as the completion callback. hideAnim clears the Animator's
 * Scaleable flag.
 */
using System.Collections;
using UnityEngine;

public class HomeImageControl : MonoBehaviour
{


    Animator anim;

    private void Start()
    {
        anim = GetComponent<Animator>();
    }

    public void showAnim()
    {
         Hashtable isMoveTo =  new Hashtable();
        isMoveTo.Add("scale", new Vector3(1.2f, 1.2f, 1f));
        isMoveTo.Add("loopType", iTween.LoopType.pingPong);
        isMoveTo.Add("time", 0.2f);
        isMoveTo.Add("oncomplete", "AnimationEnd");
        isMoveTo.Add("oncompletetarget", this.gameObject);
        iTween.ScaleTo(gameObject, isMoveTo);
    }
 
    void AnimationEnd()
    {
        iTween.ScaleTo(gameObject, iTween.Hash("scale", 1f * Vector3.one, "time", 0.2f));
    }

    /// <summary>
    /// anim is fetched in Start, so Start must have run before this is called.
    /// </summary>
    public void hideAnim()
    {
        anim.SetBool("Scaleable", false);
    }
}
