/*
 * Per-car drag settings that DuneStayTrigger reads in place of its own DunesDrag and
 * dunesPowerRange.
 */
using UnityEngine;


public class DuneClimb : MonoBehaviour 
{
	public float DunesDrag = 100f;
	public float dunesGravityPower = 10f;
	public float dunesPowerRange = 200f;

		
}
