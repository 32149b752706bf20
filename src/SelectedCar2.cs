/*
 * Spawns the player's saved car for a race and connects it to the scene's race systems. Start
 * picks a spawn point and creates the car, through PhotonNetwork.Instantiate when connected or as
 * a local copy of the Resources prefab otherwise. It parents the car under "cars" and hands it to
 * CarMain, RacingSystem, RacingHUD and the minimap camera when they exist. It then paints the
 * Racer body with the saved suit. It also makes sure the car has OutOfRoadChecking,
 * ForwardOnCollision and CarSpeedFines, with the first two pointed at racingSystem and racingHUD.
 */
using UnityEngine;

public class SelectedCar2 : MonoBehaviour {
	
	public GameObject car;
	void Start () {
		
		if(!enabled)
			return;
		
		
		string selected = PlayerPrefsWrapper.GetString("car_body_model");

		// The saved name serves as a Resources path offline and as the Photon prefab name online.
		GameObject carPrefab=(GameObject)Resources.Load(selected);

		if(car != null)
		{
			Destroy(car);
		}
		// Stays at this object's pose when there is no spawnPoints object or it has no children.
		Transform obstacleTransform = transform;
		
		GameObject spawnPointsList = GameObject.Find("spawnPoints");
		NetworkLobby networkLobby = FindObjectOfType(typeof(NetworkLobby)) as NetworkLobby;
		// Online each player takes the spawn child indexed by the player's one-based id, wrapped to
		// the child count; offline the first child is used.
		if( spawnPointsList != null && spawnPointsList.transform.childCount > 0)
		{
			if(PhotonNetwork.connected){
				
				// With 4 spawn children, player ids 1 to 5 get children 0, 1, 2, 3 and 0.
				obstacleTransform = spawnPointsList.transform.GetChild(
					(PhotonNetwork.player.ID - 1) % spawnPointsList.transform.childCount);
				
				
			}else{
				
				obstacleTransform = spawnPointsList.transform.GetChild(0);
			}
		}
		
		if (PhotonNetwork.connected ) 
		{
			
			// Online, the prefab loaded from Resources above is not used; Photon instantiates by
			// name in group 0.
			car = PhotonNetwork.Instantiate(selected,obstacleTransform.position,obstacleTransform.rotation,0);
		}
		else
		{
			car=(GameObject) Instantiate(carPrefab,obstacleTransform.position,obstacleTransform.rotation);
		}
		
		GameObject carsObject= GameObject.Find("cars");
		car.transform.parent = carsObject.transform;
		
		//deactivate cars labels
		Transform TransformLabel= car.transform.FindChild("Label");
		// Only a direct child named Label is hidden, together with its descendants.
		if(TransformLabel != null)
			TransformLabel.gameObject.SetActiveRecursively(false);
		
		//connect car with sreens when instantiate with screens

		GameObject MAIN= GameObject.Find("MAIN");
		
		if(MAIN){
			CarMain main=MAIN.GetComponent<CarMain>();
			if(main){
				main.Cars[0] = car.GetComponent<CarControl>();
				main.SelectCar(car.GetComponent<CarControl>());
			}
		}
		
		GameObject racingSystem= GameObject.Find("racingSystem");
		if(racingSystem){
			RacingSystem rs=racingSystem.GetComponent<RacingSystem>();
			if(rs){
				rs.CarObject = car;
			}
		}
		GameObject racingHUD= GameObject.Find("racingHUD");
		if(racingHUD){
			RacingHUD rh=racingHUD.GetComponent<RacingHUD>() as RacingHUD;
			if(rh){
				rh.Car = car;
			}
		}
		
		GameObject minimapCamera= GameObject.Find("miniMap/Camera");
		if(minimapCamera){
			MiniMap miniMap= minimapCamera.GetComponent<MiniMap>() as MiniMap;
			if(miniMap){
				miniMap.target = car;
			}
		}
		GameObject Racer_body = GameObject.Find("Racer/body");
		//setting the texture of the selected racer
		if (Racer_body !=null)
		{
			// The suit name from DriverCustomizer, chosen by the saved SelectedDriver mode, is
			// loaded as a Material here, and only its mainTexture is copied onto the Racer body.
			string _racerTextureName = DriverCustomizer.DriverBodyTexture;
			Material _racerTexture =(Material)(Resources.Load(_racerTextureName));
			Racer_body.renderer.material.mainTexture = _racerTexture.mainTexture;			
		}
		
		
		//-- Out of road checking
		OutOfRoadChecking _outOfRoadChecking = car.GetComponent<OutOfRoadChecking>();
		// Each component is added only if missing, so a prefab that already carries one keeps its
		// settings apart from the target array reassigned below.
		if(_outOfRoadChecking == null){
			_outOfRoadChecking = car.AddComponent<OutOfRoadChecking>();
		}
		_outOfRoadChecking.forwardOnOutTo = new GameObject[1];
		// Each target array holds exactly one object, found by name at this point.
		_outOfRoadChecking.forwardOnOutTo[0] = GameObject.Find("racingSystem");

		//car collision with obstacles or other cars
		ForwardOnCollision _forwardOnCollision = car.GetComponent<ForwardOnCollision>();
		if(_forwardOnCollision == null){
			_forwardOnCollision = car.AddComponent<ForwardOnCollision>();
		}
		_forwardOnCollision.to = new GameObject[1];
		_forwardOnCollision.to[0] = GameObject.Find("racingHUD");
		
		CarSpeedFines _carSpeedFines = car.GetComponent<CarSpeedFines>();
		if(_carSpeedFines == null){
			_carSpeedFines = car.AddComponent<CarSpeedFines>();
		}

		Transform coneTransform = car.transform.FindChild("cone");
		if(coneTransform != null){
			coneTransform.gameObject.layer = LayerMask.NameToLayer("miniMap");
			Debug.Log(" car "+car.name+" cone is changed to layer "+LayerMask.NameToLayer("miniMap"));
		}

	}
	
	// Update is called once per frame
	void Update () {

	}
}
