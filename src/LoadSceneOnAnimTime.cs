using UnityEngine;

/// <summary>
/// On the root of a loading shutter: when the closing animation reaches its load point the shutter
/// calls LoadTheLevel, which loads levelName (ProgressLoadingLevel.sceneToBeLoaded when empty).
/// </summary>
public class LoadSceneOnAnimTime : MonoBehaviour
{
	public string levelName = string.Empty;

	public bool async;

	private bool loading;

	public void LoadTheLevel()
	{
		if (loading)
		{
			return;
		}
		string level = string.IsNullOrEmpty(levelName) ? ProgressLoadingLevel.sceneToBeLoaded : levelName;
		if (string.IsNullOrEmpty(level))
		{
			Debug.LogError("no level to load");
			return;
		}
		loading = true;
		if (async)
		{
			Application.LoadLevelAsync(level);
		}
		else
		{
			Application.LoadLevel(level);
		}
	}
}
