using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a short message in its Text, which is hidden otherwise.
/// </summary>
public class Toast : MonoBehaviour
{
    public static Toast instance;
    public Text message;

    void Awake()
    {
        instance = this;
    }

    // The message appears after delay seconds and stays for duration seconds.
    public void ShowShopMessage(string text, float delay, float duration)
    {
        StopAllCoroutines();
        StartCoroutine(Show(text, delay, duration));
    }

    private IEnumerator Show(string text, float delay, float duration)
    {
        message.gameObject.SetActive(false);
        yield return new WaitForSeconds(delay);
        message.text = text;
        message.gameObject.SetActive(true);
        yield return new WaitForSeconds(duration);
        message.gameObject.SetActive(false);
    }
}
