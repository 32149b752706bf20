/*
 * A component that holds a CarData array set in the inspector.
 */
using UnityEngine;

public class CarList : MonoBehaviour {
	public CarData[] cars;
}
