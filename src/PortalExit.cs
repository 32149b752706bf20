/*
 * Runs the exit portal's view camera and moves a car to the exit's spawn point. Setup gives the
 * camera a 256x256 render texture and takes its starting yaw from this object. Each Update either
 * orbits this object around session.nextCone at a fixed offset, facing the cone and re-seating
 * spawnPoint on the surface below, or, with no pending cone, turns it toward the entrance portal's
 * forward. Teleport places the car and halves its velocity, then destroys this object, so an exit
 * moves a car at most once.
 */
using UnityEngine;
using com.ootii.Messages;
using com.ootii.Actors;
using com.ootii.Actors.AnimationControllers;
using com.ootii.Cameras;
using com.ootii.Geometry;
using com.ootii.Input;
using com.ootii.Helpers;

public class PortalExit : MonoBehaviour {
	private static PortalExit _instance;
    /// <summary>
    /// The first read, or any read after the exit is destroyed, searches the scene again, because
    /// Unity reports destroyed objects as null.
    /// </summary>
    public static PortalExit instance { get { if (_instance == null) { _instance = FindObjectOfType<PortalExit>(); } return _instance; } }

	public Camera cam;
	public Transform spawnPoint;
    private GameSession session;

    public bool doOrbit;
	
	/// <summary>
	/// Orbit yaw in degrees around upVector. Setup seeds it, and Update overwrites it with the
	/// entrance portal's yaw whenever an entrance exists.
	/// </summary>
	float y;
	public Transform target;
	public float orbitSpeed = 5.0f;
	
	float distance=20.0f;
	float ySpeed=250.0f;
	
	public Vector3 upVector = new Vector3(0,1,0);

	void Start () {
        session = GameSession.instance;
	}
	public void Setup(){
		cam.targetTexture = new RenderTexture (256, 256, 16, RenderTextureFormat.ARGB32);
		cam.targetTexture.Create();
		var angles = transform.eulerAngles;
		y = angles.y;
	}
	public void Teleport(CarControl car){
		if (car == null)
			return;

        NetworkRigidbody networkTransform = car.gameObject.GetComponent<NetworkRigidbody> ();
        if (networkTransform == null)
            return;

        // In multiplayer only the car whose NetworkRigidbody IsMine is moved. Offline every car
        // that reaches here is moved.
        if (NetworkLobby.IsMultiplayer ()) {
            if(networkTransform.IsMine){
                car.transform.position = spawnPoint.position;
                car.transform.rotation = spawnPoint.rotation;
                // Velocity is in world space and the rotation change does not turn it, so a car
                // doing 30 forward leaves at 15 in its old direction.
                networkTransform.rigidbody.velocity /= 2;
            }
        } else {
            car.transform.position = spawnPoint.position;
            car.transform.rotation = spawnPoint.rotation;
            networkTransform.rigidbody.velocity /= 2;
        }

		if(InitializeTimeTrialMode.instance !=null && InitializeTimeTrialMode.instance.enabled)
			InitializeTimeTrialMode.instance.LookAtCone();

		Destroy (gameObject);
	}
	void Update () {
        // A pending cone switches on orbit mode around it. Otherwise the target is the entrance
        // portal and this object only turns.
        if (session.nextCone != null) {
            target = session.nextCone.transform;
            upVector = session.nextCone.transform.up;
            doOrbit = true;
		} else {
            if (PortalEnter.instance != null)
                target = PortalEnter.instance.transform;

			doOrbit = false;
		}
		
		if(target==null)
			return;

        if (doOrbit) {
            if (PortalEnter.instance!=null)
                y = PortalEnter.instance.transform.rotation.eulerAngles.y;

			Quaternion rotation = Quaternion.AngleAxis(y, upVector);
			// With y = 90 and upVector up, (0, 3, -20) rotates to (-20, 3, 0), which puts the
			// camera 20 units along -X from the target and 3 above it.
			Vector3 position = rotation * new Vector3(0, 3, -distance) + target.position;
			Vector3 direction = (target.position - position);
			// Removing the part along upVector keeps the view level with the surface, so the
			// camera yaws toward the target but never pitches down at it.
			Vector3 projectedDirection =  direction - Vector3.Dot(direction, upVector)*upVector;
			Quaternion targetRotation = Quaternion.LookRotation(projectedDirection, upVector);


			// Slerp clamps t at 1. At 30 frames per second the rotation snaps to the target each
			// frame, and at 60 it covers half the gap.
			transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime * 30);
			transform.position = position;
            KeepInBounds.AvoidObst(transform.position, target.position);


			// Layer mask of bits 22, 18 and 14. The downward cast below only hits colliders on
			// those layers.
			var ObstPortalRaycast = 1 << 22 | 1 << 18 | 1 << 14;
			RaycastHit portalRaycastHit;
			// The probe starts 3 units above the KeepInBounds object and reaches 10 units down. On
			// a miss spawnPoint keeps its previous spot.
			var raiseRay = KeepInBounds.Instance.transform.position + KeepInBounds.Instance.transform.up * 3;
			if (Physics.SphereCast(raiseRay, 0f, Vector3.down, out portalRaycastHit, 10, ObstPortalRaycast))
			{
				spawnPoint.position = portalRaycastHit.point;
			}
		} else {
			Vector3 direction = target.forward;
			Vector3 projectedDirection =  direction - Vector3.Dot(direction, upVector)*upVector;
			Quaternion targetRotation = Quaternion.LookRotation(projectedDirection, upVector);
            transform.rotation = Quaternion.Slerp(transform.rotation,targetRotation, Time.deltaTime * 10);
		}

    }
}
