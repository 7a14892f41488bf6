/*
 * Image whose ShowAnim starts an endless iTween ping-pong that scales it to 1.2 and back every 0.5
 * s. AnimationEnd tweens it back to scale 1 over 0.5 s.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class HomeImage : Image
{


    public void ShowAnim()
    {
        var isMoveTo = new Hashtable();
        isMoveTo.Add("scale", new Vector3(1.2f, 1.2f, 1f));
        isMoveTo.Add("loopType", iTween.LoopType.pingPong);
        isMoveTo.Add("time", 0.5f);



        iTween.ScaleTo(gameObject, isMoveTo);
        isMoveTo.Add("oncomplete", "AnimationEnd");
        isMoveTo.Add("oncompletetarget", gameObject);
    }

    void AnimationEnd()
    {
        iTween.ScaleTo(gameObject, iTween.Hash("scale", 1f * Vector3.one, "time", 0.5f));
    }
}
