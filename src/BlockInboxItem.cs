/*
 * Inbox row for a blocked friend: it sets nothing beyond the base row setup, and its delete action
 * asks InboxManager to unblock that friend by ID.
 */
using UnityEngine;

public class BlockInboxItem : InboxItem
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

    void OnDelete()
    {
        if(friend == null)
            throw new System.ArgumentNullException();

        Debug.Log("OnDelete : " + friend.name);
        InboxManager.instance.UnBlockFriend(friend.friendID);
    }
}
