/*
 * Declares state for a game services demo built on NPDisabledFeatureDemo: a serialized leaderboard
 * time scope and score cap, plus the current leaderboard and achievement selections.
 */
using UnityEngine;
using VoxelBusters.Utility;
using VoxelBusters.NativePlugins;
using VoxelBusters.NativePlugins.Internal;

namespace VoxelBusters.NativePlugins.Demo
{	
	public class GameServicesDemo : NPDisabledFeatureDemo
	{
		#region Fields
		
		[SerializeField]
        [Header ("Leaderboard Properties")]
		private eLeaderboardTimeScope        	          m_timeScope;
		
		[SerializeField]
		private int 									  m_maxScoreResults	  = 20;
	
		/// <summary>
		/// Starts at -1, outside the empty GID list, so no leaderboard entry is selected at first.
		/// </summary>
		private int 									  m_curLeaderboardGIDIndex = -1;
		
		private string[] 								  m_leaderboardGIDList = new string[0];
		
		private Leaderboard								  m_curLeaderboard;
		
		private int 									  m_curAchievementGIDIndex = -1;
		
		private string[] 								  m_achievementGIDList = new string[0];
		
		private string			 						  m_curLeaderboardGID;
		
		private string			 						  m_curAchievementGID;
		
		#endregion
	}
}
