using System;
using System.Collections.Generic;
using UnityEngine;

public enum DialogShow
{
    REPLACE_CURRENT
}

/// <summary>
/// Makes the scene's dialogs from baseDialogs, indexed by (int)DialogType (a null entry means the
/// scene has none of that type), under dialogParent (this object when unset), and tracks which
/// dialogs are open, including those shown by other means.
/// </summary>
public class DialogController : MonoBehaviour
{
    public static DialogController instance;

    public Dialog[] baseDialogs;
    public Transform dialogParent;

    // onDialogsOpened fires when the first dialog opens, onDialogsClosed when the last closes.
    public event Action onDialogsOpened;
    public event Action onDialogsClosed;

    private readonly List<Dialog> openDialogs = new List<Dialog>();

    void Awake()
    {
        instance = this;
    }

    public List<Dialog> OpenDialogs
    {
        get
        {
            // A dialog destroyed without closing no longer counts.
            openDialogs.RemoveAll(d => d == null);
            return openDialogs;
        }
    }

    public Dialog current
    {
        get { return OpenDialogs.Count > 0 ? openDialogs[openDialogs.Count - 1] : null; }
    }

    public Dialog ShowDialog(DialogType type, DialogShow option)
    {
        if (option == DialogShow.REPLACE_CURRENT && current != null)
        {
            current.Close();
        }
        int index = (int)type;
        if (baseDialogs == null || index >= baseDialogs.Length || baseDialogs[index] == null)
        {
            Debug.LogWarning("No dialog " + type + " in this scene");
            return null;
        }
        Dialog dialog = Instantiate(baseDialogs[index], dialogParent != null ? dialogParent : transform);
        dialog.dialogType = type;
        dialog.fromPrefab = true;
        dialog.gameObject.SetActive(true);
        dialog.Show();
        return dialog;
    }

    public void CloseDialog(DialogType type)
    {
        foreach (Dialog dialog in OpenDialogs.ToArray())
        {
            if (dialog.fromPrefab && dialog.dialogType == type)
            {
                dialog.Close();
            }
        }
    }

    public bool IsDialogShowing()
    {
        return OpenDialogs.Count > 0;
    }

    internal void OnDialogShown(Dialog dialog)
    {
        if (OpenDialogs.Contains(dialog))
        {
            return;
        }
        openDialogs.Add(dialog);
        if (openDialogs.Count == 1 && onDialogsOpened != null)
        {
            onDialogsOpened();
        }
    }

    internal void OnDialogClosed(Dialog dialog)
    {
        if (openDialogs.Remove(dialog) && OpenDialogs.Count == 0 && onDialogsClosed != null)
        {
            onDialogsClosed();
        }
    }
}
