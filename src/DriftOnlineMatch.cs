/*
 * Scores online drift matches. A cone entry rates 100 when collected by this player and 0
 * otherwise, and a match ranks as the mean over its entries.
 */
using UnityEngine;
using System.Collections.Generic;
public class DriftOnlineConeCollect
{
	public bool CollectedByMe = false;
	
	public int PlayerCount = 0;

	public float GetRank()
	{
		if(CollectedByMe)
			return 100;
		
		return 0;
	}	
}

public class DriftOnlineMatch
{
    public float PlayTime = 0;
    public float PlayRank = 0;
    public List<DriftOnlineConeCollect> PlayConeCollected = new List<DriftOnlineConeCollect>();

    public float GetRank()
    {
		// With no cone entries the match gets a neutral 50 and avoids dividing by zero.
		if(PlayConeCollected.Count == 0)
			return 50f;
		
		float r = 0;
		for(int i = 0 ; i < PlayConeCollected.Count; i++)
		{
			float ccr = PlayConeCollected[i].GetRank();
			r += ccr;
		}
		
		// For example, three cones with one collected by me give 100 / 3 ≈ 33.3.
		return r/PlayConeCollected.Count;
    }
}
