// Replacement for iTween: MoveTo along a path or to a position, ScaleTo, loops, and the oncomplete message at the end (linear easing only).
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum LoopType { none, loop, pingPong }

    Dictionary<string, object> args;
    bool scale, done, back;
    Vector3[] points;
    float clock, duration;
    LoopType loopType;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable();
        // With an odd number of arguments the last one is dropped, whereas iTween logs an error
        // and returns null.
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            table[args[i]] = args[i + 1];
        }
        return table;
    }

    public static void MoveTo(GameObject target, Hashtable args) => Launch(target, args, false);

    public static void ScaleTo(GameObject target, Hashtable args) => Launch(target, args, true);

    public static void ScaleTo(GameObject target, Vector3 scale, float time) => Launch(target, Hash("scale", scale, "time", time), true);

    // The arguments are copied (keys in any case), so later changes to the table do not count; a new tween replaces a running one of its kind.
    static void Launch(GameObject target, Hashtable table, bool scale)
    {
        foreach (iTween old in target.GetComponents<iTween>())
        {
            if (old.scale == scale && !old.done)
            {
                old.Finish(false);
            }
        }
        Dictionary<string, object> args = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        foreach (DictionaryEntry entry in table)
        {
            args[entry.Key.ToString()] = entry.Value;
        }
        iTween tween = target.AddComponent<iTween>();
        tween.args = args;
        tween.scale = scale;
        tween.clock = -tween.Number("delay", 0);
        // The loop type must be an iTween.LoopType value here, so a string such as "pingPong",
        // which iTween also accepts and parses, fails this cast.
        tween.loopType = args.TryGetValue("looptype", out object loop) ? (LoopType)loop : LoopType.none;
    }

    float Number(string key, float value) => args.TryGetValue(key, out object number) ? Convert.ToSingle(number) : value;

    void Begin()
    {
        Vector3 from = scale ? transform.localScale : transform.position;
        List<Vector3> path = new List<Vector3> { from };
        if (scale)
        {
            path.Add((Vector3)args["scale"]);
        }
        else if (args.TryGetValue("path", out object given))
        {
            path.AddRange((Vector3[])given);
            if (path[1] == from)
            {
                path.RemoveAt(0);
            }
        }
        else
        {
            path.Add((Vector3)args["position"]);
        }
        points = path.ToArray();
        duration = args.ContainsKey("speed") ? Length(points.Length - 1) / Number("speed", 1) : Number("time", 1);
    }

    float Length(int count)
    {
        float length = 0;
        for (int i = 1; i <= count; i++)
        {
            length += Vector3.Distance(points[i - 1], points[i]);
        }
        return length;
    }

    // The point at a fraction of the path's length.
    Vector3 At(float fraction)
    {
        float left = fraction * Length(points.Length - 1);
        for (int i = 1; i < points.Length; i++)
        {
            float step = Vector3.Distance(points[i - 1], points[i]);
            if (left <= step && step > 0)
            {
                return Vector3.Lerp(points[i - 1], points[i], left / step);
            }
            left -= step;
        }
        return points[points.Length - 1];
    }

    void Update()
    {
        if (done || (clock += Time.deltaTime) < 0)
        {
            return;
        }
        if (points == null)
        {
            Begin();
        }
        while (loopType != LoopType.none && duration > 0 && clock >= duration)
        {
            clock -= duration;
            back = loopType == LoopType.pingPong && !back;
        }
        float fraction = duration > 0 ? Mathf.Min(clock / duration, 1) : 1;
        Vector3 value = At(back ? 1 - fraction : fraction);
        if (scale)
        {
            transform.localScale = value;
        }
        else
        {
            transform.position = value;
        }
        if (fraction >= 1)
        {
            Finish(true);
        }
    }

    void Finish(bool complete)
    {
        done = true;
        Destroy(this);
        if (complete && args.TryGetValue("oncomplete", out object method))
        {
            GameObject target = args.TryGetValue("oncompletetarget", out object other) ? (GameObject)other : gameObject;
            args.TryGetValue("oncompleteparams", out object parameter);
            target.SendMessage((string)method, parameter);
        }
    }
}
