// The console host: plays the engine's part for the game's scenes (frames, taps, drags, the screen as text).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Host
{
    public static void Boot()
    {
        // Scenes have to be registered before LoadScene(0) can build the first one, which
        // Scenes.Register puts at index 0 as Home.
        EngineHost.Reset();
        Scenes.Register();
        EngineHost.LoadScene(0);
    }

    /// <summary>
    /// Advances the engine in fixed steps of deltaTime rather than real time, and stops early once
    /// a quit is requested; one second at the default 1/30 gives roughly 30 steps.
    /// </summary>
    public static void Run(float seconds, float deltaTime = 1 / 30f)
    {
        for (float t = 0; t < seconds && !EngineHost.QuitRequested; t += deltaTime)
        {
            EngineHost.Step(deltaTime);
        }
    }

    /// <summary>
    /// Returns a copy of the open dialogs, or an empty list when there is no DialogController, so
    /// callers can count and index it without null checks.
    /// </summary>
    static List<Dialog> OpenDialogs()
    {
        return DialogController.instance == null ? new List<Dialog>() : DialogController.instance.OpenDialogs.ToList();
    }

    /// <summary>
    /// Builds a slash-separated path from the root, such as Canvas/Header/Balance, so that the many
    /// children named Text or Name can be told apart in the listing.
    /// </summary>
    static string PathOf(Transform t)
    {
        return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
    }

    /// <summary>
    /// Yields t and then its descendants depth-first, each parent before its children; Look relies
    /// on this order to reach a board before its cells.
    /// </summary>
    static IEnumerable<Transform> Tree(Transform t)
    {
        yield return t;
        for (int i = 0; i < t.childCount; i++)
        {
            foreach (var c in Tree(t.GetChild(i)))
            {
                yield return c;
            }
        }
    }

    static IEnumerable<Transform> Active()
    {
        // Active roots are expanded to their subtrees and then filtered again, because a child can
        // be inactive under an active root.
        return EngineHost.LiveObjects().Where(o => o.transform.parent == null && o.activeInHierarchy)
            .SelectMany(o => Tree(o.transform)).Where(t => t.gameObject.activeInHierarchy);
    }

    static bool IsGrid(Transform t)
    {
        // A transform with exactly 121 children, the first of which holds a Text, is read as an 11
        // by 11 letter board.
        return t.childCount == 121 && t.GetChild(0).GetComponent<Text>() != null;
    }

    public static string Look()
    {
        var sb = new StringBuilder();
        sb.AppendLine("Scene: " + SceneManager.GetActiveScene().name);
        var dialogs = OpenDialogs();
        if (dialogs.Count > 0)
        {
            sb.AppendLine("Dialogs: " + string.Join(", ", dialogs.Select(d => d.name)));
        }
        var grids = new HashSet<Transform>();
        foreach (var t in Active())
        {
            // Cells of a board that is already printed are skipped; only the direct parent is
            // checked, because cells sit one level below their board.
            if (t.parent != null && grids.Contains(t.parent))
            {
                continue;
            }
            if (IsGrid(t))
            {
                grids.Add(t);
                sb.AppendLine(PathOf(t) + ":");
                for (int r = 0; r < 11; r++)
                {
                    sb.AppendLine("  " + string.Join(" ", Enumerable.Range(0, 11).Select(c => t.GetChild(r * 11 + c).GetComponent<Text>().text)));
                }
                continue;
            }
            var text = t.GetComponent<Text>();
            if (text != null && text.enabled && !string.IsNullOrEmpty(text.text))
            {
                // A Text whose colour alpha is below 0.5 is marked (done).
                sb.AppendLine(PathOf(t) + ": " + text.text + (text.color.a < 0.5f ? "  (done)" : ""));
            }
        }
        var buttons = Buttons().Select(b => b.name).ToList();
        sb.AppendLine("Buttons: " + string.Join(", ", buttons));
        return sb.ToString();
    }

    static IEnumerable<Button> Buttons()
    {
        var dialogs = OpenDialogs();
        // While a dialog is open, only the last one in OpenDialogs is searched, so buttons behind
        // it can be neither listed nor clicked.
        IEnumerable<Transform> scope = dialogs.Count > 0 ? Tree(dialogs.Last().transform).Where(t => t.gameObject.activeInHierarchy) : Active();
        return scope.Select(t => t.GetComponent<Button>()).Where(b => b != null && b.enabled && b.interactable);
    }

    public static bool Click(string name)
    {
        // A button is matched by object name first and then by the text of any Text on it or below
        // it, so both "click RemoveAds" and "click Remove ads" work.
        var button = Buttons().FirstOrDefault(b => b.name == name)
            ?? Buttons().FirstOrDefault(b => Tree(b.transform).Any(t => t.GetComponent<Text>() != null && t.GetComponent<Text>().text == name));
        if (button == null)
        {
            return false;
        }
        EngineHost.Click(button);
        return true;
    }

    public static bool Drag(int c1, int r1, int c2, int r2)
    {
        // The drag is refused while a dialog is open or while no active object carries a
        // UIEventListener; columns and rows count from 0, with row 0 at the top.
        if (OpenDialogs().Count > 0)
        {
            return false;
        }
        var grid = Active().FirstOrDefault(t => t.GetComponent<UIEventListener>() != null);
        if (grid == null)
        {
            return false;
        }
        var cell = Active().First(IsGrid).GetComponent<GridLayoutGroup>().cellSize.x;
        var origin = (Vector2)grid.position;
        // Maps a cell to a point relative to the listener's position, which is taken as cell (5,
        // 5); with a cell size of 10, cell (0, 0) lands at origin + (-50, 50).
        Func<int, int, Vector2> point = (c, r) => origin + new Vector2((c - 5) * cell, (5 - r) * cell);
        EngineHost.PointerDown(grid.gameObject, point(c1, r1));
        // One frame runs between down, drag and up, so each pointer event is handled in its own
        // update.
        EngineHost.Step(1 / 30f);
        EngineHost.PointerDrag(grid.gameObject, point(c2, r2));
        EngineHost.Step(1 / 30f);
        EngineHost.PointerUp(grid.gameObject, point(c2, r2));
        return true;
    }
}
