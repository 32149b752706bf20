using System.IO;

/// <summary>
/// A car that took part in a saved session: its session id, the name shown over it and whether the
/// AI drove it.
/// </summary>
public class GameSessionPlayer
{
	internal int CarId;

	internal string Name = string.Empty;

	internal bool IsAI;

	internal void Write(BinaryWriter w)
	{
		w.Write(CarId);
		GameSessionUtil.WriteString(w, Name);
		w.Write(IsAI);
	}

	internal void Read(BinaryReader r, float version)
	{
		CarId = r.ReadInt32();
		Name = r.ReadString();
		IsAI = r.ReadBoolean();
	}
}
