using UnityEngine;

/// <summary>
/// The number plate prefabs, one per area, named after the area. LinkToCar mounts a plate on every
/// AttachPlate of a car and writes the code and number on its "code" and "number" labels.
/// </summary>
public class NumbersPlatesPrefabs : MonoBehaviour
{
	public static NumbersPlatesPrefabs instance;

	/// <summary>The first prefab is used for an empty or unknown area.</summary>
	public GameObject[] plates;

	void Awake()
	{
		instance = this;
	}

	public void LinkToCar(GameObject car, string area, string code, string number)
	{
		if (car == null || plates == null || plates.Length == 0)
		{
			return;
		}
		GameObject prefab = plates[0];
		foreach (GameObject p in plates)
		{
			if (p != null && p.name == area)
			{
				prefab = p;
				break;
			}
		}
		if (prefab == null)
		{
			return;
		}
		foreach (AttachPlate mount in car.GetComponentsInChildren<AttachPlate>(true))
		{
			if (mount.plate != null)
			{
				Destroy(mount.plate);
			}
			GameObject plate = (GameObject)Instantiate(prefab);
			plate.name = prefab.name;
			plate.transform.parent = mount.transform;
			plate.transform.localPosition = Vector3.zero;
			plate.transform.localRotation = Quaternion.identity;
			plate.transform.localScale = prefab.transform.localScale;
			mount.plate = plate;
			mount.data.area = area;
			mount.data.code = code;
			mount.data.number = number;
			UILabel codeLabel = utiles.findChildByName<UILabel>(plate, "code");
			if (codeLabel != null)
			{
				codeLabel.text = code;
			}
			UILabel numberLabel = utiles.findChildByName<UILabel>(plate, "number");
			if (numberLabel != null)
			{
				numberLabel.text = number;
			}
		}
	}
}
