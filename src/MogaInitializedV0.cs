/// <summary>
/// An action with no fields of its own. Write and Read only pass through to ActionV0, and sizing
/// and Dump are inherited.
/// </summary>
public class MogaInitializedV0 : ActionV0 {

	public MogaInitializedV0()
	{
		
	}
	public override void Write(System.IO.BinaryWriter writer)
	{
		base.Write(writer);
	}
	public override void Read(System.IO.BinaryReader reader)
	{
		base.Read(reader);
	}		
}
