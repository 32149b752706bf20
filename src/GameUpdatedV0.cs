/*
 * An action with no fields. It adds StreamWriter and StreamReader methods that do nothing, and
 * binary serialization falls to the inherited ActionV0 methods.
 */
using UnityEngine;
using System.IO;

public class GameUpdatedV0 : ActionV0
{
    public GameUpdatedV0()
    {
    }
    public void Write(StreamWriter writer)
    {
    }
    public GameUpdatedV0 Read(StreamReader reader)
    {
        return this;
    }
}
