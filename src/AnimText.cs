/*
 * Shows a floating copy of an answer. Each Do… method moves the text from answerText onto this
 * object's Text, tints it and sets the animator's doAnim flag. Update then clears the flag once
 * the "anim" state runs, and blanks the text when the animator is back in "none" with the flag
 * down. The three Do… methods differ only in where the colour comes from.
 */
using UnityEngine;
using UnityEngine.UI;

public class AnimText : MonoBehaviour {

    /// <summary>
    /// Set in Awake, so callers reach whichever AnimText woke last.
    /// </summary>
    public static AnimText instance;
	// Use this for initialization
	void Awake () {
        instance = this;
	}
    public Text answerText;
	// Update is called once per frame
	void Update () {
        Text nowShowText = gameObject.GetComponent<Text>();
        Animator nowAnimator = gameObject.GetComponent<Animator>();
        AnimatorStateInfo stateInfo = nowAnimator.GetCurrentAnimatorStateInfo(0);
        // Clearing doAnim as soon as "anim" runs means each Do… call triggers one pass.
        if (stateInfo.IsName("anim"))
        {
            nowAnimator.SetBool("doAnim", false);
        }
        else if (stateInfo.IsName("none") && !nowAnimator.GetBool("doAnim"))
        {

            nowShowText.text = string.Empty;
        }

    }

    internal void DoAnimtion()
    {
        Text nowShowText = gameObject.GetComponent<Text>();

        nowShowText.text = answerText.text;
        nowShowText.color = Questionbg.GetColor(Questionbg.instance.GetAnswerNumber());
        // answerText is emptied, so from here the text lives only on this animated copy.
        answerText.text = string.Empty;
        Animator nowAnimator = gameObject.GetComponent<Animator>();

        nowAnimator.SetBool("doAnim", true);
    }
    internal void DoEndlessAnimtion()
    {
        Text nowShowText = gameObject.GetComponent<Text>();

        nowShowText.text = answerText.text;
        nowShowText.color = EndlessQuestionBg.GetColor(EndlessQuestionBg.instance.GetAnswerNumber());
        answerText.text = string.Empty;
        Animator nowAnimator = gameObject.GetComponent<Animator>();

        nowAnimator.SetBool("doAnim", true);
    }
    internal void DoMatchAnimtion(bool isSelfDraw)
    {
        Text nowShowText = gameObject.GetComponent<Text>();

        nowShowText.text = answerText.text;
        // true gives a translucent pink (alpha 0.7), false an opaque blue.
        if (isSelfDraw)
        {
            nowShowText.color = new Color(1f, 0.1f, 0.56f, 0.7f);
        }
        else
        {
            nowShowText.color = new Color(0.32f, 0.58f, 1f, 1f);
        }

        answerText.text = string.Empty;
        Animator nowAnimator = gameObject.GetComponent<Animator>();

        nowAnimator.SetBool("doAnim", true);
    }
}
