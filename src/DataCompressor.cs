using UnityEngine;

/// <summary>
/// Packs car and ball state into few bytes for replays and network updates. Each encoder has its
/// decoder: Compress/DecompressFloat (0..1 in a byte), CompressS/DecompressSFloat (-1..1 in a
/// byte, 0 kept exact), Compress/DecompressQuaternion (a rotation in an int), MakeInt/DecodeFromInt
/// (four bytes in an int) and MakeInt/DecodeFromBool (flags in an int).
/// </summary>
public class DataCompressor
{
	// A quaternion keeps its three smallest components, each within +-1/sqrt(2), in 10 bits, and
	// the index of the largest one in the top 2 bits; the largest is rebuilt from the unit length.
	private const float QuatRange = 0.70710678f;

	private const int QuatMax = 1023;

	public static byte Compress(float value)
	{
		return (byte)Mathf.RoundToInt(Mathf.Clamp01(value) * 255f);
	}

	public static float DecompressFloat(byte value)
	{
		return value / 255f;
	}

	/// <summary>-1 gives 0, 0 gives 127, 1 gives 254.</summary>
	public static byte CompressS(float value)
	{
		return (byte)(Mathf.RoundToInt(Mathf.Clamp(value, -1f, 1f) * 127f) + 127);
	}

	public static float DecompressSFloat(byte value)
	{
		return Mathf.Clamp((value - 127) / 127f, -1f, 1f);
	}

	public static int Compress(Quaternion q)
	{
		float[] c = new float[] { q.x, q.y, q.z, q.w };
		int largest = 0;
		for (int i = 1; i < 4; i++)
		{
			if (Mathf.Abs(c[i]) > Mathf.Abs(c[largest]))
				largest = i;
		}
		// q and -q are the same rotation, so the largest component is made positive and dropped.
		float sign = c[largest] < 0f ? -1f : 1f;
		int res = largest << 30;
		int shift = 20;
		for (int i = 0; i < 4; i++)
		{
			if (i == largest)
				continue;
			float v = Mathf.Clamp(c[i] * sign, -QuatRange, QuatRange);
			int bits = Mathf.RoundToInt((v + QuatRange) / (2f * QuatRange) * QuatMax);
			res |= bits << shift;
			shift -= 10;
		}
		return res;
	}

	public static Quaternion DecompressQuaternion(int value)
	{
		int largest = (value >> 30) & 3;
		float[] c = new float[4];
		float sum = 0f;
		int shift = 20;
		for (int i = 0; i < 4; i++)
		{
			if (i == largest)
				continue;
			int bits = (value >> shift) & QuatMax;
			c[i] = bits / (float)QuatMax * 2f * QuatRange - QuatRange;
			sum += c[i] * c[i];
			shift -= 10;
		}
		c[largest] = Mathf.Sqrt(Mathf.Max(0f, 1f - sum));
		return new Quaternion(c[0], c[1], c[2], c[3]);
	}

	/// <summary>a in the lowest byte, d in the highest.</summary>
	public static int MakeInt(byte a, byte b, byte c, byte d)
	{
		return a | (b << 8) | (c << 16) | (d << 24);
	}

	public static void DecodeFromInt(int value, out byte a, out byte b, out byte c, out byte d)
	{
		a = (byte)(value & 0xFF);
		b = (byte)((value >> 8) & 0xFF);
		c = (byte)((value >> 16) & 0xFF);
		d = (byte)((value >> 24) & 0xFF);
	}

	/// <summary>Flag i in bit i (up to 32 flags).</summary>
	public static int MakeInt(bool[] flags)
	{
		int res = 0;
		for (int i = 0; i < flags.Length && i < 32; i++)
		{
			if (flags[i])
				res |= 1 << i;
		}
		return res;
	}

	/// <summary>Fills every entry of flags from its bit.</summary>
	public static void DecodeFromBool(int value, ref bool[] flags)
	{
		for (int i = 0; i < flags.Length && i < 32; i++)
		{
			flags[i] = (value & (1 << i)) != 0;
		}
	}
}
