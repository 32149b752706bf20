/*
 * Inbox variant of the chat view, using ChatView's behaviour without changes.
 */
using UnityEngine;

public class ChatViewInbox : ChatView
{
}
