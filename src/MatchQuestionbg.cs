/*
 * Turns pointer drags over the letter grid into straight grid lines and checks them against the
 * level answers. OnDrag converts the press point and the current pointer point to cell indices,
 * snaps the line to horizontal, vertical or 45 degrees, stores it and passes it to MatchQuestion,
 * which calls back DrawLine. OnPointerUp tests the stored line against Answer.instance.answers and
 * sends an unanswered match through ClientManager. matchAnswer then applies a confirmed line,
 * local or not, and advances answerNumbers. Load must run before dragging, since it creates the
 * line objects and stores the level.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

public class MatchQuestionbg : MonoBehaviour
{

    /// <summary>
    /// One line object per answer plus one spare. The slot at answerNumbers holds the line being
    /// drawn, and lower slots keep found answers.
    /// </summary>
    private GameObject[] lines;
    private GameSearchLevel gameLevel;
    public GameObject line;
    public GameObject question;
    public Canvas canvas;
    public Camera camera;
    private bool pointerDown;
    /// <summary>
    /// Whether the current line came from this client's pointer; DrawLine uses pink when it is true
    /// and blue when it is false.
    /// </summary>
    private bool isSelfDraw;
    private Vector2 startPosition;
    public Button hintButton1;
    public Button hintButton2;
    public MatchQuestion matchQuestion;

    private int startX;
    private int startY;
    private int endX;
    private int endY;
    /// <summary>
    /// Count of confirmed answers, which is also the index of the line slot used by DrawLine and
    /// OnPointerUp.
    /// </summary>
    private int answerNumbers;


    internal void Load(GameSearchLevel gameLevel)
    {
        this.gameLevel = gameLevel;
        // Count + 1 slots keep answerNumbers a valid index even after the last answer has filled
        // its slot.
        lines = new GameObject[gameLevel.Answers.Count + 1];
        for (int i = 0; i < lines.Length; ++i)
        {
            lines[i] = GameObject.Instantiate(line);
            lines[i].transform.SetParent(gameObject.transform, false);
            lines[i].GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 0, -i);

            LineRenderer lineRenderer = lines[i].GetComponent<LineRenderer>();
            lineRenderer.material.color = new Color(1f, 0.1f, 0.56f, 0.7f);

        }
    }

    public int GetAnswerNumber()
    {
        return answerNumbers;
    }

    internal void SetAnswerNumber(int number)
    {
        answerNumbers = number;
    }

    // Use this for initialization
    void Start()
    {
        // Pointer callbacks come through UIEventListener on this object. This instance is
        // registered with ClientManager here, and OnDestroy clears the registration with null.
        var listener = UIEventListener.Get(gameObject);
        listener.onPointerDown = OnPointerDown;
        listener.onPointerUp = OnPointerUp;
        listener.onDrag = OnDrag;

        ClientManager.Instance.SetQuestionBg(this);

    }

    private void OnDestroy()
    {
        ClientManager.Instance.SetQuestionBg(null);

    }
    private void OnPointerDown(PointerEventData eventData, GameObject obj)
    {
        pointerDown = true;
        // pressPosition stays fixed for the whole drag, so every OnDrag measures from the original
        // press point.
        startPosition = eventData.pressPosition;

    }

    private void OnDrag(PointerEventData eventData, GameObject obj)
    {

        if (pointerDown)
        {
            // Marks the line as drawn locally, which selects the pink colour in DrawLine.
            isSelfDraw = true;
            int lastIndex = gameLevel.map.Length - 1;
            Vector2 size = question.GetComponent<GridLayoutGroup>().cellSize;
            Vector2 pos1 = new Vector2();
            Vector2 pos2 = new Vector2();
            RectTransformUtility.ScreenPointToLocalPointInRectangle(gameObject.GetComponent<RectTransform>(), startPosition, camera, out pos1);
            RectTransformUtility.ScreenPointToLocalPointInRectangle(gameObject.GetComponent<RectTransform>(), eventData.position, camera, out pos2);

            // Both axes are shifted by 5.5 cell widths (size.x is used for y too) before dividing
            // by the cell size; with 60-wide cells, local x 0 becomes 330, which falls in column
            // 5.
            float startXPosition = pos1.x + 5.5f * size.x;
            float startYPosition = pos1.y + 5.5f * size.x;
            float endXPosition = pos2.x + 5.5f * size.x;
            float endYPosition = pos2.y + 5.5f * size.x;

            // Snaps the direction in pixel space. The smaller axis is set equal to the larger one
            // (45 degrees) when it is at least half of it, and zeroed otherwise. For example, dx
            // 100 with dy 60 gives endY = startY + 100, while dy 40 gives a horizontal line.
            if (Math.Abs(endXPosition - startXPosition) > Math.Abs(endYPosition - startYPosition))
            {
                if (endYPosition > startYPosition)
                {
                    if (endYPosition - startYPosition >= Math.Abs(endXPosition - startXPosition) / 2)
                    {
                        endYPosition = startYPosition + Math.Abs(endXPosition - startXPosition);
                    }
                    else
                    {
                        endYPosition = startYPosition;
                    }
                }
                else
                {
                    if (startYPosition - endYPosition >= Math.Abs(endXPosition - startXPosition) / 2)
                    {
                        endYPosition = startYPosition - Math.Abs(endXPosition - startXPosition);
                    }
                    else
                    {
                        endYPosition = startYPosition;
                    }

                }

            }
            else
            {
                // The same rule applies with x and y swapped when the vertical distance is larger
                // or equal.
                if (endXPosition > startXPosition)
                {
                    if (endXPosition - startXPosition >= Math.Abs(endYPosition - startYPosition) / 2)
                    {
                        endXPosition = startXPosition + Math.Abs(endYPosition - startYPosition);
                    }
                    else
                    {
                        endXPosition = startXPosition;
                    }
                }
                else
                {
                    if (startXPosition - endXPosition >= Math.Abs(endYPosition - startYPosition) / 2)
                    {
                        endXPosition = startXPosition - Math.Abs(endYPosition - startYPosition);
                    }
                    else
                    {
                        endXPosition = startXPosition;
                    }

                }
            }
            // The int cast truncates toward zero, so a point half a cell before the edge (-30 with
            // 60-wide cells) still gives 0 rather than -1.
            int startX = (int)(startXPosition / size.x);
            // Rows count down from the top, so y is flipped: with lastIndex 10 and a local y in the
            // lowest cell, the row is 10.
            int startY = lastIndex - (int)(startYPosition / size.y);
            int endX = (int)(endXPosition / size.x);
            int endY = lastIndex - (int)(endYPosition / size.y);
            // Clamps each index into 0..lastIndex; the diagonal branches below then shorten one axis
            // so the line stays exactly 45 degrees.
            if (startX < 0)
            {
                startX = 0;
            }
            else if (startX > lastIndex)
            {
                startX = lastIndex;
            }
            if (startY < 0)
            {
                startY = 0;
            }
            else if (startY > lastIndex)
            {
                startY = lastIndex;
            }
            if (endX < 0)
            {
                endX = 0;
            }
            else if (endX > lastIndex)
            {
                endX = lastIndex;
            }
            if (endY < 0)
            {
                endY = 0;
            }
            else if (endY > lastIndex)
            {
                endY = lastIndex;
            }
            // Horizontal and vertical lines need no diagonal correction; these range checks repeat
            // the clamp above.
            if (startY == endY)
            {
                if (endX > lastIndex)
                {
                    endX = lastIndex;
                }
                else if (endX < 0)
                {
                    endX = 0;
                }
            }
            else if (startX == endX)
            {
                if (endY > lastIndex)
                {
                    endY = lastIndex;
                }
                else if (endY < 0)
                {
                    endY = 0;
                }
            }
            else if (endX > lastIndex)
            {
                if (endY > lastIndex)
                {
                    endX = lastIndex;
                    endY = lastIndex;
                    if (Math.Abs(endX - startX) > Math.Abs(endY - startY))
                    {
                        endX = startX + Math.Abs(endY - startY);
                    }
                    else
                    {
                        endY = startY + Math.Abs(endX - startX);
                    }
                }
                else if (endY < 0)
                {
                    endX = lastIndex;
                    endY = 0;
                    if (Math.Abs(endX - startX) > Math.Abs(endY - startY))
                    {
                        endX = startX + Math.Abs(endY - startY);
                    }
                    else
                    {
                        endY = startY - Math.Abs(endX - startX);
                    }
                }
                else
                {
                    if (Math.Abs(lastIndex - startX) > Math.Abs(endY - startY))
                    {
                        endX = startX + Math.Abs(endY - startY);
                    }
                    else
                    {
                        endX = lastIndex;
                        if (endY > startY)
                        {
                            endY = startY + Math.Abs(endX - startX);
                        }
                        else
                        {
                            endY = startY - Math.Abs(endX - startX);
                        }
                    }
                }
            }
            else if (endX < 0)
            {
                if (endY > lastIndex)
                {
                    endX = 0;
                    endY = lastIndex;
                    if (Math.Abs(-startX) > Math.Abs(endY - startY))
                    {
                        endX = startX - Math.Abs(endY - startY);
                    }
                    else
                    {
                        endY = startY + Math.Abs(endX - startX);
                    }
                }
                else if (endY < 0)
                {
                    endX = lastIndex;
                    endY = 0;
                    if (Math.Abs(-startX) > Math.Abs(endY - startY))
                    {
                        endX = startX - Math.Abs(endY - startY);
                    }
                    else
                    {
                        endY = startY - Math.Abs(endX - startX);
                    }
                }
                else
                {
                    if (Math.Abs(-startX) > Math.Abs(endY - startY))
                    {
                        endX = startX - Math.Abs(endY - startY);
                    }
                    else
                    {
                        endX = 0;
                        if (endY > startY)
                        {
                            endY = startY + Math.Abs(endX - startX);
                        }
                        else
                        {
                            endY = startY - Math.Abs(endX - startX);
                        }
                    }
                }
            }
            else if (endY > lastIndex)
            {
                endY = lastIndex;
                if (Math.Abs(endX - startX) > Math.Abs(endY - startY))
                {
                    if (endX > startX)
                    {
                        endX = startX + Math.Abs(endY - startY);
                    }
                    else
                    {
                        endX = startX - Math.Abs(endY - startY);
                    }
                }
                else
                {
                    endY = startY + Math.Abs(endX - startX);
                }
            }
            else if (endY < 0)
            {
                endY = 0;
                if (Math.Abs(endX - startX) > Math.Abs(endY - startY))
                {
                    if (endX > startX)
                    {
                        endX = startX + Math.Abs(endY - startY);
                    }
                    else
                    {
                        endX = startX - Math.Abs(endY - startY);
                    }
                }
                else
                {
                    endY = startY - Math.Abs(endX - startX);
                }
            }
            else if (Math.Abs(endX - startX) > Math.Abs(endY - startY))
            {
                // When both ends lie inside the grid, the longer span is cut to the shorter one
                // and keeps its direction. For example, start (2,3) and end (6,5) have spans 4 and
                // 2, so endX becomes 4 and the line is (2,3)-(4,5).
                if (endX > startX)
                {
                    endX = startX + Math.Abs(endY - startY);
                }
                else
                {
                    endX = startX - Math.Abs(endY - startY);
                }
            }
            else
            {
                // When the vertical span is equal or longer, endY is cut to the horizontal span
                // and keeps its sign.
                if (endY > startY)
                {
                    endY = startY + Math.Abs(endX - startX);
                }
                else
                {
                    endY = startY - Math.Abs(endX - startX);
                }
            }


            // MatchQuestion gets the snapped cells first and draws them through DrawLine. The
            // fields are stored afterwards so OnPointerUp can test this latest line.
            matchQuestion.OnDragText(startX, startY, endX, endY);
            this.startX = startX;
            this.startY = startY;
            this.endX = endX;
            this.endY = endY;
        }

    }

    internal void DrawLine(Vector2 pos, Vector2 pos2)
    {

        Vector2 sizeDelta = gameObject.GetComponent<RectTransform>().sizeDelta;
        RectTransform rect = gameObject.GetComponent<RectTransform>();
        // Draws into the slot for the next answer, so a line in progress overwrites only the
        // uncommitted slot and leaves found answers in place.
        LineRenderer lineRenderer = lines[GetAnswerNumber()].GetComponent<LineRenderer>();
        if (isSelfDraw)
        {
            lineRenderer.material.color = new Color(1f, 0.1f, 0.56f, 0.7f);
        }
        else
        {
            lineRenderer.material.color = new Color(0.32f, 0.58f, 1f, 1f);
        }

        // Two points must exist before SetPosition(1, ...) can address the second one.
        lineRenderer.positionCount = 2;
        // Both y values are lowered by half this rect's height plus its offsetMin.y before being
        // used as line positions; x is left unchanged.
        pos.y -= (sizeDelta.y / 2 + rect.offsetMin.y);
        pos2.y -= (sizeDelta.y / 2 + rect.offsetMin.y);

        lineRenderer.SetWidth(0.35f, 0.35f);
        lineRenderer.SetPosition(0, pos);
        lineRenderer.SetPosition(1, pos2);

    }


    /// <summary>
    /// Applies a confirmed line, local or not. It first stores the line so IsMatch compares against
    /// it, then handles only the first unanswered answer it equals: that answer is redrawn,
    /// committed, marked answered and animated, and answerNumbers moves on so later lines use the
    /// next slot. A line that matches nothing, or matches only answered items, changes nothing but
    /// the stored fields.
    /// </summary>
    public void matchAnswer(bool isSelfDraw, int startX, int startY, int endX, int endY)
    {
        this.isSelfDraw = isSelfDraw;
        this.startX = startX;
        this.startY = startY;
        this.endX = endX;
        this.endY = endY;
        int index = 0;
        foreach (string item in Answer.instance.answers)
        {
            if (IsMatch(item) && !Answer.instance.IsAnswered(index))
            {
                // OnDragText rebuilds tempPositions from these cells for AnswerSuccess to commit,
                // and draws the line in blue when isSelfDraw is false.
                matchQuestion.OnDragText(startX, startY, endX, endY);
                matchQuestion.AnswerSuccess();
                Answer.instance.AnswerTheQuestion(index);
                AnimText.instance.DoMatchAnimtion(isSelfDraw);
                Sound.instance.Play(Sound.Others.Match, 1);
                answerNumbers++;
                return;
            }
            index++;
        }

    }

    private void OnPointerUp(PointerEventData eventData, GameObject obj)
    {


        if (pointerDown)
        {

            // index tracks the position in answers, which is the numbering that IsAnswered and
            // AnswerTheQuestion take.
            int index = 0;
            foreach (string item in Answer.instance.answers)
            {
                if (IsMatch(item))
                {
                    // AnswerSuccess runs for any matching item, answered or not, so the dragged
                    // cells are committed to answerPositions before the answered check.
                    matchQuestion.AnswerSuccess();
                    if (!Answer.instance.IsAnswered(index))
                    {
                        pointerDown = false;
                        // An unanswered match is sent through ClientManager and the line is left
                        // drawn; it is not marked answered here, because matchAnswer does that.
                        ClientManager.Instance.sendDrawLine(item, startX, startY, endX, endY);
                        return;
                    }
                }
                index++;
            }


        }

        // A drag that does not end on a new answer clears the pending line by setting its point
        // count to zero.
        LineRenderer lineRenderer = lines[GetAnswerNumber()].GetComponent<LineRenderer>();
        lineRenderer.positionCount = 0;
        pointerDown = false;
    }

    /// <summary>
    /// Returns true if it matches.
    /// </summary>
    /// <param name="item"></param>
    /// <returns></returns>
    private bool IsMatch(string item)
    {

        // Each answer is four comma-separated integers in row, column, row, column order; a
        // shorter or non-numeric string makes the array indexing or int.Parse throw.
        string[] itemArr = item.Split(',');
        int starty = int.Parse(itemArr[0]);
        int startx = int.Parse(itemArr[1]);
        int endy = int.Parse(itemArr[2]);
        int endx = int.Parse(itemArr[3]);

        // A line matches in either direction, so dragging from the last letter to the first also
        // counts.
        return (starty == startY && startx == startX && endx == endX && endy == endY)
            || (starty == endY && startx == endX && endx == startX && endy == startY);
    }
}
