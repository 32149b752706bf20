/*
 * Plain data holders: a member's status code with payload, and timestamped chat text.
 */
using System;

public class MemberStatus
{
    public int status = 0;
    public object message = null;
}

public class ChatHistory
{
    public string Message;
    public DateTime Time;
}
