/*
 * Signs in with Facebook read permissions, then fetches the player's name and stores name, id and
 * the login flag through CUtils before raising onFacebookLoginComplete. The other methods query
 * the Graph API and hand their results to callbacks. Avatars are read from a PNG cache under the
 * persistent data path when present, and are otherwise downloaded and saved there. The rival's
 * Facebook id comes from PlayerUtil.rivalId with any "fb" prefix removed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Facebook.Unity;
using UnityEngine;

// Facebook sign-in, invitations and friends, and the names and avatars of the player and the rival.
public class FacebookController : MonoBehaviour
{
    public static FacebookController instance;
    public event Action onFacebookLoginComplete;

    private const string ICON_FOLDER = "Avatar";

    void Awake()
    {
        instance = this;
        // Starts SDK initialization as soon as the object exists; the other FB calls here depend
        // on it.
        FB.Init();
    }

    public void LoginFacebook()
    {
        FB.LogInWithReadPermissions(new List<string> { "public_profile", "user_friends" }, login =>
        {
            // A cancelled or failed login leaves the stored user data and login flag unchanged and
            // raises no event.
            if (!FB.IsLoggedIn || !string.IsNullOrEmpty(login.Error))
            {
                return;
            }
            // The id comes from the access token, not the /me reply, so it is saved even when that
            // reply lacks a name; the name then becomes empty.
            string id = AccessToken.CurrentAccessToken.UserId;
            FB.API("/me?fields=id,name", HttpMethod.GET, me =>
            {
                CUtils.SaveUserNameAndId(Field(me, "name") ?? "", id);
                CUtils.SetLogin(true);
                if (onFacebookLoginComplete != null)
                {
                    onFacebookLoginComplete();
                }
            });
        });
    }

    public void Invite()
    {
        FB.AppRequest("Come and find words with me!", title: "Word search");
    }

    public void GetInvitableFriends(Action<List<InvitableFriend>> callback)
    {
        FB.API("/me/invitable_friends?fields=id,name", HttpMethod.GET, result =>
        {
            // A reply without "data" gives the callback null, which differs from an empty list for
            // a reply with no friends.
            if (result.ResultDictionary == null || !result.ResultDictionary.ContainsKey("data"))
            {
                callback(null);
                return;
            }
            List<InvitableFriend> friends = new List<InvitableFriend>();
            foreach (object friend in (IEnumerable<object>)result.ResultDictionary["data"])
            {
                // Only the name is kept; each entry must contain a "name" key or this cast and
                // lookup throw.
                friends.Add(new InvitableFriend { name = (string)((IDictionary<string, object>)friend)["name"] });
            }
            callback(friends);
        });
    }

    public void LoadUserIdAndName(Action<string, string> callback)
    {
        callback(CUtils.GetUserId(), PlayerUtil.GetUserName());
    }

    public void LoadUserIcon(Action<Texture> callback)
    {
        // When not logged in or no id is stored, the callback is never called.
        if (CUtils.IsLogin() && !string.IsNullOrEmpty(CUtils.GetUserId()))
        {
            LoadIcon(CUtils.GetUserId(), callback);
        }
    }

    public void LoadUserIdAndNameById(Action<string> callback)
    {
        // Falls back to PlayerUtil.rivalName when the reply has no name.
        FB.API("/" + RivalId() + "?fields=name", HttpMethod.GET, result => callback(Field(result, "name") ?? PlayerUtil.rivalName));
    }

    public void LoadUserIconById(Action<Texture> callback)
    {
        LoadIcon(RivalId(), callback);
    }

    private static string RivalId()
    {
        string id = PlayerUtil.rivalId ?? "";
        // Example: "fb12345" becomes "12345", "abc" stays "abc", and a null rival id becomes "".
        return id.StartsWith("fb") ? id.Substring(2) : id;
    }

    private static string Field(IResult result, string key)
    {
        // Gives null for a missing key or a value that is not a string.
        return result.ResultDictionary != null && result.ResultDictionary.ContainsKey(key) ? result.ResultDictionary[key] as string : null;
    }

    // The avatar saved on the device, else the profile picture, which is then saved.
    private void LoadIcon(string userId, Action<Texture> callback)
    {
        // The cache file is named after the user id, inside the Avatar folder.
        if (File.Exists(Application.persistentDataPath + "/" + ICON_FOLDER + "/" + userId + ".png"))
        {
            StartCoroutine(PlayerUtil.LoadRenderTextureFromPNG(callback, ICON_FOLDER, userId));
            return;
        }
        FB.API("/" + userId + "/picture?type=square&width=128&height=128", HttpMethod.GET, result =>
        {
            // Without a texture the callback never runs.
            if (result.Texture != null)
            {
                PlayerUtil.SaveRenderTextureToPNG(result.Texture, ICON_FOLDER, userId);
                callback(result.Texture);
            }
        });
    }
}
