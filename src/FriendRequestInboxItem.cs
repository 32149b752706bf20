/*
 * Inbox row for a pending friend request. Setup adds nothing to the base row, so no last-message
 * preview or mute icon is set. Accept and delete become InboxManager calls keyed by the friend's
 * ID, and both throw if no friend is bound.
 */
using UnityEngine;

public class FriendRequestInboxItem : InboxItem
{
    void Awake()
    {
        base.Awake();
    }

    void OnEnable()
    {
        base.OnEnable();
    }

    void OnDisable()
    {
        base.OnDisable();
    }

    public override void SetupOverride()
    {
        
    }

    void OnAccept()
    {
        if(friend == null)
            throw new System.ArgumentNullException();

        Debug.Log("OnAccept : " + friend.name);
        InboxManager.instance.AcceptFriendRequest(friend.friendID);
    }

    void OnDelete()
    {
        if(friend == null)
            throw new System.ArgumentNullException();

        Debug.Log("OnDelete : " + friend.name);
        InboxManager.instance.DeleteFriendRequest(friend.friendID);
    }
}
