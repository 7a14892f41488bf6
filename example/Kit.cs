// Scene-building helpers for the host: what the engine's editor would lay out for a scene or a prefab.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

// A button's int argument, as the inspector passes it to OnButtonClick(int).
public class IntButton : MonoBehaviour
{
    public int value;
    public Component target;

    public void Press()
    {
        target.SendMessage("OnButtonClick", value);
    }
}

public static class Kit
{
    public static GameObject Obj(string name, Transform parent = null, string tag = null)
    {
        var go = new GameObject(name);
        if (parent != null)
        {
            go.transform.SetParent(parent, false);
        }
        if (tag != null)
        {
            go.tag = tag;
        }
        return go;
    }

    public static T Add<T>(string name, Transform parent = null, string tag = null) where T : Component
    {
        return Obj(name, parent, tag).AddComponent<T>();
    }

    public static Text Label(string name, Transform parent, string text = "", string tag = null)
    {
        var label = Add<Text>(name, parent, tag);
        label.text = text;
        return label;
    }

    public static Button Btn(string name, Transform parent, string label, UnityAction onClick)
    {
        var button = Add<Button>(name, parent);
        button.gameObject.AddComponent<Image>();
        if (label != null)
        {
            Label("Text", button.transform, label);
        }
        if (onClick != null)
        {
            button.onClick.AddListener(onClick);
        }
        return button;
    }

    // A prefab: an object outside every scene, copied by Instantiate.
    public static T Prefab<T>(string name) where T : Component
    {
        return EngineHost.CreatePrefab(name).AddComponent<T>();
    }

    // A dialog prefab with its title and, when closeLabel is given, a button that closes it.
    public static T Dialog<T>(string name, string title, string closeLabel = "Close") where T : Dialog
    {
        var dialog = Prefab<T>(name);
        dialog.title = Label("Title", dialog.transform, title).gameObject;
        if (closeLabel != null)
        {
            Btn("Close", dialog.transform, closeLabel, dialog.Close);
        }
        return dialog;
    }

    public static Button IntBtn(Component target, Transform parent, string label, int value)
    {
        var button = Btn(label.Replace(" ", ""), parent, label, null);
        var press = button.gameObject.AddComponent<IntButton>();
        press.value = value;
        press.target = target;
        button.onClick.AddListener(press.Press);
        return button;
    }
}
