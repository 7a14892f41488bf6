/*
 * Draws an underline beneath a UI Text. ModifyMesh runs when the graphic's mesh is rebuilt: it
 * measures the bounding box of the text's vertices and shifts it toward parent-space coordinates
 * in rect. OnGUI uses rect.width to place a two-point LineRenderer on backImage, 4 units below the
 * transform, coloured from the Questionbg palette. It clears the line when the text is empty.
 * DoAnimtion shakes the text through the jitter flag, and StopAnimtion, scheduled 0.8 s later,
 * clears the flag and the text.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ChooseContorller : BaseMeshEffect
{
    public static ChooseContorller instance;
    // Use this for initialization
    void Awake () {
        instance = this;
	}
    public GameObject backImage;
    public override void ModifyMesh(VertexHelper vh) {
        if (!IsActive()) {
            return;
        }
        // Sentinels: any real vertex beats plus or minus 1,000,000, so an empty mesh leaves min
        // above max and a negative size.
        var min_x = 1000000f;
        var min_y = 1000000f;
        var max_x = -1000000f;
        var max_y = -1000000f;
        var verList = new List<UIVertex>();
        vh.GetUIVertexStream(verList);

        foreach (var ver in verList) {
            var position = ver.position;
            if (min_x > position.x) {
                min_x = position.x;
            }
            if (min_y > position.y) {
                min_y = position.y;
            }
            if (max_x < position.x) {
                max_x = position.x;
            }
            if (max_y < position.y) {
                max_y = position.y;
            }
        }

        rect = new Rect(min_x, min_y, max_x-min_x , max_y-min_y);
        var rectTran = GetComponent<RectTransform>();
        // Vertex positions are relative to the pivot, and adding pivot times size makes them
        // relative to the rect's lower-left corner; e.g. pivot 0.5 on a 200-wide rect adds 100.
        rect.x = rect.x + rectTran.pivot.x * rectTran.rect.size.x ;
        rect.y = rect.y + rectTran.pivot.y * rectTran.rect.size.y;

        var parentSize = transform.parent.gameObject.GetComponent<RectTransform>().rect.size;
        // offsetMin plus anchorMin times parent size then moves the box into the parent's
        // lower-left frame.
        rect.x = rect.x + rectTran.offsetMin.x + rectTran.anchorMin.x * parentSize.x;
        rect.y = rect.y + rectTran.offsetMin.y + rectTran.anchorMin.y * parentSize.y;

    }


    private void OnGUI()
    {
        LineRenderer line = backImage.GetComponent<LineRenderer>();
        Text text = gameObject.GetComponent<Text>();
        if (text.text.Length > 0)
        {
            // Only rect.width is used here. The line is centred on the transform position, so
            // width 120 spans x - 60 to x + 60.
            Vector3 lineStart = new Vector3(transform.position.x - rect.width / 2, transform.position.y - 4, transform.position.z);
            Vector3 lineEnd = new Vector3(transform.position.x+ rect.width / 2, transform.position.y - 4, transform.position.z);
            line.positionCount = 2;
            line.SetPosition(0, lineStart);
            line.SetPosition(1, lineEnd);
            line.material.color = Questionbg.GetColor(Questionbg.instance.GetAnswerNumber());
        }
        else
        {
            line.positionCount = 0;
        }

    }

    public void DoAnimtion()
    {
        animator.speed = 2f;
        animator.SetBool("jitter", true);
        // The jitter runs at double speed for 0.8 s, then StopAnimtion clears it and empties the
        // text.
        Timer.Schedule(this, 0.8f, StopAnimtion);
    }
    public Animator animator;

    private Rect rect;

    static bool doAnimtion;
    float timer;

    internal void StopAnimtion()
    {
        animator.SetBool("jitter", false);
        gameObject.GetComponent<Text>().text = string.Empty;
    }
}
