using UnityEngine;

/// <summary>
/// A place on the car where a number plate is mounted (front or back); NumbersPlatesPrefabs puts
/// the plate there.
/// </summary>
public class AttachPlate : MonoBehaviour
{
	/// <summary>What the mounted plate shows.</summary>
	public PlateData data = new PlateData();

	/// <summary>The plate now mounted here, if any.</summary>
	internal GameObject plate;
}
