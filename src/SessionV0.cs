/*
 * Declares the game mode and difficulty enums that the session-start actions store as single
 * bytes. It also declares an action type holding per-session counters, with no serialization of
 * its own in this class.
 */
using UnityEngine;
public class SessionV0 : ActionV0 
{
    /// <summary>
    /// Values follow declaration order from 0, so Free is 0 and ClubEvent is 4. They are written as
    /// bytes, so reordering or inserting members changes how stored files decode.
    /// </summary>
    public enum GameMode
    {
        Free,
        DriftWare,
        DriftAttack,
        Multiplayer,
        ClubEvent
    }
    /// <summary>
    /// None is 0, which is also the default for an unset field.
    /// </summary>
    public enum GameDifficulty
    {
        None,
        Easy,
        Medium,
        Hard
    }
    public float version = 0.1f;
    public GameMode Mode;
    public int StartTime;
    public int EndTime;
    public GameDifficulty Difficulty;
    public int CarOwn;
    public int FireDrift;
    public int Donut;
    public float Wheelie;
    public int WheelieFront;
    public int WheelieRear;
    public int WheelieSide;
    public int TyreBurst;
    public int BulbBurst;
    public int SnowManBursted;
    public int HatsOff;
    public int VideoRecorded;
    public int NosUsed;
    public int SmokeUsed;
}
