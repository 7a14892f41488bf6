/*
 * Plays a looping three-point line animation. Update advances a frame counter while no dialog is
 * shown, and DrawLine reads that counter to choose a phase: hide both lines, grow the first, grow
 * the second, or hold. Start must run first, because it turns the distances between the three
 * images into steps of one tenth of each leg. Each cycle runs from index -10 up past 10 * target
 * and then flips isSwitch, so runs alternate between the start→middle→end path and the
 * middle→end→start path. HomeImageControl animations fire at fixed counter values as a line
 * reaches or passes a point.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HomeLineMotion : MonoBehaviour
{
    public LineRenderer lineRenderer1;
    public LineRenderer lineRenderer2;
    public Image startPosition;
    public Image middlePosition;
    public Image endPosition;
    public HomeImageControl startControl;
    public HomeImageControl middleControl;
    public HomeImageControl endControl;
    public Sprite nomalImage;
    public Sprite hightLightImage;
    public ParticleSystem particleSystem;
    private float indexFirstLine;
    private float indexSecondLine;
    private float indexThirdLineX;
    private float indexThirdLineY;
    private List<Vector3> positions1 = new List<Vector3>();
    private List<Vector3> positions2 = new List<Vector3>();
    /// <summary>
    /// Frame counter starting at -10. Update increments it before drawing, so the hidden phase sees
    /// -9 through 9, which is 19 frames, before the first line appears.
    /// </summary>
    private int index = -10;
    /// <summary>
    /// Number of steps each line takes to grow; the phase bounds are multiples of it (10, 20, 30,
    /// 100).
    /// </summary>
    private int target = 10;
    private bool isSwitch = false;

    // Use this for initialization
    void Start()
    {
        // Each step value is one tenth of its leg, so after target steps a line reaches its next
        // point; for example, start y 100 and middle y 300 give 20 per frame. The third leg needs
        // both axes because it runs diagonally back to the start.
        indexFirstLine = (middlePosition.rectTransform.position.y - startPosition.rectTransform.position.y) / target;
        indexSecondLine = (endPosition.rectTransform.position.x - middlePosition.rectTransform.position.x) / target;
        indexThirdLineX = (startPosition.rectTransform.position.x - endPosition.rectTransform.position.x) / target;

        indexThirdLineY = (startPosition.rectTransform.position.y - endPosition.rectTransform.position.y) / target;

        Debug.Log("startPosition.x = " + startPosition.rectTransform.position.x + " startPosition.y = " + startPosition.rectTransform.position.y);
        Debug.Log("middlePosition.x = " + middlePosition.rectTransform.position.x + " middlePosition.y = " + middlePosition.rectTransform.position.y);
        Debug.Log("endPosition.x = " + endPosition.rectTransform.position.x + " endPosition.y = " + endPosition.rectTransform.position.y);

        Debug.Log("indexY = " + indexFirstLine);
        Debug.Log("indexX = " + indexSecondLine);
    }

    private void startAnimation()
    {
        DrawLine();
    }

    private void DrawLine()
    {
        // Below target, both lines are hidden and all three images show the normal sprite.
        if (index < target)
        {
            lineRenderer1.enabled = false;
            lineRenderer2.enabled = false;

            startPosition.sprite = nomalImage;
            middlePosition.sprite = nomalImage;
            endPosition.sprite = nomalImage;
        }
        else if (index <= 2 * target)
        {
            positions1.Clear();

            lineRenderer1.enabled = true;

            startPosition.sprite = hightLightImage;
            middlePosition.sprite = hightLightImage;
            endPosition.sprite = hightLightImage;


            if (isSwitch)
            {
                positions1.Add(new Vector3(middlePosition.rectTransform.position.x, middlePosition.rectTransform.position.y));
                // In the switched cycle the first line runs horizontally from the middle image
                // toward the end image, the leg the second line draws in the normal cycle.
                positions1.Add(new Vector3(middlePosition.rectTransform.position.x + (index - target) * indexSecondLine, middlePosition.rectTransform.position.y));
                if (index == target)
                {
                    middleControl.showAnim();
                }
                // The int index equals 15 here, halfway along the first line, so the animation of
                // the point being approached fires mid-growth.
                if (index == 1.5f * target)
                {
                    endControl.showAnim();
                }
            }
            else
            {
                positions1.Add(new Vector3(startPosition.rectTransform.position.x, startPosition.rectTransform.position.y));
                // In the normal cycle the first line grows only in y, from the start image toward
                // the middle image; at index 20 it reaches the full distance.
                positions1.Add(new Vector3(startPosition.rectTransform.position.x, startPosition.rectTransform.position.y + (index - target) * indexFirstLine));
                if (index == target)
                {
                    startControl.showAnim();
                }
                if (index == 1.5f * target)
                {
                    middleControl.showAnim();
                }

            }

            lineRenderer1.SetPositions(positions1.ToArray());
            lineRenderer1.positionCount = positions1.Count;
        }
        else if (index <= 3 * target)
        {
            positions2.Clear();

            lineRenderer2.enabled = true;

            if (isSwitch)
            {
                positions2.Add(new Vector3(endPosition.rectTransform.position.x, endPosition.rectTransform.position.y));
                // The switched second line moves from the end image back toward the start image on
                // both axes and reaches the start position at index 30.
                positions2.Add(new Vector3(endPosition.rectTransform.position.x + (index - 2 * target) * indexThirdLineX, endPosition.rectTransform.position.y + (index - 2 * target) * indexThirdLineY));
                if (index == 2.5f * target)
                {
                    startControl.showAnim();
                }
            }
            else
            {
                positions2.Add(new Vector3(middlePosition.rectTransform.position.x, middlePosition.rectTransform.position.y));
                positions2.Add(new Vector3(middlePosition.rectTransform.position.x + (index - 2 * target) * indexSecondLine, middlePosition.rectTransform.position.y));
                if (index == 2.5f * target)
                {
                    endControl.showAnim();
                }
            }

            // Play is called on every frame of this phase, from index 21 through 30.
            particleSystem.Play();

            lineRenderer2.SetPositions(positions2.ToArray());
            lineRenderer2.positionCount = positions2.Count;
        }
        else if (index <= 10 * target)
        {

        }
        else
        {
            // Past 10 * target the counter restarts at -10 and isSwitch flips, so the next cycle
            // draws the other path; nothing is drawn on this frame.
            index = -10;
            if (isSwitch)
            {
                isSwitch = false;
            }
            else
            {
                isSwitch = true;
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        // While a dialog is open the counter is frozen, which pauses the animation on its current
        // frame.
        if (DialogController.instance.IsDialogShowing())
        {
            return;
        }
        index++;
        startAnimation();
    }
}
