/*
 * Clicking toggles the drift leaderboard. When it is hidden, the click opens the in-game or garage
 * variant, unless an object with that name already exists, and holds camera rotation off. When it
 * is shown, the click acts as escape.
 */
using UnityEngine;
using P31RestKit.Service;
using P31RestKit.Framework;


public class MultiplayerLeaderboard2 : MonoBehaviour
{

	private void OnClick ()
	{	
		if ( !LeaderBoardView2.Visible )
		{
			string view_name = string.Empty;
			// Any level that NetworkChecker does not count as a garage gets the in-game board.
			if ( !NetworkChecker.IsGarage( Application.loadedLevelName ) ) 
			{
				view_name = "DriftKingBoard_ingame";
			} else {
				view_name = "DriftKingBoard";
			}

			if ( GameObject.Find( view_name ) != null )
			{
				return;
			}
					
			GuiManager.SetGui( view_name, string.Empty );
			if ( CameraRotate.instance )
			{
				CameraRotate.instance.DisableRotating = 1000f;
			}
					
		} else {
			GuiManager.OnEscape();
		}
	}

}
