/*
 * Links pairs of mirror portals. Each portal renders its own camera into a texture and shows its
 * destination's texture on its mesh. A collider named carcolider (in any letter case) that enters
 * one portal is handed to the destination, which moves the car to its next spawn point in
 * round-robin order and halves its velocity. Textures are created in Awake, which Unity runs
 * before any Start, so a portal's Setup can read its destination's texture whatever order the pair
 * loads in.
 */
using UnityEngine;

public class PortalMirror : MonoBehaviour {
	public PortalMirror _destinationPortal;
  public PortalMirror destinationPortal{
  	get{return _destinationPortal;}
  	set{_destinationPortal=value;}
  }
  
  public MeshRenderer meshRenderer;

  public Transform[] spawnPoints;
    private int _lastSpawnPoint = -1;
    /// <summary>
    /// Advances before returning. With two points, successive arrivals alternate between 0 and 1.
    /// </summary>
    int lastSpawnPoint {
        get {
            if (_lastSpawnPoint < spawnPoints.Length - 1)
                _lastSpawnPoint++;
            else
                _lastSpawnPoint = 0;

            return _lastSpawnPoint;
        }
    }


//create a RenderTexture to use for this camera
void Awake(){
		camera.targetTexture = new RenderTexture (256, 256, 16, RenderTextureFormat.ARGB32);
		camera.targetTexture.Create();
	}
	
	private LookAtTheTarget lookTarget;
  private GameSession session;
	void Start(){
        session = GameSession.instance;
		Setup();
		LookAtMainCamera();
	}

  //inicaliza o material da textura renderizada
	void Setup(){
		var mats = new Material[1];
		// The material shows the destination camera's output, so this mesh displays the view from
		// the other portal.
		mats[0]=new Material(Shader.Find("Mobile/Unlit (Supports Lightmap)"));
		mats[0].mainTexture = destinationPortal.camera.targetTexture;
		meshRenderer.materials=mats;
	}
  //look at camara
	void LookAtMainCamera(){
    if(lookTarget==null)
      lookTarget = GetComponent<LookAtTheTarget>();
		lookTarget.enabled=false;
    // The look target becomes the parent of the session's main camera, so the portal keeps turning
    // toward the player's view.
    lookTarget.target=session.mainCamera.transform.parent;
		lookTarget.enabled=true;
	}

    public void OnTriggerEnter(Collider collision) {
        if (!collision.name.ToLower().Equals("carcolider"))
            return;
        
        // The destination runs Teleport, so the car uses the destination's spawn points and
        // counter, not this portal's.
        if (destinationPortal != null)  
            destinationPortal.Teleport(utiles.GetComponetInParent<CarControl>(collision.transform));
    }

    public void Teleport(CarControl car) {
        if (car == null)
            return;

        NetworkRigidbody networkTransform = car.gameObject.GetComponent<NetworkRigidbody>();
        if (networkTransform == null)
            return;

        // Same ownership rule as the other teleports: offline every car is moved, in multiplayer
        // only the car whose IsMine is true.
        if (NetworkLobby.IsMultiplayer()) {
            if (networkTransform.IsMine) {
                int index = lastSpawnPoint;
                car.transform.position = spawnPoints[index].position;
                car.transform.rotation = spawnPoints[index].rotation;
                networkTransform.rigidbody.velocity /= 2;
            }
        } else {
            int index = lastSpawnPoint;
            car.transform.position = spawnPoints[index].position;
            car.transform.rotation = spawnPoints[index].rotation;
            networkTransform.rigidbody.velocity /= 2;
        }
    }
}
