/*
 * Shows or hides the dialog backdrop image. It turns on when the dialog controller reports dialogs
 * opened, and off when they close or a new scene finishes loading. Scene events follow enable and
 * disable, while controller events follow Start and OnDestroy.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class DialogOverlay : MonoBehaviour
{

    private Image overlay = null;
    void Awake()
    {
        overlay = GetComponent<Image>();
    }
    // Use this for initialization
    void Start()
    {
        DialogController.instance.onDialogsOpened += OnDialogOpened;
        DialogController.instance.onDialogsClosed += OnDialogClosed;
    }

    void OnEnable()
    {
        SceneManager.sceneLoaded += OnLevelFinishedLoading;
    }

    void OnDisable()
    {
        SceneManager.sceneLoaded -= OnLevelFinishedLoading;
    }

    void OnLevelFinishedLoading(Scene scene, LoadSceneMode mode)
    {
        overlay.enabled = false;
    }

    void OnDialogOpened()
    {
        overlay.enabled = true;
    }

    void OnDialogClosed()
    {
        overlay.enabled = false;
    }

    private void OnDestroy()
    {
        DialogController.instance.onDialogsOpened -= OnDialogOpened;
        DialogController.instance.onDialogsClosed -= OnDialogClosed;
    }

}
