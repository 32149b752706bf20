using UnityEngine;

/// <summary>
/// A path to drive along, made of its children in order: line i runs from child i to child i+1.
/// Each line keeps the score of the player's pass (0 on the line, up to 1 at the path's edge, -1
/// while not reached); scoring the last line finishes the path.
/// </summary>
public class wayPointsPath : MonoBehaviour
{
	/// <summary>Seconds the path is meant to take.</summary>
	public float pathDuration = -1f;

	/// <summary>True while this is the path the player follows.</summary>
	public bool currentPath;

	private float[] lineScores;

	private int LineCount
	{
		get { return Mathf.Max(0, transform.childCount - 1); }
	}

	/// <summary>x is the accuracy (1 - mean score of the reached lines), y the part of the lines reached.</summary>
	public Vector2 score
	{
		get { return getPathScoreRange(0, LineCount - 1); }
	}

	public void resetLines()
	{
		lineScores = new float[LineCount];
		for (int i = 0; i < lineScores.Length; i++)
		{
			lineScores[i] = -1f;
		}
	}

	public float getLineScore(int line)
	{
		if (lineScores == null || lineScores.Length != LineCount)
		{
			resetLines();
		}
		return line >= 0 && line < lineScores.Length ? lineScores[line] : -1f;
	}

	public void setLineScore(int line, float lineScore, playerFollowPath player)
	{
		// Makes sure the scores exist for the current children.
		getLineScore(0);
		if (line < 0 || line >= lineScores.Length)
		{
			return;
		}
		lineScores[line] = lineScore;
		// The player is on the last line: the path is done.
		if (line == lineScores.Length - 1 && player != null)
		{
			player.pathFinished(gameObject);
		}
	}

	/// <summary>Score of lines from..to (both included), as for score.</summary>
	public Vector2 getPathScoreRange(int from, int to)
	{
		// Makes sure the scores exist for the current children.
		getLineScore(0);
		from = Mathf.Max(0, from);
		to = Mathf.Min(lineScores.Length - 1, to);
		int count = to - from + 1;
		if (count <= 0)
		{
			return Vector2.zero;
		}
		int reached = 0;
		float sum = 0f;
		for (int i = from; i <= to; i++)
		{
			if (lineScores[i] >= 0f)
			{
				reached++;
				sum += lineScores[i];
			}
		}
		float accuracy = reached > 0 ? 1f - sum / reached : 0f;
		return new Vector2(accuracy, (float)reached / count);
	}

	/// <summary>The point of line `line` nearest the player.</summary>
	public Vector3 GetClosetLine(int line, Transform player)
	{
		Vector3 a = transform.GetChild(line).position;
		Vector3 b = transform.GetChild(Mathf.Min(line + 1, transform.childCount - 1)).position;
		Vector3 ab = b - a;
		float len2 = Vector3.Dot(ab, ab);
		if (len2 <= 0f)
		{
			return a;
		}
		float t = Mathf.Clamp01(Vector3.Dot(player.position - a, ab) / len2);
		return a + ab * t;
	}

	/// <summary>Degrees between the player's heading and line `line`, seen from above (-180..180).</summary>
	public float getPanDiff(int line, Transform player)
	{
		Vector3 a = transform.GetChild(line).position;
		Vector3 b = transform.GetChild(Mathf.Min(line + 1, transform.childCount - 1)).position;
		float lineYaw = Mathf.Atan2(b.x - a.x, b.z - a.z) * Mathf.Rad2Deg;
		float playerYaw = Mathf.Atan2(player.forward.x, player.forward.z) * Mathf.Rad2Deg;
		float diff = playerYaw - lineYaw;
		while (diff > 180f) diff -= 360f;
		while (diff < -180f) diff += 360f;
		return diff;
	}
}
