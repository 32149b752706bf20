using System.IO;
using UnityEngine;

/// <summary>
/// Helpers of the recorded session: the value writers and readers the actions use (every writer has
/// its reader), their byte sizes, the time labels and creating a view from Resources.
/// </summary>
public class GameSessionUtil
{
	/// <summary>Written in BinaryWriter's string form, so BinaryReader.ReadString reads it; null is written as "".</summary>
	public static void WriteString(BinaryWriter w, string s)
	{
		w.Write(s ?? string.Empty);
	}

	public static void Write(BinaryWriter w, Vector3 v)
	{
		w.Write(v.x);
		w.Write(v.y);
		w.Write(v.z);
	}

	public static Vector3 ReadVector(BinaryReader r)
	{
		float x = r.ReadSingle();
		float y = r.ReadSingle();
		float z = r.ReadSingle();
		return new Vector3(x, y, z);
	}

	public static int GetMemSize(ushort v) { return sizeof(ushort); }

	public static int GetMemSize(int v) { return sizeof(int); }

	public static int GetMemSize(float v) { return sizeof(float); }

	public static int GetMemSize(double v) { return sizeof(double); }

	public static int GetMemSize(bool v) { return sizeof(bool); }

	public static int GetMemSize(Vector3 v) { return 3 * sizeof(float); }

	/// <summary>Clock label "mm:ss", e.g. 75.4 gives "01:15"; negative times show "00:00".</summary>
	public static string toTimeString(float seconds)
	{
		int total = Mathf.Max(0, (int)seconds);
		return string.Format("{0:00}:{1:00}", total / 60, total % 60);
	}

	/// <summary>Length label "h:mm:ss", e.g. 3725 gives "1:02:05"; under an hour "mm:ss".</summary>
	public static string SecondsToTimeString(float seconds)
	{
		int total = Mathf.Max(0, (int)seconds);
		if (total >= 3600)
			return string.Format("{0}:{1:00}:{2:00}", total / 3600, total / 60 % 60, total % 60);
		return string.Format("{0:00}:{1:00}", total / 60, total % 60);
	}

	/// <summary>Instantiates the prefab of that name from Resources, named like it.</summary>
	public static GameObject Create(string prefab)
	{
		GameObject original = Resources.Load(prefab) as GameObject;
		if (original == null)
		{
			Debug.LogError("prefab not found " + prefab);
			return null;
		}
		GameObject go = Object.Instantiate(original) as GameObject;
		go.name = prefab;
		return go;
	}
}
