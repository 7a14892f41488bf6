/*
 * Handles drags on the letter grid and judges them against the answers. OnDrag turns the press
 * point and the current pointer into grid cells snapped to a row, column or 45-degree diagonal,
 * then passes them to EndlessQuestion, which records the cells and calls back DrawLine.
 * OnPointerUp compares the last selection with each position string in EndlessAnswer.answers; a
 * match on an open slot keeps its line, adds time and counts the word, and the last word of a
 * level triggers the panel reset, grid fade-out and line cleanup. Load must run first, since the
 * drag code reads gameLevel and lines.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class EndlessQuestionBg : MonoBehaviour
{
    public static EndlessQuestionBg instance;

    private GameSearchLevel gameLevel;
    public GameObject line;
    public GameObject question;

    public Button hintButton1;
    public Button hintButton2;

    public Transform QuestionBg;


    public Canvas canvas;
    public new Camera camera;

    /// <summary>
    /// One LineRenderer per answer; the entry at index answerNumbers is the one the current drag
    /// draws into, so lines of found words are left in place.
    /// </summary>
    GameObject[] lines;
    bool pointerDown;
    Vector2 startPosition;
    /// <summary>
    /// Last snapped selection in cells, x being the column and y the row, written by OnDrag and
    /// read by IsMatch and the hint cancel on pointer up.
    /// </summary>
    int startX;
    int startY;
    int endX;
    int endY;
    /// <summary>
    /// Words found in the current level; it indexes lines and returns to 0 when the level is
    /// complete, while totalAnswerNumbers keeps counting across levels.
    /// </summary>
    int answerNumbers;
    [HideInInspector]public int totalAnswerNumbers;

    [HideInInspector]
    static Color[] colors;

    /// <summary>
    /// Builds the 15-color palette on the first call and caches it in a static array shared by all
    /// instances; index must be 0 to 14.
    /// </summary>
    public static Color GetColor(int index)
    {
        if (colors != null)
        {
            return colors[index];
        }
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
            lines[i] = Instantiate(line);
            lines[i].transform.SetParent(gameObject.transform, false);
            // Each line gets its own z offset, -i, so lines for different answers sit at different
            // depths.
            lines[i].GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0,0,-i);
            LineRenderer lr = lines[i].GetComponent<LineRenderer>();
            // Reading material gives each renderer its own material instance, which clear destroys
            // together with the line object.
            lr.material.color = GetColor(i);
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

    private void Awake()
    {
        instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        // Routes pointer down, drag and pointer up on this object to the handlers below.
        UIEventListener eventListener = UIEventListener.Get(gameObject);
        eventListener.onPointerDown = OnPointerDown;
        eventListener.onPointerUp = OnPointerUp;
        eventListener.onDrag = OnDrag;
    }

    private void OnPointerDown(PointerEventData eventData, GameObject obj)
    {
        pointerDown = true;
        // The press point is kept, and every drag event measures from it again, so the selection
        // always runs from the press to the current pointer.
        startPosition = eventData.pressPosition;
    }

    private void OnDrag(PointerEventData eventData, GameObject obj)
    {
        if (pointerDown)
        {
            Vector2 cellSize = question.GetComponent<GridLayoutGroup>().cellSize;
            int lastIndex = gameLevel.map.Length - 1;
            Vector2 pos = new Vector2();
            Vector2 pos2 = new Vector2();
            RectTransformUtility.ScreenPointToLocalPointInRectangle(gameObject.GetComponent<RectTransform>(), startPosition, camera, out pos);
            RectTransformUtility.ScreenPointToLocalPointInRectangle(gameObject.GetComponent<RectTransform>(), eventData.position, camera, out pos2);

            // Adding 5.5 cell widths to both coordinates moves the origin from the rect's center
            // to the lower-left corner of an 11-cell grid; with 100-unit cells, a local x of -550
            // becomes 0, which is column 0.
            float x = pos.x + 5.5f*cellSize.x;
            float y = pos.y + 5.5f * cellSize.x;
            float x2 = pos2.x + 5.5f * cellSize.x;
            float y2 = pos2.y + 5.5f * cellSize.x;

            // Snaps the pointer to a line: when the drag is wider than tall, a vertical part at
            // least half the horizontal one becomes a full diagonal, otherwise it is dropped; dx =
            // 300, dy = 200 gives y2 = y + 300, while dy = 100 gives y2 = y.
            if (System.Math.Abs(x2 - x) > System.Math.Abs(y2 - y))
            {
                if (y2 > y)
                {
                    if (y2 - y >= System.Math.Abs(x2 - x) / 2)
                    {
                        y2 = y + System.Math.Abs(x2 - x);
                    }
                    else
                    {
                        y2 = y ;
                    }
                }
                else
                {
                    if (y - y2 >= System.Math.Abs(x2 - x) / 2)
                    {
                        y2 = y - System.Math.Abs(x2 - x);
                    }
                    else
                    {
                        y2 = y;
                    }
                }
            }
            else
            {
                // Same snapping when the drag is taller than wide, adjusting x2 instead.
                if (x2 > x)
                {
                    if (x2 - x >= System.Math.Abs(y2 - y) / 2)
                    {
                        x2 = x + System.Math.Abs(y2 - y);
                    }
                    else
                    {
                        x2 = x;
                    }
                }
                else
                {
                    if (x - x2 >= System.Math.Abs(y2 - y) / 2)
                    {
                        x2 = x - System.Math.Abs(y2 - y);
                    }
                    else
                    {
                        x2 = x;
                    }
                }
            }

            // Local y grows upward while rows count downward, so rows are flipped; with lastIndex
            // 10 and 100-unit cells, y = 1050 gives (int)10.5 = 10 and row 0.
            int beginX = (int)(x / cellSize.x );
            int beginY = lastIndex - (int)(y / cellSize.y );
            int endx = (int)(x2 / cellSize.x);
            int endy = lastIndex - (int)(y2 / cellSize.y);

            // Clamps all four indices into 0..lastIndex. Because of this, the out-of-range
            // branches further down can no longer be reached.
            if (beginX < 0)
                beginX = 0;
            else if(beginX > lastIndex)
                beginX = lastIndex;
            if (beginY < 0)
                beginY = 0;
            else if (beginY > lastIndex)
                beginY = lastIndex;
            if (endx < 0)
                endx = 0;
            else if (endx > lastIndex)
                endx = lastIndex;
            if (endy < 0)
                endy = 0;
            else if (endy > lastIndex)
                endy = lastIndex;

            // When start and end share a row or a column the selection is already straight and is
            // kept as it is.
            if (beginY == endy)
            {
                if(endx > lastIndex)
                {
                    endx = lastIndex;
                }
                else if (endx < 0)
                {
                    endx = 0;
                }
            }else if(beginX == endx)
            {
                if (endy > lastIndex)
                {
                    endy = lastIndex;
                }
                else if(endy < 0)
                {
                    endy = 0;
                }
            }else if(endx > lastIndex)
            {
                if (endy > lastIndex)
                {
                    endx = lastIndex;
                    endy = lastIndex;
                    if (System.Math.Abs(endx - beginX) > System.Math.Abs(endy - beginY))
                    {
                        endx = beginX + System.Math.Abs(endy - beginY);
                    }
                    else
                    {
                        endy = beginY + System.Math.Abs(endx - beginX);
                    }
                }
                else if (endy < 0)
                {
                    endx = lastIndex;
                    endy = 0;
                    if (System.Math.Abs(endx - beginX) > System.Math.Abs(endy - beginY))
                    {
                        endx = beginX + System.Math.Abs(endy - beginY);
                    }
                    else
                    {
                        endy = beginY - System.Math.Abs(endx - beginX);
                    }
                }else if(System.Math.Abs(lastIndex - beginX) > System.Math.Abs(endy - beginY))
                {
                    endx = beginX + System.Math.Abs(endy - beginY);
                }
                else
                {
                    endx = lastIndex;
                    if (endy > beginY)
                    {
                        endy = beginY + System.Math.Abs(endx - beginX);
                    }
                    else
                    {
                        endy = beginY - System.Math.Abs(endx - beginX);
                    }
                }
            }else if(endx < 0)
            {
                if (endy > lastIndex)
                {
                    endx = 0;
                    endy = lastIndex;
                    if (System.Math.Abs(-beginX) > System.Math.Abs(endy - beginY))
                    {
                        endx = beginX - System.Math.Abs(endy - beginY);
                    }
                    else
                    {
                        endy = beginY + System.Math.Abs(endx - beginX);
                    }
                }
                else if (endy < 0)
                {
                    endx = lastIndex;
                    endy = 0;
                    if (System.Math.Abs(-beginX) > System.Math.Abs(endy - beginY))
                    {
                        endx = beginX - System.Math.Abs(endy - beginY);
                    }
                    else
                    {
                        endy = beginY - System.Math.Abs(endx - beginX);
                    }
                }else if (System.Math.Abs(-beginX) > System.Math.Abs(endy - beginY))
                {
                    endx = beginX - System.Math.Abs(endy - beginY);
                }
                else
                {
                    endx = 0;
                    if (endy > beginY)
                    {
                        endy = beginY + System.Math.Abs(endx - beginX);
                    }
                    else
                    {
                        endy = beginY - System.Math.Abs(endx - beginX);
                    }
                }
            }else if (endy > lastIndex)
            {
                endy = lastIndex;
                if (System.Math.Abs(endx - beginX) > System.Math.Abs(endy - beginY))
                {
                    if (endx > beginX)
                    {
                        endx = beginX + System.Math.Abs(endy - beginY);
                    }
                    else
                    {
                        endx = beginX - System.Math.Abs(endy - beginY);
                    }
                }
                else
                {
                    endy = beginY + System.Math.Abs(endx - beginX);
                }
            }else if (endy < 0)
            {
                endy = 0;
                if (System.Math.Abs(endx - beginX) > System.Math.Abs(endy - beginY))
                {
                    if (endx > beginX)
                    {
                        endx = beginX + System.Math.Abs(endy - beginY);
                    }
                    else
                    {
                        endx = beginX - System.Math.Abs(endy - beginY);
                    }
                }
                else
                {
                    endy = beginY - System.Math.Abs(endx - beginX);
                }
            }else if (System.Math.Abs(endx - beginX) > System.Math.Abs(endy - beginY))
            {
                if (endx > beginX)
                {
                    endx = beginX + System.Math.Abs(endy - beginY);
                }
                else
                {
                    endx = beginX - System.Math.Abs(endy - beginY);
                }
            }
            else if (endy > beginY)
            {

                // Here the vertical span is the longer one; start (1,1) and end (3,5) give endy =
                // 1 + 2 = 3.
                endy = beginY + System.Math.Abs(endx - beginX);
            }
            else
            {
                endy = beginY - System.Math.Abs(endx - beginX);
            }
            
            // This runs on every drag event, so tempPositions and the drawn line always follow the
            // latest pointer position.
            EndlessQuestion.instance.OnDragText(beginX, beginY, endx, endy);

            startX = beginX;
            startY = beginY;
            this.endX = endx;
            this.endY = endy;
        }
    }

    internal void DrawLine(Vector2 pos, Vector2 pos2)
    {
        // Both y values are lowered by half this rect's height plus its bottom offset; with a
        // height of 1000 and offsetMin.y of 200, each y drops by 700.
        Vector2 size = gameObject.GetComponent<RectTransform>().sizeDelta;
        RectTransform rect = gameObject.GetComponent<RectTransform>();
        // Drawing into lines[answerNumbers] reuses one renderer for every attempt until a word is
        // found and the counter moves on.
        LineRenderer lineRenderer = lines[GetAnswerNumber()].GetComponent<LineRenderer>();
        Color color = GetColor(GetAnswerNumber());
        lineRenderer.material.color = color;
        lineRenderer.positionCount = 2;
        pos.y = pos.y - (size.y / 2 + rect.offsetMin.y);
        pos2.y = pos2.y - (size.y / 2 + rect.offsetMin.y);
        lineRenderer.SetWidth(0.35f, 0.35f);
        lineRenderer.SetPosition(0, pos);
        lineRenderer.SetPosition(1, pos2);
    }

    private void OnPointerUp(PointerEventData eventData, GameObject obj)
    {
        if (pointerDown)
        {
            int index = 0;
            // index runs in step with the slots of EndlessAnswer, so a match on answers[k] refers
            // to slot k.
            foreach (var item in EndlessAnswer.instance.answers)
            {
                if (IsMatch(item))
                {
                    EndlessQuestion.instance.AnswerSuccess();
                    // A match on an answered slot, or with timeUptimeValue at 0 or below, moves on
                    // to the next answer and in the end erases the line.
                    if (!EndlessAnswer.instance.IsAnswered(index) && EndlessController.instance.timeUptimeValue > 0)
                    {
                        EndlessAnswer.instance.AnswerTheQuestion(index);
                        pointerDown = false;
                        AnimText.instance.DoEndlessAnimtion();
                        Sound.instance.Play(Sound.Others.Match, 1);
                        answerNumbers++;
                        // Each found word adds the match reward from ServerConfigManager to the
                        // timer.
                        EndlessController.instance.addTime(ServerConfigManager.GetInstance().getMatchWordReward());
                        totalAnswerNumbers++;
                        // Both directions of the selection are passed, so a hint is cancelled
                        // whichever way the word was dragged.
                        Hint.instance.CancelHintAnswer(new Vector4(startX, startY, endX, endY),new Vector4(endX, endY, startX, startY));
                        // Answers.Count counts every word, queued ones included, so the level ends
                        // only when all words are found.
                        if (answerNumbers >= gameLevel.Answers.Count)
                        {
                            StatisticAnalysis.GameClear(Hint.instance.HintOneNumber, Hint.instance.HintTwoNumber, EndlessController.instance.GetPlayTime(), Hint.instance.HintReWard, 0, false);
                            answerNumbers = 0;
                            EndlessAnswer.instance.clear();
                            // disAni is set before the fade-out starts, and doAni clears it when
                            // row 10 finishes.
                            EndlessQuestion.instance.disAni = true;
                            EndlessQuestion.instance.clear(0);
                            clear();
                            EndlessController.instance.loadSource();
                        }
                        // Returning here skips the erase below, so the found word's line stays
                        // drawn.
                        return;
                    }
                }
                index++;
            }
        }
        // Any release that does not find a new word erases the line of the current slot.
        LineRenderer lr = lines[GetAnswerNumber()].GetComponent<LineRenderer>();
        lr.positionCount = 0;
        pointerDown = false;
    }

    private bool IsMatch(string item)
    {
        // An answer is "row,column,row,column": "3,0,3,4" gives start column 0, row 3 and end
        // column 4, row 3; a drag either way between those cells matches, and non-numeric parts
        // make int.Parse throw.
        string[] split = item.Split(',');
        int beginX = int.Parse(split[1] );
        int beginY = int.Parse(split[0] );
        int endx = int.Parse(split[3] );
        int endy = int.Parse(split[2] );

        return (beginY == startY && beginX == startX && endx == endX && endy == endY) 
            || (beginY == endY  && beginX == endX && endx == startX && endy == startY);
    }

    public void clear()
    {
        // Only children named "Line(Clone)", the name Instantiate gives copies of the line object,
        // are removed; Destroy is deferred, so indices stay valid during the loop.
        int size = QuestionBg.childCount;
        for (int i = 0; i < size; i++)
        {
            if (QuestionBg.GetChild(i) != null)
            {
                if (QuestionBg.GetChild(i).gameObject.name.Equals("Line(Clone)"))
                {
                    Destroy(QuestionBg.GetChild(i).GetComponent<LineRenderer>().material);
                    Destroy(QuestionBg.GetChild(i).gameObject);
                }
            }
        }
    }
}
