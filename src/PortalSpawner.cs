/*
 * Creates and removes one entrance/exit portal pair in front of the player car. InsertPortal asks
 * GetValidPointFrom for an entrance point up to 40 units ahead of a spot 2 units above the car. It
 * faces the entrance along the car's flattened heading on ground, or against a near-horizontal
 * wall direction. It then finds an exit point up to 70 units ahead of a spot 3 units above the
 * entrance and lifts the exit 3 units along its normal. Both portals become children of this
 * object, and their fields are assigned before their Setup calls. The Insert and Delete keys or a
 * car entering the trigger start these actions.
 */
using UnityEngine;

public partial class PortalSpawner : MonoBehaviour {

    /// <summary>
    /// Set in Awake. If several spawners exist, the last one to wake wins.
    /// </summary>
    internal static PortalSpawner instance;

    private GameObject _prefabPortalEnter;
    private GameObject _prefabPortalExit;
    private PortalEnter portalEnterScript;
    private PortalExit portalExitScript;


    public LayerMask layerMask;
    public LayerMask layerWall;
    public LayerMask layerGround;

    private GameSession session;

    void Awake() {
        instance = this; 
    }
        
    void Update() {


        // Insert works only when neither portal exists and Delete only when both exist. Unity's
        // null check treats destroyed portals as missing.
        if (Input.GetKeyUp(KeyCode.Insert) && portalEnterScript == null && portalExitScript == null)
        {
            InsertPortal();
        }

        if (Input.GetKeyUp(KeyCode.Delete) && portalEnterScript != null && portalExitScript != null)
        {
            DeletePortal();
        }



    }

    /// <summary>
    /// Each read calls Resources.Load again.
    /// </summary>
    private GameObject prefabPortalEnter { get { return (GameObject)Resources.Load("PortalEnter"); } }
    private GameObject prefabPortalExit { get { return (GameObject)Resources.Load("PortalExit"); } }

    void Start(){
        session = GameSession.instance;

	}

    public void InsertPortal()
    {
        // The trigger path reaches here without checking the exit, so this guard alone stops a
        // second entrance.
        if (portalEnterScript != null)
            return;

        Vector3 cornerUp = session.PlayerCar.transform.position + Vector3.up * 2;
        Vector3 startDirection = session.PlayerCar.transform.forward;
        Quaternion cornerUpRot = session.PlayerCar.transform.rotation;

        float maxDistance = 40;
        Vector3 normalVector = new Vector3(0, 1, 0);
        Vector3 wallVector = new Vector3(0, 0, 0);
        // The two out values drive what follows: normalVector sets the entrance facing, and a
        // non-zero wallVector means wall placement.
        Vector3 portalEntranceSpawn1 = GetValidPointFrom(cornerUp, startDirection, maxDistance, true, out normalVector, out wallVector);

        Vector3 normalCone = session.coneSpawnPoint.up;
        Debug.DrawRay(portalEntranceSpawn1, normalVector * 100, Color.blue, 10);


        Vector3 projectedDirection = Vector3.zero;
        GameObject rotPoint1 = (GameObject)Instantiate(prefabPortalEnter, portalEntranceSpawn1, Quaternion.LookRotation(normalVector));

        // A wall direction with |y| greater than 0.1 is dropped. For example, (0, 0.3, -0.95) from
        // a slope falls back to ground placement.
        if (wallVector.y < -0.1f || wallVector.y > 0.1f)
            wallVector = Vector3.zero;

        if (wallVector == Vector3.zero)
        {
            // Flattening the car's heading onto the surface gives, for example, forward (0, 0.2,
            // 0.98) on flat ground the facing (0, 0, 0.98).
            projectedDirection = startDirection - Vector3.Dot(startDirection, normalVector) * normalVector;
            rotPoint1.transform.rotation = Quaternion.LookRotation(projectedDirection, normalVector);
        }
        else
        {
            // On a wall the entrance's forward is -wallVector, and it shifts 0.5 units along
            // wallVector. A step of 100 lets MoveTowards reach that point in full.
            rotPoint1.transform.rotation = Quaternion.LookRotation(-wallVector);
            rotPoint1.transform.position = Vector3.MoveTowards(rotPoint1.transform.position, rotPoint1.transform.position + wallVector * 0.5f, 100);
        }

        rotPoint1.transform.parent = transform;

        portalEnterScript = rotPoint1.GetComponent<PortalEnter>();



        portalEnterScript.groundVector = Vector3.up;
        portalEnterScript.wallVector = wallVector;
        portalEnterScript.target = session.PlayerCar.transform;






        // The second search resets the out defaults and reaches up to 70 units from 3 units above
        // the entrance, along the entrance's forward.
        maxDistance = 70;
        normalVector = Vector3.up;
        wallVector = new Vector3(0, 0, 0);
        Vector3 portalExitSpawn = GetValidPointFrom(Vector3.MoveTowards(rotPoint1.transform.position, rotPoint1.transform.position + Vector3.up * 3, 100), rotPoint1.transform.forward, maxDistance, false, out normalVector, out wallVector);

        normalCone = session.coneSpawnPoint.up;
        Debug.DrawRay(portalExitSpawn, normalVector * 100, Color.blue, 10);

        GameObject rotPoint2 = (GameObject)Instantiate(prefabPortalExit, portalExitSpawn, Quaternion.LookRotation(normalVector));
        // The exit takes the entrance's heading flattened onto the exit's surface normal and is
        // then lifted 3 units along that normal.
        projectedDirection = rotPoint1.transform.forward - Vector3.Dot(rotPoint1.transform.forward, normalVector) * normalVector;
        rotPoint2.transform.rotation = Quaternion.LookRotation(projectedDirection, normalVector);

        rotPoint2.transform.position = Vector3.MoveTowards(rotPoint2.transform.position, rotPoint2.transform.position + normalVector * 3, 100);

        rotPoint2.transform.parent = transform;

        portalExitScript = rotPoint2.GetComponent<PortalExit>();


        portalExitScript.upVector = Vector3.up;
        // The exit camera watches the entrance until a cone is pending, after which its own Update
        // retargets it.
        portalExitScript.target = rotPoint1.transform;
        portalExitScript.Setup();


        // Both Setup calls come after every field of both portals is assigned.
        portalEnterScript.Setup();


        if(InitializeTimeTrialMode.instance!=null && InitializeTimeTrialMode.instance.enabled)
            InitializeTimeTrialMode.instance.LookAtPortal();


    }

    public void DeletePortal()
    {
        // Precondition: both portals exist. The script fields stay assigned, but Unity then
        // reports the destroyed objects as null.
        Destroy (portalEnterScript.gameObject);
        Destroy (portalExitScript.gameObject);

        if(InitializeTimeTrialMode.instance!=null && InitializeTimeTrialMode.instance.enabled)
            InitializeTimeTrialMode.instance.LookAtCone();

    }

    Vector3 getRandomPointOnMap()
    {
        Transform spawnPoint = null;
        float spawnRadius = 0;

        spawnPoint = session.coneSpawnPoint;
        spawnRadius = session.coneSpawnRadius;

        // If coneSpawnPoint is null, the point is built around the origin. With radius 10 around
        // (5, 0, 5), X and Z fall in [-5, 15].
        Vector3 retorno = spawnPoint != null ? spawnPoint.position : Vector3.zero;
        Vector3 normal = spawnPoint != null ? spawnPoint.up : Vector3.zero;

        retorno.x = retorno.x + Random.Range(-spawnRadius, spawnRadius);
        retorno.z = retorno.z + Random.Range(-spawnRadius, spawnRadius);

        if (ConeLocator.all.Count > 0)
        {
            bool rett = ConeLocator.GetPointOnMesh(ref retorno, ref normal);
            // The 0.075 lift is applied whether or not GetPointOnMesh reported success.
            retorno.y = retorno.y + 0.075f;
        }
        return retorno;
    }

    public void OnTriggerEnter(Collider collision) {
        // Any collider named carcolider entering the trigger starts an insert, which InsertPortal
        // refuses while an entrance exists.
        if (!collision.name.ToLower().Equals("carcolider"))
            return;

        InsertPortal();

    }
}
