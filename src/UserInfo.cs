/*
 * Fills the user panel at start: FacebookController delivers the icon and the id and name by
 * callback, and an empty name or a null icon leaves that field unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class UserInfo : MonoBehaviour
{
    //用户名
    public Text name;

    //头像
    public CircleImage icon;

    //胜率统计
    public Text recordInfo;

    private void Start()
    {
        FacebookController.instance.LoadUserIcon(OnUserIconLoaded);
        FacebookController.instance.LoadUserIdAndName(OnUserIdAndNameLoaded);
    }

    private void OnUserIdAndNameLoaded(string userId, string userName)
    {
        if (!string.IsNullOrEmpty(userName))
        {
            name.text = userName;
        }
    }

    //用户头像加载完成
    private void OnUserIconLoaded(Texture texture)
    {
        if (texture != null)
        {
            // The icon is copied to a readable Texture2D first; the sprite covers the whole
            // texture with its pivot at the bottom-left corner.
            icon.sprite = Sprite.Create(PlayerUtil.Texture2Texture2D(texture), new Rect(0, 0, texture.width, texture.height), new Vector2(0, 0));
         }
    }
}
