/*
 * Reads a drag over the letter grid and checks it against the level's answers. Load creates one
 * LineRenderer per answer, and the line at index answerNumbers is the one being drawn.
 * OnPointerDown records the press point. Each OnDrag converts the press and current points to grid
 * cells, snaps the pair to a horizontal, vertical or 45-degree line and clamps it inside the grid.
 * It stores the result in startX..endY and has Question collect the cells and draw the line.
 * OnPointerUp compares the stored pair with the answers: a new match keeps its line and advances
 * answerNumbers, anything else erases the line, and reaching the answer count triggers the win.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Questionbg : MonoBehaviour
{

    public static Questionbg instance;

    GameSearchLevel gameLevel;
    public GameObject line;
    public GameObject question;
    public Button hintButton1;
    public Button hintButton2;
    public Canvas canvas;
    public Camera camera;
    /// <summary>
    /// One line per answer; the line at answerNumbers is redrawn on every drag and is left in place
    /// once its word is found.
    /// </summary>
    GameObject[] lines;
    /// <summary>
    /// Set on press and cleared on release or on a match, so drags without a press are ignored.
    /// </summary>
    bool pointerDown;


    /// <summary>
    /// Screen point where the press began; every OnDrag measures from it, so the line always starts
    /// at the pressed cell.
    /// </summary>
    Vector2 startPosition;

    /// <summary>
    /// Last snapped cells from OnDrag, as column and row; IsMatch compares the answers against
    /// these at release.
    /// </summary>
    int startX;
    int startY;
    int endX;
    int endY;

    /// <summary>
    /// Words found so far; also the index of the line the next drag draws on.
    /// </summary>
    int answerNumbers;

    /// <summary>
    /// Filled once on first use; index must be 0 to 14, so Load's GetColor(i) limits a level to 15
    /// answers before it throws.
    /// </summary>
    static Color[] colors;
    public static Color GetColor(int index)
    {
        if (colors != null)
            return colors[index];
        colors = new Color[15];
        ColorUtility.TryParseHtmlString("#C12AFFB3", out colors[0]);
        ColorUtility.TryParseHtmlString("#0CDA6BB3", out colors[1]);
        ColorUtility.TryParseHtmlString("#98FF2AB3", out colors[2]);
        ColorUtility.TryParseHtmlString("#FF1A8FB3", out colors[3]);
        ColorUtility.TryParseHtmlString("#FF2C2EB3", out colors[4]);
        ColorUtility.TryParseHtmlString("#FFEC00B3", out colors[5]);
        ColorUtility.TryParseHtmlString("#1AAEFFB3", out colors[6]);
        ColorUtility.TryParseHtmlString("#FF6E22B3", out colors[7]);
        ColorUtility.TryParseHtmlString("#FFA819B3", out colors[8]);
        ColorUtility.TryParseHtmlString("#B8DA12B3", out colors[9]);
        ColorUtility.TryParseHtmlString("#A7A7A7B3", out colors[10]);
        ColorUtility.TryParseHtmlString("#FF5CCBB3", out colors[11]);
        ColorUtility.TryParseHtmlString("#874000B3", out colors[12]);
        ColorUtility.TryParseHtmlString("#3932FFB3", out colors[13]);
        ColorUtility.TryParseHtmlString("#15E3C9B3", out colors[14]);
        return colors[index];
    }
    internal void Load(GameSearchLevel gameLevel)
    {
        this.gameLevel = gameLevel;
        lines = new GameObject[gameLevel.Answers.Count];
        for (int i = 0; i < gameLevel.Answers.Count; i++)
        {

            lines[i] = GameObject.Instantiate(line);
            lines[i].transform.SetParent(this.gameObject.transform, false);
            // Each line gets its own z (0, -1, -2 and so on), so the lines for different words sit
            // at different depths.
            lines[i].GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 0, -i);
            var linerender = lines[i].GetComponent<LineRenderer>();
            // Reading Renderer.material gives this renderer its own material copy, so setting its
            // color does not recolor the other lines.
            linerender.material.color = GetColor(i);
        }
    }
    public int GetAnswerNumber()
    {
        return answerNumbers;
    }

    internal void SetAnswerNumber(int number)
    {
        // Overwrites the found count, which both picks the next line and is compared with the
        // answer count for the win.
        answerNumbers = number;
    }

    void Awake()
    {
        instance = this;

    }
	void Start ()
    {
        // Get reuses or adds the listener on this object, so this area receives press, drag and
        // release.
        UIEventListener listener = UIEventListener.Get(this.gameObject);
        listener.onPointerDown = OnPointerDown;
        listener.onPointerUp = OnPointerUp;
        listener.onDrag = OnDrag;
    }
    void OnPointerDown(PointerEventData eventData, GameObject obj)
    {
        pointerDown = true;
        // pressPosition is the screen point of the original press and stays the same for the whole
        // drag.
        startPosition = eventData.pressPosition;

    }
    void OnDrag(PointerEventData eventData, GameObject obj)
    {
        if (pointerDown)
        {
            // Cell size comes from the question object's grid layout; only cellSize.x is used for
            // the shift on both axes, so cells are taken as square.
            var cellSize = question.GetComponent<GridLayoutGroup>().cellSize;
            // Highest row and column index, for example 10 for an 11-row map.
            var lastidx = gameLevel.map.Length - 1;
            Vector2 startPoint = new Vector2();
            Vector2 endPoint = new Vector2();
            // The press point and the current point are mapped into this rect's local space with
            // the same camera, so their difference is the drag vector in UI units.
            RectTransformUtility.ScreenPointToLocalPointInRectangle(this.gameObject.GetComponent<RectTransform>(), startPosition, camera, out startPoint);
            RectTransformUtility.ScreenPointToLocalPointInRectangle(this.gameObject.GetComponent<RectTransform>(), eventData.position, camera, out endPoint);
            // Adding 5.5 cell widths shifts the coordinates: with 60-unit cells, a local x of -330
            // becomes 0 and 330 becomes 660, the span of 11 cells.
            var touchedstartX = startPoint.x + 5.5f * cellSize.x;
            var touchedstartY = startPoint.y + 5.5f * cellSize.x;
            var touchedendX = endPoint.x + 5.5f * cellSize.x;
            var touchedendY = endPoint.y + 5.5f * cellSize.x;

            // For a drag that is mostly horizontal, the vertical part snaps to the horizontal
            // length (45 degrees) or to zero, with half the horizontal length as the threshold.
            // For dx = 100, dy = 60 gives 60 >= 50, so dy becomes 100, while dy = 40 gives a flat
            // line.
            if (Math.Abs(touchedendX - touchedstartX) > Math.Abs(touchedendY - touchedstartY))
            {
                if (touchedendY > touchedstartY)
                {
                    if (touchedendY - touchedstartY >= Math.Abs(touchedendX - touchedstartX) / 2)
                    {
                        touchedendY = touchedstartY + Math.Abs(touchedendX - touchedstartX);
                    }
                    else
                    {
                        touchedendY = touchedstartY;
                    }

                }
                else
                {
                    if (touchedstartY - touchedendY >= Math.Abs(touchedendX - touchedstartX) / 2)
                    {
                        touchedendY = touchedstartY - Math.Abs(touchedendX - touchedstartX);
                    }
                    else
                    {
                        touchedendY = touchedstartY;
                    }

                }
            }
            else {
                // The same rule with the axes swapped: for dy = 100, dx = 30 is below 50, so x
                // stays at the start and the line is vertical.
                if (touchedendX > touchedstartX)
                {
                    if (touchedendX - touchedstartX >= Math.Abs(touchedendY - touchedstartY) / 2)
                    {
                        touchedendX = touchedstartX + Math.Abs(touchedendY - touchedstartY);
                    }
                    else
                    {
                        touchedendX = touchedstartX;
                    }

                }
                else
                {
                    if (touchedstartX - touchedendX >= Math.Abs(touchedendY - touchedstartY) / 2)
                    {
                        touchedendX = touchedstartX - Math.Abs(touchedendY - touchedstartY);
                    }
                    else
                    {
                        touchedendX = touchedstartX;
                    }

                }

            }
            // Column is x divided by the cell width; the cast truncates toward zero, so a point
            // less than one cell left of the grid, such as -30 with 60-unit cells, still gives
            // column 0.
            var touchedstartXIndex = (int)(touchedstartX / cellSize.x);
            // Local y grows upward while row 0 is the top map row, so the row is flipped: with
            // 60-unit cells and lastidx 10, y = 30 gives row 10 and y = 630 gives row 0.
            var touchedstartYIndex = lastidx - (int)(touchedstartY / cellSize.y);
            var touchedendXIndex = (int)(touchedendX / cellSize.x);
            var touchedendYIndex = lastidx - (int)(touchedendY / cellSize.y);
            // Each index is clamped into 0..lastidx, so a drag that leaves the grid ends on the
            // edge cell; clamping one axis alone can bend a diagonal, which the diagonal case
            // further down straightens.
            if (touchedstartXIndex < 0)
            {
                touchedstartXIndex = 0;
            }
            else if (touchedstartXIndex > lastidx)
            {
                touchedstartXIndex = lastidx;
            }
            if (touchedstartYIndex < 0)
            {
                touchedstartYIndex = 0;
            }
            else if (touchedstartYIndex > lastidx)
            {
                touchedstartYIndex = lastidx;
            }
            if (touchedendXIndex < 0)
            {
                touchedendXIndex = 0;
            }
            else if (touchedendXIndex > lastidx)
            {
                touchedendXIndex = lastidx;
            }
            if (touchedendYIndex < 0)
            {
                touchedendYIndex = 0;
            }
            else if (touchedendYIndex > lastidx)
            {
                touchedendYIndex = lastidx;
            }
            // Horizontal and vertical paths need no further change after clamping.
            if (touchedstartYIndex == touchedendYIndex)
            {

                if (touchedendXIndex > lastidx)
                {
                    touchedendXIndex = lastidx;
                }
                else if (touchedendXIndex < 0)
                {
                    touchedendXIndex = 0;
                }
            }

            else if (touchedstartXIndex == touchedendXIndex)
            {
                if (touchedendYIndex > lastidx)
                {
                    touchedendYIndex = lastidx;
                }
                else if (touchedendYIndex < 0)
                {
                    touchedendYIndex = 0;
                }
            }

            else if (touchedendXIndex > lastidx)
            {
                if (touchedendYIndex > lastidx)
                {
                    touchedendXIndex = lastidx;
                    touchedendYIndex = lastidx;
                    if (Math.Abs(touchedendXIndex - touchedstartXIndex) > Math.Abs(touchedendYIndex - touchedstartYIndex))
                    {
                        touchedendXIndex = touchedstartXIndex + Math.Abs(touchedendYIndex - touchedstartYIndex);
                    }
                    else {
                        touchedendYIndex = touchedstartYIndex + Math.Abs(touchedendXIndex - touchedstartXIndex);
                    }
                }
                else if (touchedendYIndex < 0)
                {
                    touchedendXIndex = lastidx;
                    touchedendYIndex = 0;
                    if (Math.Abs(touchedendXIndex - touchedstartXIndex) > Math.Abs(touchedendYIndex - touchedstartYIndex))
                    {
                        touchedendXIndex = touchedstartXIndex + Math.Abs(touchedendYIndex - touchedstartYIndex);
                    }
                    else
                    {
                        touchedendYIndex = touchedstartYIndex - Math.Abs(touchedendXIndex - touchedstartXIndex);
                    }
                }
                else
                {
                    if (Math.Abs(lastidx - touchedstartXIndex) > Math.Abs(touchedendYIndex - touchedstartYIndex))
                    {
                        touchedendXIndex = touchedstartXIndex + Math.Abs(touchedendYIndex - touchedstartYIndex);
                    }
                    else
                    {
                        touchedendXIndex = lastidx;
                        if (touchedendYIndex > touchedstartYIndex)
                        {
                            touchedendYIndex = touchedstartYIndex + Math.Abs(touchedendXIndex - touchedstartXIndex);
                        }
                        else
                        {
                            touchedendYIndex = touchedstartYIndex - Math.Abs(touchedendXIndex - touchedstartXIndex);
                        }
                    }
                }
            }
            else if (touchedendXIndex < 0)
            {
                if (touchedendYIndex > lastidx)
                {
                    touchedendXIndex = 0;
                    touchedendYIndex = lastidx;
                    if (Math.Abs(-(touchedstartXIndex)) > Math.Abs(touchedendYIndex - touchedstartYIndex))
                    {
                        touchedendXIndex = touchedstartXIndex - Math.Abs(touchedendYIndex - touchedstartYIndex);
                    }
                    else
                    {
                        touchedendYIndex = touchedstartYIndex + Math.Abs(touchedendXIndex - touchedstartXIndex);
                    }
                }
                else if (touchedendYIndex < 0)
                {
                    touchedendXIndex = lastidx;
                    touchedendYIndex = 0;
                    if (Math.Abs(-(touchedstartXIndex)) > Math.Abs(touchedendYIndex - touchedstartYIndex))
                    {
                        touchedendXIndex = touchedstartXIndex - Math.Abs(touchedendYIndex - touchedstartYIndex);
                    }
                    else
                    {
                        touchedendYIndex = touchedstartYIndex - Math.Abs(touchedendXIndex - touchedstartXIndex);
                    }
                }
                else
                {
                    if (Math.Abs(-(touchedstartXIndex)) > Math.Abs(touchedendYIndex - touchedstartYIndex))
                    {
                        touchedendXIndex = touchedstartXIndex - Math.Abs(touchedendYIndex - touchedstartYIndex);
                    }
                    else
                    {
                        touchedendXIndex = 0;
                        if (touchedendYIndex > touchedstartYIndex)
                        {
                            touchedendYIndex = touchedstartYIndex + Math.Abs(touchedendXIndex - touchedstartXIndex);
                        }
                        else
                        {
                            touchedendYIndex = touchedstartYIndex - Math.Abs(touchedendXIndex - touchedstartXIndex);
                        }
                    }
                }

            }

            else
            {

                if (touchedendYIndex > lastidx)
                {
                    touchedendYIndex = lastidx;
                    if (Math.Abs(touchedendXIndex - touchedstartXIndex) > Math.Abs(touchedendYIndex - touchedstartYIndex))
                    {
                        if (touchedendXIndex > touchedstartXIndex)
                        {
                            touchedendXIndex = touchedstartXIndex + Math.Abs(touchedendYIndex - touchedstartYIndex);
                        }
                        else
                        {
                            touchedendXIndex = touchedstartXIndex - Math.Abs(touchedendYIndex - touchedstartYIndex);
                        }
                    }
                    else
                    {
                        touchedendYIndex = touchedstartYIndex + Math.Abs(touchedendXIndex - touchedstartXIndex);
                    }
                }
                else if (touchedendYIndex < 0)
                {
                    touchedendYIndex = 0;
                    if (Math.Abs(touchedendXIndex - touchedstartXIndex) > Math.Abs(touchedendYIndex - touchedstartYIndex))
                    {
                        if (touchedendXIndex > touchedstartXIndex)
                        {
                            touchedendXIndex = touchedstartXIndex + Math.Abs(touchedendYIndex - touchedstartYIndex);
                        }
                        else
                        {
                            touchedendXIndex = touchedstartXIndex - Math.Abs(touchedendYIndex - touchedstartYIndex);
                        }
                    }
                    else
                    {
                        touchedendYIndex = touchedstartYIndex - Math.Abs(touchedendXIndex - touchedstartXIndex);
                    }
                }
                else
                {
                    // Clamping or rounding can leave unequal column and row distances on a
                    // diagonal, so the longer one is cut to match the shorter, keeping the start
                    // fixed. A start of (8,5) with a clamped end of (10,0) gives dx 2 and dy 5, so
                    // the end row becomes 5 - 2 = 3 and the end is (10,3).
                    if (Math.Abs(touchedendXIndex - touchedstartXIndex) > Math.Abs(touchedendYIndex - touchedstartYIndex))
                    {
                        if (touchedendXIndex > touchedstartXIndex)
                        {
                            touchedendXIndex = touchedstartXIndex + Math.Abs(touchedendYIndex - touchedstartYIndex);
                        }
                        else
                        {
                            touchedendXIndex = touchedstartXIndex - Math.Abs(touchedendYIndex - touchedstartYIndex);
                        }
                    }
                    else
                    {
                        if (touchedendYIndex > touchedstartYIndex)
                        {
                            touchedendYIndex = touchedstartYIndex + Math.Abs(touchedendXIndex - touchedstartXIndex);
                        }
                        else
                        {
                            touchedendYIndex = touchedstartYIndex - Math.Abs(touchedendXIndex - touchedstartXIndex);
                        }
                    }
                }

            }


            // Question collects the cells and draws the line from the snapped indices; the same
            // indices are kept for IsMatch at release.
            Question.instance.OnDragText(touchedstartXIndex, touchedstartYIndex, touchedendXIndex, touchedendYIndex);
            startX = touchedstartXIndex;
            startY = touchedstartYIndex;
            endX = touchedendXIndex;
            endY = touchedendYIndex;
        }
    }
    internal void DrawLine(Vector2 pos, Vector2 pos2) {
        var sizeDelta = this.gameObject.GetComponent<RectTransform>().sizeDelta;

        var tempRtf = this.gameObject.GetComponent<RectTransform>();
        // Draws on the line of the word currently being sought, so the lines of found words stay
        // untouched; the color is taken from the same table Load used.
        var line = lines[GetAnswerNumber()].GetComponent<LineRenderer>();
        line.material.color = GetColor(GetAnswerNumber());
        // Two points make a single segment; OnPointerUp sets the count back to 0 to hide it.
        line.positionCount = 2;
        // Both y values are lowered by half this rect's height plus its bottom offset from
        // offsetMin; x is used as given.
        pos.y = pos.y - ((sizeDelta.y / 2) + tempRtf.offsetMin.y);
        pos2.y = pos2.y - ((sizeDelta.y / 2) + tempRtf.offsetMin.y);
        line.SetWidth(0.35f, 0.35f);
        line.SetPosition(0, pos);
        line.SetPosition(1, pos2);

    }



    void OnPointerUp(PointerEventData eventData, GameObject obj)
    {
        if (pointerDown)
        {
            // index follows the order in which Answer.instance.answers yields its entries, and is
            // the position passed to IsAnswered and AnswerTheQuestion.
            var index = 0;
            foreach (var item in Answer.instance.answers)
            {
                if (IsMatch(item))
                {
                    // A word that was already found does not return when it matches again, so the
                    // loop goes on and the release falls through to erasing the line.
                    if (!Answer.instance.IsAnswered(index))
                    {
                        // The matched cells are saved here, before the next drag's OnDragText
                        // clears tempPositions.
                        Question.instance.AnswerSuccess();
                        Answer.instance.AnswerTheQuestion(index);
                        pointerDown = false;
                        AnimText.instance.DoAnimtion();
                        Sound.instance.Play(Sound.Others.Match, 1f);
                        // Advancing the count moves later drags onto a fresh line, leaving this
                        // word's line drawn.
                        answerNumbers++;
                        // The found pair is passed both as start-to-end and as end-to-start.
                        Hint.instance.CancelHintAnswer(new Vector4(startX, startY, endX, endY),new Vector4(endX, endY, startX, startY));
                        // The win comes when the count reaches the level's answer count, for
                        // example on the fifth find of five answers: the banner is removed, stats
                        // are recorded and the win dialog replaces the current one.
                        if (answerNumbers >= gameLevel.Answers.Count)
                        {
                            BottomBanner.instance.DestroyBanner();
                            StatisticAnalysis.GameClear(Hint.instance.HintOneNumber, Hint.instance.HintTwoNumber, MainController.instance.GetPlayTime(), Hint.instance.HintReWard, 0, false);
                            DialogController.instance.ShowDialog(DialogType.Win, DialogShow.REPLACE_CURRENT);
                        }
                        // Returning skips the erase below, which is what keeps the matched line
                        // visible.
                        return;
                    }
                }
                index++;
            }
        }
        // With every word found, GetAnswerNumber equals the line count, so this index would be past
        // the end of lines.
        LineRenderer line = lines[GetAnswerNumber()]
                .GetComponent<LineRenderer>();
        // Reached on a miss, on a repeat of a found word, or on a release with no tracked press;
        // the line in progress is hidden.
        line.positionCount = 0;
        pointerDown = false;
    }
    bool IsMatch(string item)
    {
        // An answer is four comma-separated integers in the order row, column, row, column for
        // start then end; fewer than four parts or non-numeric text make the indexing or int.Parse
        // throw.
        var split = item.Split(new char[] { ',' });
        var start_x = int.Parse(split[1]);
        var start_Y = int.Parse(split[0]);
        var end_x = int.Parse(split[3]);
        var end_Y = int.Parse(split[2]);
        // Matches in either direction: "2,3,2,7" means column 3 to column 7 on row 2, and a drag
        // from (7,2) back to (3,2) matches it too.
        return (start_Y == startY && start_x == startX && end_x == endX && end_Y == endY) || (start_Y == endY && start_x == endX && end_x == startX && end_Y == startY);
    }
}
