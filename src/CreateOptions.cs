/*
 * Plain data holder for room creation settings, carried by WebRoomInfo; it has no behaviour.
 */
using System.Collections.Generic;

public class CreateOptions
{
    public int MaxPlayers;
    public string LobbyId;
    public int LobbyType;
    public Dictionary<string, object> CustomProperties;
    public int EmptyRoomTTL;
    public int PlayerTTL;
    public bool CheckUserOnJoin;
    public bool DeleteCacheOnLeave;
    public bool SuppressRoomEvents;
}
