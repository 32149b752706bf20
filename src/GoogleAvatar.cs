using UnityEngine;

/// <summary>
/// The signed-in player's avatar picture.
/// </summary>
public class GoogleAvatar
{
	public static Texture2D image;
}
