/*
 * JSON-style room descriptions: WebRooms holds an array of WebRoomInfo. Each entry carries its
 * creation options and region text.
 */
using System;
using UnityEngine;

public class WebRoomInfo 
{
    public string GameId;
	public int ActorNr;
	public string AppVersion;
    public string AppId;
	public CreateOptions CreateOptions;
	public string Region;
    public string Type;
    public string UserId;
	public string Nickname;
    
    public CloudRegionCode GetRegionCode ()
    {
        // Lowercases Region and parses it by enum name; Enum.Parse throws when no CloudRegionCode
        // matches.
        return (CloudRegionCode)Enum.Parse (typeof(CloudRegionCode), this.Region.ToLower ());
    }
    
    public string GetRegionCodeStr ()
    {
        return this.Region;
    }
}

public class WebRooms
{
	public WebRoomInfo[] Rooms;
}
