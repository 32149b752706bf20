using System.Collections;
using UnityEngine;

public partial class CarInformations
{
	/// <summary>
	/// Runs when the car is selected in the garage grid. The model is loaded from Resources only the
	/// first time (the low model on phones, the high one elsewhere) and shown under this item,
	/// placed by pos, rot and scale; OnUnSelectItem removes it again. Then the saved body texture
	/// and the player's number plates are put on and the car becomes the selected one.
	/// </summary>
	IEnumerator checkifLoadingIsRequired()
	{
		bool mobile = Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer;
		if (mobile && carModelLOW == null)
			carModelLOW = Resources.Load(carModelLOWAsset, typeof(GameObject)) as GameObject;
		if (!mobile && carModelHI == null)
			carModelHI = Resources.Load(carModelHIAsset, typeof(GameObject)) as GameObject;
		GameObject model = mobile ? carModelLOW : carModelHI;

		if (carInstance == null)
		{
			if (model == null)
			{
				Debug.LogError("car model not found: " + GetCarName());
				yield break;
			}
			// One frame passes so the grid finishes moving the selection before the model appears.
			yield return null;
			carInstance = (GameObject)Instantiate(model);
			carInstance.name = model.name;
			carInstance.transform.parent = transform;
			carInstance.transform.localPosition = pos;
			carInstance.transform.localRotation = rot;
			if (scale != Vector3.zero)
				carInstance.transform.localScale = scale;
		}
		garageCar = carInstance;

		if (!string.IsNullOrEmpty(bodyMeshName))
		{
			GameObject body = utiles.findChildByName(carInstance, bodyMeshName);
			if (body != null)
				bodyMesh = body;
		}
		if (bodyMesh != null)
			yield return StartCoroutine(setTexture());

		if (npp == null)
			npp = NumbersPlatesPrefabs.instance;
		if (npp)
			npp.LinkToCar(carInstance, NumberPlateSetter.player_Area_plate, NumberPlateSetter.player_code_plate, NumberPlateSetter.player_number_plate);

		PlayerPrefsWrapper.SetString("car_body_model", carModelHIAsset);
	}
}
