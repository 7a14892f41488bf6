/*
 * List row showing an InvitableFriend's name; any other data type fails the cast.
 */
using UnityEngine;
using UnityEngine.UI;

public class FriendItem : NSUListView.IUListItemView
{
    public Text text;

    public override void SetData(object data)
    {
        InvitableFriend friend = (InvitableFriend)data;
        text.text = friend.name;
    }
}
