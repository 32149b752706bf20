/*
 * Provides toggles that switch parts of the scene off or change terrain settings, and each toggle
 * updates its UILabel to name what the next call will do. Start looks up the scene objects by name
 * and writes each label's first text. A toggle on a single object flips that object's active
 * state. A toggle on a group records what it changed in a list, so a non-empty list means the
 * change is in effect and the next call reverts it and clears the list. Update brings hidden GUI
 * back after 10 seconds and the performance panel after 5, so the controls reappear.
 */
using UnityEngine;
using System.Collections.Generic;

public class RacingPerformanceChecker : MonoBehaviour {
	

	private GameObject terrain;
	
	/// <summary>
	/// AI cars switched off by HideAICars, so a non-empty list means they are off.
	/// </summary>
	private List<GameObject> deactivatedCars;
	
	
	private GameObject teamChannel;
	
	/// <summary>
	/// Materials whose shader was swapped to Mobile/VertexLit.
	/// </summary>
	private List<Material> convertedMaterials;
	
	private List<GameObject> sideObjects;
	
	private List<GameObject> roadObjects;
	
	
	/// <summary>
	/// Renderers disabled by HideAllObjects.
	/// </summary>
	private List<Renderer> allHidenObjects;
	
	
	private GameObject waterObject;
	
	
	private GameObject miniMap;
	
	
	/// <summary>
	/// Objects hidden by HideAllGUI that are waiting for Update to enable them again.
	/// </summary>
	private List<GameObject> guiObjects;
	/// <summary>
	/// Cameras whose clear flags FixNGUI set to Nothing.
	/// </summary>
	private List<Camera> guiFixedCameras;
	
	/// <summary>
	/// Seconds since the GUI was hidden, reset when Update restores it.
	/// </summary>
	private float guiHiddenElapsed=0;
	
	private GameObject racingHud;
	private GameObject scoringGui;
	private GameObject inputGui;
	private GameObject performanceGui;
	
	public UILabel terrainLabel;
	public UILabel carsLabel;
	public UILabel teamChannelLabel;
	public UILabel materialsLabel;
	public UILabel sideLable;
	public UILabel roadLabel;
	public UILabel objectsLabel;
	public UILabel waterLabel;
	public UILabel miniMapLabel;
	public UILabel guiLabel;
	public UILabel guiFixLabel;
	public UILabel mapDistanceLabel;
	public UILabel pixelErrorLabel;
	public UILabel textureScaleLabel;
	
	public UILabel racingHudLabel;
	public UILabel scoreLabel;
	public UILabel inputLabel;
	public UILabel performanceLabel;
	
	/// <summary>
	/// Seconds the performance panel has been inactive.
	/// </summary>
	private float performanceHiddenElapsed=0;
	
	// Use this for initialization
	void Start () {
		// Objects that are not found stay null, and the single-object toggles below skip them when
		// they are null.
		terrain = GameObject.Find("Terrain");
		deactivatedCars = new List<GameObject>();
		teamChannel = GameObject.Find("teamChannel");
		
		convertedMaterials = new List<Material>();
		
		sideObjects = new List<GameObject>();
		
		roadObjects = new List<GameObject>();
		
		
		allHidenObjects= new List<Renderer>();
		
		waterObject = GameObject.Find("Daylight Water");
		
		miniMap = GameObject.Find("miniMap");
		
		guiObjects = new List<GameObject>();
		guiFixedCameras = new List<Camera>();
		
		
		racingHud = GameObject.Find("racingSystem");
		scoringGui = GameObject.Find("Scorring");
		inputGui = GameObject.Find("JSInGameMenu");
		// The slash path finds UI Root (2D) as a child of performanceChecker.
		performanceGui = GameObject.Find("performanceChecker/UI Root (2D)");
		
		GameObject main = GameObject.Find("MAIN");
		
		terrainLabel.text = "Hide Terrain";
		carsLabel.text = "DeActivate Cars";
		teamChannelLabel.text = "DeActivate Team Channel";
		materialsLabel.text = "Convert Materials To Mobile";
		sideLable.text = "Hide Sides";
		roadLabel.text = "Hide Road";
		objectsLabel.text = "Hide All Objects";
		waterLabel.text = "Hide Water";
		miniMapLabel.text = "DeActivate MiniMap";
		guiLabel.text = "Hide GUI";
		
		guiFixLabel.text="Fix NGUI cameras";
		
		mapDistanceLabel.text = "Map Distance";
		pixelErrorLabel.text = "pixel Error";
		textureScaleLabel.text = "TextureScale";
		
		
		racingHudLabel.text = "Hide Racing Hud";
		scoreLabel.text = "Hide Scoring Menu";
		inputLabel.text = "Hide Input Menu";
		performanceLabel.text = "Hide Performance Menu";
	}
	
	// Update is called once per frame
	void Update () {
		// loading Hiden Gui again
		if(guiObjects.Count>0)
		{
			guiHiddenElapsed += Time.deltaTime;
			
			// Time counts only while the list is non-empty, and once it passes 10 seconds every
			// hidden object is enabled again in one step.
			if(guiHiddenElapsed >10)
			{
				guiHiddenElapsed=0;
				foreach(GameObject go in guiObjects)
				{
					go.SetActiveRecursively(true);
				}
				guiObjects.Clear();
			}
		}
		
		
		// Counts only while the panel is inactive, so however it was hidden, it comes back after
		// more than 5 seconds.
		if(!performanceGui.active)
		{
			performanceHiddenElapsed += Time.deltaTime;
			if(performanceHiddenElapsed > 5)
			{
				performanceHiddenElapsed =0;
				performanceGui.SetActiveRecursively(true);
			}
		}
	}
	
	private void HideShowTerrain() {
		if (terrain != null) {
			// The new state is the opposite of the current one, and the label then names the next
			// action.
			bool state = !terrain.active;
			Debug.Log("Terrain state is " + state);
			terrain.SetActiveRecursively(state);
			if(state == true)
			{
				terrainLabel.text = "Hide Terrain";
			}else{
				terrainLabel.text = "Show Terrain";
			}
		}
	}
	
	private void HideAICars() {
		if(deactivatedCars.Count > 0){
			carsLabel.text = "DeActivate Cars";
			foreach(GameObject go in deactivatedCars){
				go.SetActiveRecursively(true);
			}
			deactivatedCars.Clear();
		}else{
			carsLabel.text = "Activate Cars";
			// Only objects carrying AI4EdyVehiclePhysics are collected, so cars without that
			// component stay active.
			AI4EdyVehiclePhysics[] cars = FindObjectsOfType(typeof(AI4EdyVehiclePhysics)) as AI4EdyVehiclePhysics[];
			foreach(AI4EdyVehiclePhysics car in cars){
				car.gameObject.SetActiveRecursively(false);
				deactivatedCars.Add(car.gameObject);
			}
			
		}
	}
	
	private void HideTeamChannel() {
		if (teamChannel != null) {
			bool state = !teamChannel.active;
			teamChannel.SetActiveRecursively(state);
			if(state == true)
			{
				teamChannelLabel.text = "DeActivate Team Channel";
			}else{
				teamChannelLabel.text = "Activate Team Channel";
			}
		}
	}
	
	private void ConvertMaterials() {
		
		if(convertedMaterials.Count > 0){
			materialsLabel.text = "Convert Materials To Mobile";
			foreach(Material material in convertedMaterials){
				material.shader = Shader.Find("Diffuse");	
			}
			convertedMaterials.Clear();
		}else{
			materialsLabel.text = "Convert Materials To PC";
			
			Renderer[] renderers = FindObjectsOfType(typeof(Renderer)) as Renderer[];
			foreach(Renderer renderer in renderers){
				foreach(Material material in renderer.materials){
					// Any shader whose name contains Diffuse counts, so variants with that word in
					// their names are converted too.
					if(material.shader.name.Contains("Diffuse")){
						material.shader = Shader.Find("Mobile/VertexLit");
						convertedMaterials.Add(material);
					}
				}
			}
		}
	}
	
	
	private void HideSides() {
		
		if(sideObjects.Count > 0){
			sideLable.text = "Hide Sides";
			foreach(GameObject go in sideObjects){
				go.SetActiveRecursively(true);
			}
			sideObjects.Clear();
		}else{
			sideLable.text = "Show Sides";
			
			// Only these two named wall objects are handled, and one that is missing is simply not
			// recorded.
			GameObject obj = GameObject.Find("SideWallLeftProc");
			if(obj != null){
				obj.SetActiveRecursively(false);
				sideObjects.Add(obj);
			}
			
			obj = GameObject.Find("SideWallRight1Proc");
			if(obj != null){
				obj.SetActiveRecursively(false);
				sideObjects.Add(obj);
			}
			
		}
	}
	
	
	
	private void HideRoad() {
		
		
		if(roadObjects.Count > 0){
			roadLabel.text = "Hide Road";
			foreach(GameObject go in roadObjects){
				go.SetActiveRecursively(true);
			}
			roadObjects.Clear();
		}else{
			roadLabel.text = "Show Road";
			
			GameObject road = GameObject.Find("TerrainTrack1");
			if(road != null){
				road.SetActiveRecursively(false);
				roadObjects.Add(road);
			}
			
			road = GameObject.Find("road");
			if(road != null){
				road.SetActiveRecursively(false);
				roadObjects.Add(road);
			}
		}
	}
	
	private void HideAllObjects() {
		if(allHidenObjects.Count > 0){
			objectsLabel.text = "Hide All Objects";
			foreach(Renderer obj in allHidenObjects){
				obj.enabled = true;
			}
			allHidenObjects.Clear();
		}else{
			objectsLabel.text = "Show All Objects";
			// Renderers stay in place and only stop drawing, and the list lets the next call
			// enable exactly these again.
			Renderer[] renderers = FindObjectsOfType(typeof(Renderer)) as Renderer[];
			foreach(Renderer renderer in renderers){
				renderer.enabled = false;
				allHidenObjects.Add(renderer);
			}
		}
	}
	
	private void HideShowWater() {
		if (waterObject != null) {
			bool state = !waterObject.active;
			waterObject.SetActiveRecursively(state);
			if(state == true)
			{
				waterLabel.text = "Hide Water";
			}else{
				waterLabel.text = "Show Water";
			}
		}
	}
	
	private void HideShowMiniMap() {
		if (miniMap != null) {
			bool state = !miniMap.active;
			miniMap.SetActiveRecursively(state);
			if(state == true)
			{
				miniMapLabel.text = "DeActivate MiniMap";
			}else{
				miniMapLabel.text = "Activate MiniMap";
			}
		}	
	}
	
	/// <summary>
	/// Does not check whether the GUI is already hidden, so each call adds the found objects again.
	/// Update enables them after more than 10 seconds and clears the list, and the performance
	/// panel is restored sooner by its own 5-second timer.
	/// </summary>
	private void HideAllGUI() {
		
		
		// hide RacingHud
		GameObject hud = GameObject.Find("racingSystem");
		if(hud != null){
			guiObjects.Add(hud);
			hud.SetActiveRecursively(false);
		}
		
		// hide scorring gui
		GameObject scoreGui = GameObject.Find("Scorring");
		if(scoreGui != null){
			guiObjects.Add(scoreGui);
			scoreGui.SetActiveRecursively(false);
		}
		
		// hide inputGTR gui
		GameObject inputGui = GameObject.Find("JSInGameMenu");
		if(inputGui != null){
			guiObjects.Add(inputGui);
			inputGui.SetActiveRecursively(false);
		}
		
		GameObject performance = GameObject.Find("performanceChecker/UI Root (2D)");
		if(performance != null)
		{
			guiObjects.Add(performance);
			performance.SetActiveRecursively(false);
		}
	}
	
	private void FixNGUI()
	{
		// refix NGUI cameras
		
		if(guiFixedCameras.Count > 0)
		{
			guiFixLabel.text="Fix NGUI cameras";
			
			foreach(Camera camera in guiFixedCameras)
			{
				camera.clearFlags=CameraClearFlags.Depth;
			}
			guiFixedCameras.Clear();
		}else{
			guiFixLabel.text="Un Fix NGUI cameras";
			
			// Every camera not named MainCamera stops clearing, and the undo branch sets Depth on
			// those same cameras.
			Camera[] cameras = FindObjectsOfType(typeof(Camera)) as Camera[];
			foreach(Camera camera in cameras)
			{
				if(camera.gameObject.name!="MainCamera")
				{
					camera.clearFlags=CameraClearFlags.Nothing;
					guiFixedCameras.Add(camera);
				}
			}
		}
	}
	
	private void ChangeTerrainDetails()
	{
		if(terrain != null)
		{
			Terrain terr = terrain.GetComponent<Terrain>();
			// Flips between 0 and 2000, and any value other than 0 goes to 0.
			if(terr.basemapDistance == 0)
			{
				mapDistanceLabel.text = "Map Distance is 2000";
				terr.basemapDistance = 2000;
			}else{
				mapDistanceLabel.text = "Map Distance is 0";
				terr.basemapDistance = 0;
			}
		}
	}
	
	private void ChangePixelsError()
	{
		if(terrain != null)
		{
			Terrain terr = terrain.GetComponent<Terrain>();
			// Flips between 1 and 200, and any value other than 1 goes to 1.
			if(terr.heightmapPixelError == 1)
			{
				terr.heightmapPixelError = 200;
				pixelErrorLabel.text = "pixel Error is 200";
			}else{
				terr.heightmapPixelError = 1;
				pixelErrorLabel.text = "pixel Error is 1";
			}
		}
	}
	
	
	private void changeTexturesScale()
	{
		if(terrain !=null)
		{
			// Cycles by the x scale of the first material: 1 gives 50, 50 gives 100, 100 gives
			// 150, and 150 gives 1. A value between steps moves to the next step above its band,
			// e.g. 30 goes to 100.
			if(terrain.renderer.material.mainTextureScale.x <2)
			{
				textureScaleLabel.text = "Texture Scale is 50";
				foreach(Material mat in terrain.renderer.materials)
				{
					mat.mainTextureScale = new Vector2(50,50);
				}
			}else if(terrain.renderer.material.mainTextureScale.x <51 ){
				textureScaleLabel.text = "Texture Scale is 100";
				foreach(Material mat in terrain.renderer.materials)
				{
					mat.mainTextureScale = new Vector2(100,100);
				}
			}else if(terrain.renderer.material.mainTextureScale.x <101)
			{
				textureScaleLabel.text = "Texture Scale is 150";
				foreach(Material mat in terrain.renderer.materials)
				{
					mat.mainTextureScale = new Vector2(150,150);
				}
			}else{
				textureScaleLabel.text = "Texture Scale is 1";
				foreach(Material mat in terrain.renderer.materials)
				{
					mat.mainTextureScale = new Vector2(1,1);
				}
			}
		}
		
		
	}
	private void hideShowRacingHud()
	{
		if(racingHud != null)
		{
			bool state = !racingHud.active;
			
			racingHud.SetActiveRecursively(state);
			
			if(state == true)
			{
				racingHudLabel.text="Hide Racing Hud";
			}else{
				racingHudLabel.text="Show Racing Hud";
			}
			
		}
	}
	
	private void hideShowScoringGui()
	{
		if(scoringGui != null)
		{
			bool state = !scoringGui.active;
			
			scoringGui.SetActiveRecursively(state);
			
			if(state == true)
			{
				scoreLabel.text="Hide Scoring Menu";
			}else{
				scoreLabel.text="Show Scoring Menu";
			}
			
		}
	}
	
	private void hideShowInputGui()
	{
		if(inputGui != null)
		{
			bool state = !inputGui.active;
			
			inputGui.SetActiveRecursively(state);
			
			if(state == true)
			{
				inputLabel.text="Hide Input Menu";
			}else{
				inputLabel.text="Show Input Menu";
			}
			
		}
	}
	
	private void hideShowPerformanceGui()
	{
		if(performanceGui != null)
		{
			// Only hides the panel, and Update shows it again after more than 5 seconds, so this
			// toggle has no label to change.
			performanceGui.SetActiveRecursively(false);
		}
	}
}
