/*
 * At start, asks FacebookController for invitable friends and hands them to the list view; a null
 * result leaves the view untouched.
 */
using NSUListView;
using System.Collections.Generic;
using UnityEngine;

public class FriendList : MonoBehaviour
{
    public IUListView listView;

    void Start()
    {
        FacebookController.instance.GetInvitableFriends(OnGetInvitableFriendsComplete);
    }

    private void OnGetInvitableFriendsComplete(List<InvitableFriend> obj)
    {
        if (obj != null)
        {
            // Copied into a List<object> because the view's SetData takes that type.
            List<object> friends = new List<object>();
            for (int i = 0; i < obj.Count; i++)
            {
                friends.Add(obj[i]);
            }
            listView.SetData(friends);
        }
    }
}
