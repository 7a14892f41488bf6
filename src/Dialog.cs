using System;
using UnityEngine;

/// <summary>
/// A popup. Show counts it as open with DialogController; Close plays the hide animation, then
/// runs OnDialogCompleteClosed and destroys the dialog (one from the scene is only hidden).
/// Subclasses hide Awake and Start, so nothing essential lives there.
/// </summary>
public class Dialog : MonoBehaviour
{
    public const float HIDE_TIME = 0.25f;

    public GameObject title;

    // Never null: handlers are added and removed, and the call needs no check.
    public Action onDialogCompleteClosed = delegate { };

    // Set by DialogController.ShowDialog for the copies it makes from its prefabs.
    internal DialogType dialogType;
    internal bool fromPrefab;
    private bool closing;

    protected virtual void Awake()
    {
    }

    protected virtual void Start()
    {
    }

    protected virtual void Update()
    {
    }

    public virtual void Show()
    {
        closing = false;
        gameObject.SetActive(true);
        if (DialogController.instance != null)
        {
            DialogController.instance.OnDialogShown(this);
        }
    }

    /// <summary>
    /// The dialog stops counting as open at once; the rest follows HIDE_TIME later, so a
    /// handler added right after Close still runs.
    /// </summary>
    public virtual void Close()
    {
        if (closing || !gameObject.activeInHierarchy)
        {
            return;
        }
        closing = true;
        if (DialogController.instance != null)
        {
            DialogController.instance.OnDialogClosed(this);
        }
        Timer.Schedule(this, HIDE_TIME, () =>
        {
            OnDialogCompleteClosed();
            if (fromPrefab)
            {
                Destroy(gameObject);
            }
            else
            {
                gameObject.SetActive(false);
            }
        });
    }

    public virtual void OnDialogCompleteClosed()
    {
        onDialogCompleteClosed();
    }
}
