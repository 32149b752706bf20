/*
 * Adds no fields: serialization, size and Dump all come from the base action.
 */
using UnityEngine;
using System.IO;
public class BulbBurstV01 : ActionV0
{
    public BulbBurstV01()
    {
    }
    public override void Write(BinaryWriter writer)
    {
        base.Write(writer);
    }

    public override void Read(BinaryReader reader)
    {
        base.Read(reader);
    }
}
