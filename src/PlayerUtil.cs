/*
 * Holds static state about the current rival and the match tally, plus helpers for the local user:
 * reading a texture's pixels back, saving and loading an icon PNG under persistentDataPath,
 * building a user id and name with guest fallbacks, and marking categories unlocked from a comma
 * list. Texture2Texture2D and SaveRenderTextureToPNG both blit into a temporary RenderTexture,
 * make it active for ReadPixels, then restore the previous active target.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class PlayerUtil
{
    //当前对手的id
    public static string rivalId = string.Empty;

    //当前对手的类型
    public static string rivalType = "Guest";

    /// <summary>
    /// 当前对手的头像
    /// </summary>  
    public static Texture rivalIcon;

    /// <summary>
    ///  当前对手的名称
    /// </summary>  
    public static string rivalName;

    /// <summary>
    /// 对手的信息
    /// </summary>
    public static string playerData;

    /// <summary>
    /// 游戏胜利局数
    /// </summary>
    public static int winNum;

    /// <summary>
    /// 游戏失败局数
    /// </summary>
    public static int loseNum;




    public static Texture2D Texture2Texture2D(Texture texture)
    {
        // ReadPixels copies from the active RenderTexture, so the blit target is made active first
        // and the previous one restored afterwards; the result is a CPU-readable copy of a texture
        // that may not be readable itself.
        Texture2D texture2D = new Texture2D(texture.width, texture.height, TextureFormat.RGBA32, false);
        RenderTexture currentRT = RenderTexture.active;
        RenderTexture renderTexture = RenderTexture.GetTemporary(texture.width, texture.height, 32);
        Graphics.Blit(texture, renderTexture);
        RenderTexture.active = renderTexture;
        texture2D.ReadPixels(new Rect(0, 0, renderTexture.width, renderTexture.height), 0, 0);
        texture2D.Apply();
        RenderTexture.active = currentRT;
        RenderTexture.ReleaseTemporary(renderTexture);
        return texture2D;
    }



    internal static void InitUser()
    {
        if (!IsLogined())
        {
            // A user who is not logged in has the stored name and id cleared, so GetUserId and
            // GetUserName fall back to their guest values.
            CUtils.SaveUserNameAndId(string.Empty, string.Empty);
        }
    }

    /// <summary>
    /// 保存头像
    /// </summary>
    public static bool SaveRenderTextureToPNG(Texture texture, string contents, string pngName)
    {
        RenderTexture temp = RenderTexture.GetTemporary(texture.width, texture.height, 32);
        Graphics.Blit(texture, temp);
        RenderTexture currentRT = RenderTexture.active;//当前活动渲染目标
        RenderTexture.active = temp;
        Texture2D myTexture2D = new Texture2D(temp.width, temp.height, TextureFormat.ARGB32, false);
        myTexture2D.ReadPixels(new Rect(0, 0, temp.width, temp.height), 0, 0);
        byte[] bytes = myTexture2D.EncodeToPNG();
        if (!Directory.Exists(Application.persistentDataPath + "/" + contents))
        {
            Directory.CreateDirectory(Application.persistentDataPath + "/" + contents);
        }
        // FileMode.Create replaces any existing file, so each save overwrites
        // persistentDataPath/contents/pngName.png.
        FileStream file = File.Open(Application.persistentDataPath + "/" + contents + "/" + pngName + ".png", FileMode.Create);
        BinaryWriter writer = new BinaryWriter(file);
        writer.Write(bytes);
        file.Close();
        UnityEngine.Object.DestroyImmediate(myTexture2D);
        myTexture2D = null;
        RenderTexture.active = currentRT;
        RenderTexture.ReleaseTemporary(temp);
        return true;
    }

    /// <summary>
    /// 从本地加载头像
    /// </summary>
    public static IEnumerator LoadRenderTextureFromPNG(Action<Texture> onUserIconLoaded, string contents, string pngName)
    {
        // Must be run as a coroutine; if the load reports an error, the callback is never called.
        WWW www = new WWW("file://" + Application.persistentDataPath + "/" + contents + "/" + pngName + ".png");
        yield return www;
        if (www.isDone && string.IsNullOrEmpty(www.error))
        {
            //从本地加载成功
            onUserIconLoaded(www.texture);
        }
    }
    public static string GetUserId()
    {
        string id = CUtils.GetUserId();
        if (!string.IsNullOrEmpty(id))
        {
            // A stored id gets an "fb" prefix; without one, the device identifier with a "guest"
            // prefix is used instead.
            id = "fb" + id;
        }
        else
        {
            id = "guest" + SystemInfo.deviceUniqueIdentifier;
        }
        return id;
    }

    internal static string GetUserName()
    {
        string name = CUtils.GetUserName();
        if (string.IsNullOrEmpty(name))
        {
            name = "Guest";
        }
        return name;
    }

    public static bool IsLogined()
    {
        return CUtils.IsLogin();

    }

    public static List<CategoryData> GetCatagoryList(List<CategoryData> catagoryList, string unlockData)
    {

        // Wrapping in commas makes each match exact: for "1,3" the text becomes ",1,3,", so order
        // 1 matches but order 13 does not, and an empty string unlocks nothing. The list is
        // changed in place and returned.
        unlockData = "," + unlockData + ",";

        for (int i = 0; i < catagoryList.Count; i++)
        {
            if(unlockData.Contains("," + catagoryList[i].order + ","))
            {
                catagoryList[i].unLock = true;
            }
            else
            {
                catagoryList[i].unLock = false;
            }
        }
        return catagoryList;
    }
}
