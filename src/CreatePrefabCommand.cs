/*
 * A command that instantiates each Resources prefab named in create, gives each instance its path
 * as its name, and later finds the instances again by that name. Do runs, in order, an optional
 * pool clear, the camera capture, base.Do, pool placement, instantiation, a pool snapshot,
 * disabling of the captured cameras and OnDone. UnDo unlinks the pool parent, destroys the
 * objects, rolls the pool back and turns the cameras on again. base.Do queues a Clone that shares
 * this command's lists. The static Do builds a one-off command and runs it.
 */
using UnityEngine;
using System.Collections.Generic;


public class CreatePrefabCommand : Command{
    public string[] create;
    /// <summary>
    /// Holds names, not references; Stop and UnDo look each object up again with GameObject.Find.
    /// </summary>
    private List<string> createdObjects = new List<string>();
    public GameObject createdGameObject;
    
    public bool disableOldCameras = false;
	[HideInInspector]
	public List<Camera> currentSceneActiveCamera = new List<Camera>();
	[HideInInspector]
	public List<UICamera> currentSceneActiveUICamera = new List<UICamera>();
	
	//to clear all prefabs for poolName before create new onse
	public bool clearPool = false;

    /// <summary>
    /// Set by CommandsPool.replaceLast; this code reads only index 0 of dependsOn.
    /// </summary>
    public List<CreatePrefabCommand> dependsOn = new List<CreatePrefabCommand>();
    public List<CreatePrefabCommand> dependingMe = new List<CreatePrefabCommand>();

    // Use this for initialization
    void Start () {
	}

    public override void Stop() {
        for (int i = 0; i < createdObjects.Count; i++) {
            // Destroy takes effect at the end of the frame, unlike the DestroyImmediate call in
            // UnDo.
            GameObject go = GameObject.Find(createdObjects[i]);
            if (go != null) {
                Destroy(go);
            }
        }
        if(disableOldCameras == true){
			
			foreach (Camera oldCamera in currentSceneActiveCamera )
			{
				if(oldCamera){
					oldCamera.enabled = true;
					
				}
			}
			currentSceneActiveCamera.Clear();
			
			foreach (UICamera uiCamera in currentSceneActiveUICamera )
			{
				if(uiCamera){
					uiCamera.enabled = true;
					
				}
			}
			currentSceneActiveUICamera.Clear();
		}
		
        // Drops the link to the first parent and stops that parent if this was its last dependent.
        if (dependsOn.Count > 0) {
            CreatePrefabCommand p = dependsOn[0];
            p.dependingMe.Remove(this);
            dependsOn.Remove(p);
            if (p.dependingMe.Count == 0) {
                p.Stop();
            }
        }
    }

    public override void Do() {
        if(clearPool){
			manager.ClearPool(addToPoolProperty.poolName, false);
		}
		// The capture runs before the prefabs exist, so cameras that the new prefabs bring are not
		// recorded and stay on.
		if(disableOldCameras == true){
			calculateOldCameras();
		}
		
        // base.Do clones here, before createdObjects is filled; the clone shares that list, so it
        // still sees the names added below.
        base.Do();
        // The pool receives this instance, not the clone queued with the manager.
        if (!string.IsNullOrEmpty(addToPoolProperty.poolName)) {
            CommandsPool p = manager.GetPool(addToPoolProperty.poolName);
            if (p != null) {
                p.ProcessDo(this);
            } else {
                Debug.LogError(" Pool " + addToPoolProperty.poolName + " is not found in manager");
            }
        }
        for (int i = 0; i < create.Length; ++i) {
            GameObject o = GameObject.Find(create[i]);
            // The name is recorded even when the prefab fails to load.
            createdObjects.Add(create[i]);
            GameObject prefab = Resources.Load(create[i], typeof(GameObject)) as GameObject;
            if (prefab != null) {
                GameObject clone  = GameObject.Instantiate(prefab) as GameObject;
                clone.name=create[i];
                // With several prefabs, only the last one loaded is kept here.
                createdGameObject=clone;
            } else {
                Debug.LogError("can not find prefab : " + create[i] + " in resources folder");
            }
        }
        // Each Do into a pool pushes an unnamed snapshot, and UnDo pops it again.
        CommandsPool p1 = manager.GetPool(addToPoolProperty.poolName);
        if (p1 != null) {
            p1.RegisterUndo(string.Empty);
        }
        if(disableOldCameras == true){
		
			foreach (Camera oldCamera in currentSceneActiveCamera )
			{
				if(oldCamera != null){
					oldCamera.enabled = false;
					
				}else{
					Debug.LogError("camera is null");
				}
			}
			foreach (UICamera uiCamera in currentSceneActiveUICamera )
			{
				if(uiCamera != null){
					uiCamera.enabled = false;
					
					
				}else{
					Debug.LogError("uicamera is null");
				}
			}			
		}
        OnDone();
    }
    public override void UnDo() {
		// Blocks re-entry while an undo is in progress: base.UnDo sets UnDo, and OnUndoDone moves
		// state to UnDoDone at the end.
		if(state == CommandState.UnDo){
			return;
		}
        base.UnDo();
        
        if (!string.IsNullOrEmpty(addToPoolProperty.poolName)) {
            CommandsPool p = manager.GetPool(addToPoolProperty.poolName);
            if (p != null) {
                p.ProcessUnDo(this);
            } else {
                Debug.LogError(" Pool " + addToPoolProperty.poolName + " is not found in manager");
            }
        }
        for (int i = 0; i < createdObjects.Count; i++) {
            GameObject go = GameObject.Find(createdObjects[i]);
            if (go != null) {
                DestroyImmediate(go, true);
            }
        }
		
        CommandsPool p1 = manager.GetPool(addToPoolProperty.poolName);
        if (p1 != null) {
            // Example: Do of A pushes S1 [A], then Do of B replacing A pushes S2 [B]. Undo of B
            // pops S2, then Undo("") restores S1, so B is stopped and A, which is no longer live,
            // runs Do again.
            p1.PopLastUndo();
            p1.Undo(string.Empty);
        }
        if(disableOldCameras == true){
			
			foreach (Camera oldCamera in currentSceneActiveCamera )
			{
				if(oldCamera){
					oldCamera.enabled = true;	
				}
			}
			currentSceneActiveCamera.Clear();
			
			foreach (UICamera uiCamera in currentSceneActiveUICamera )
			{
				if(uiCamera){
					uiCamera.enabled = true;
				}
			}
			currentSceneActiveUICamera.Clear();
			
		}          
        OnUndoDone();
    }

    public override void OnDone() {
        base.OnDone();
    }
    public override void OnUndoDone() {
        base.OnUndoDone();
    }
    /// <summary>
    /// Builds its own clone instead of calling base.Clone, which logs an error. The create array
    /// and the name, camera and dependency lists are shared by reference; addToPoolProperty is
    /// copied field by field into the clone's own instance.
    /// </summary>
    public override Command Clone() {
        CommandsRoot root = FindObjectOfType(typeof(CommandsRoot)) as CommandsRoot;
        GameObject cmds;
        if (root == null) {
            cmds = new GameObject();
            cmds.name = "commandsRoot";
            root = cmds.AddComponent<CommandsRoot>();
        }

        GameObject clone = new GameObject();
        clone.name = "commandClone";
        clone.transform.parent = root.transform;
        CreatePrefabCommand c = clone.AddComponent<CreatePrefabCommand>();
        c.CloneBaseFrom(this);
		
        c.addToPoolProperty.poolName = addToPoolProperty.poolName;
        c.addToPoolProperty.addType = addToPoolProperty.addType;
        c.addToPoolProperty.dependsOn = addToPoolProperty.dependsOn;
        c.create = create;
        c.createdObjects = createdObjects;
        
        c.disableOldCameras = disableOldCameras;
        c.currentSceneActiveCamera = currentSceneActiveCamera;
        c.currentSceneActiveUICamera = currentSceneActiveUICamera;

        c.dependsOn = dependsOn;
        c.dependingMe = dependingMe;
        return c;
    }
	
    private void calculateOldCameras(){
        // Cameras that clear to Skybox or SolidColor are skipped, so only enabled cameras with
        // other clear flags are kept; UI cameras are kept whenever they are enabled.
        Camera[] _cameras = FindObjectsOfType(typeof(Camera)) as Camera[];
        currentSceneActiveCamera.Clear();
        foreach(Camera currentCamera in _cameras){
            
			if(currentCamera.clearFlags == CameraClearFlags.Skybox || currentCamera.clearFlags == CameraClearFlags.SolidColor) {//Ignores camera from other scene ex: main menu background camera
				continue;
			}	
			if(currentCamera.enabled){
				currentSceneActiveCamera.Add(currentCamera);
			}
		}
		currentSceneActiveUICamera.Clear();
		{
			UICamera[] _uicameras = FindObjectsOfType(typeof(UICamera)) as UICamera[];
			foreach(UICamera currentCamera in _uicameras){
				if(currentCamera.enabled){
					currentSceneActiveUICamera.Add(currentCamera);
				}
			}
		}
	}
	
    /// <summary>
    /// AddComponent runs the new command's Awake, which sets manager when a Manager exists. The
    /// default None trigger keeps Awake from calling Do, so Do runs only once, here. Returns the
    /// last instantiated prefab, or null if none loaded.
    /// </summary>
    public static GameObject Do(string[] prefabs, AddToPoolProperty.AddType addType,string poolName,string dependsOn="") {
        CommandsRoot root = FindObjectOfType(typeof(CommandsRoot)) as CommandsRoot;
        GameObject cmds;
        if (root == null) {
            cmds = new GameObject();
            cmds.name = "commandsRoot";
            root = cmds.AddComponent<CommandsRoot>();
        }

        GameObject clone = new GameObject();
        clone.name = "commandClone";
        clone.transform.parent = root.transform;
        CreatePrefabCommand c = clone.AddComponent<CreatePrefabCommand>();
        c.create=prefabs;
        c.addToPoolProperty.poolName = poolName;
        c.addToPoolProperty.addType = addType;
        c.addToPoolProperty.dependsOn = dependsOn;
        c.Do();

        return c.createdGameObject;
    }
}
