/*
 * At Start, turns two underline texts into clickable links by adding a Button to each. The first
 * opens a web page and the second only writes a log message.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class FbDialogLoginText : MonoBehaviour {
    public Text linkText;//存放文字内容文本，挂载后面的脚本
    public Text underline;//存放下划线文本，一个字母一个字母挂载过来
	public Text underline1;
	// Use this for initialization
	void Start () {
        CreateLink(linkText, onClickBtn);
        CreateLink1(linkText, onClickBtn1);
    }

    public void CreateLink(Text text ,UnityAction onClickBtn)
    {
        // The text passed in is only checked for null. The button goes on underline, whatever text
        // is passed.
        if (text == null) return;

        Button btn = underline.gameObject.AddComponent<Button>();
        btn.onClick.AddListener(onClickBtn);
    }
	public void CreateLink1(Text text ,UnityAction onClickBtn)
	{
		// The button goes on underline1, so each of the two texts gets its own click handler.
		if (text == null) return;
		Button btn = underline1.gameObject.AddComponent<Button>();
		btn.onClick.AddListener(onClickBtn);
	}

    private void onClickBtn()
    {
        Application.OpenURL("https://www.baidu.com");
    }
	private void onClickBtn1()
	{
		Debug.Log("sdfghd");
	}
}
