using UnityEngine;
using System.IO;
/// <summary>
/// Same layout as HatsOffV0, but a separate type rather than a subclass of it.
/// </summary>
public class HatsOffV1 : ActionV0
{
    public HatsOffV1()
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
