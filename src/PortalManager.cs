/*
 * Moves a car to the next of several spawn points in round-robin order and halves its velocity. In
 * multiplayer only the locally owned car is moved.
 */
using UnityEngine;

public class PortalManager : MonoBehaviour {

    private static PortalManager _instance;
    public static PortalManager instance { get { if (_instance == null) { _instance = FindObjectOfType<PortalManager>(); } return _instance; } }

    public Transform[] spawnPoints;

    private int _lastSpawnPoint = -1;
    /// <summary>
    /// Each read advances the cursor before returning it, so with 3 points reads give 0, 1, 2, 0.
    /// spawnPoints must hold at least one entry.
    /// </summary>
    int lastSpawnPoint {
        get {
            if (_lastSpawnPoint < spawnPoints.Length-1)
                _lastSpawnPoint++;
            else
                _lastSpawnPoint = 0;

            return _lastSpawnPoint;
        }
    }

    public void TeleportCar(CarControl car) {
        if (car == null)
            return;

        NetworkRigidbody networkTransform = car.gameObject.GetComponent<NetworkRigidbody>();
        if (networkTransform == null)
            return;

        if (NetworkLobby.IsMultiplayer()) {
            if (networkTransform.IsMine) {
                // Read once into a local so that position and rotation come from the same spawn
                // point.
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
