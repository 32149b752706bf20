/*
 * Handles single-player time-trial play. When a car collects a cone or item, it logs stats, spawns
 * the next cone at a random spot around the session's spawn point, and, for the local player,
 * updates the spree, count label and a side-drift effect. Cones also add bonus time and a saved
 * per-difficulty count. Update counts the session's game time down by one each second and shows
 * game over at zero. A static instance is set in Awake, and the GameSession cached in Start is
 * used by every handler, so Start must run before any handler.
 */
using System;
using UnityEngine;

public class InitializeTimeTrialMode : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so the most recently awakened component is the one reachable here.
    /// </summary>
    internal static InitializeTimeTrialMode instance = null;

    private GameSession session;

    // Use this for initialization
    private void Awake() {
        instance = this;
    }

    private void Start() {
        session = GameSession.instance;
    }

    private void OnDestroy() {
    }

    public void coneCollected( NetworkRigidbody player ) {
        if (!enabled) return;

        // don't go any further if it's multiplayer
        if (NetworkLobby.IsMultiplayer()) return;

        float coneValue = player.coneValue;
        if (session.isGameOver) return;

        Vector3 pos = Vector3.zero;

        // stats
        try
        {
            if (player.IsPlayer && player.IsMine) {
                pos = session.nextCone.transform.position;
                GameData.ConeCollectedAt(pos);
            }

            Tiger eventLog = player.GetComponentInChildren<Tiger>();
            if (eventLog) {
                eventLog.Events.Add("cone_collected");
            }

        }
        catch (Exception ex)
        {
            Debug.LogException(ex);
        }




        // A new cone is spawned for every collector, whether it is the local player or not.
        spawnCone();
        player.ConeCollected++;

        if (player.IsPlayer && player.IsMine) {
            // The bonus is truncated, so a coneValue of 2.7 adds (int)3.7 = 3 seconds. Drift-war
            // games get no bonus.
            if (!session.isDriftWar) session.SetTime(session.gameTime + (int)(coneValue + 1));
            session.coneSpreeCount++;

            // if there is a side collision with the cone, trigger the Ghost Drift
            AttachSpeedo speedo = player.gameObject.GetComponent<AttachSpeedo>();
            // The side check only runs above a speed of 40.
            if (speedo != null && speedo.speed > 40f) {
                string sideCollect = calculateAngle(player.lastConeTransform, player.transform);
                if (sideCollect == "Side") {
                    player.gameObject.SendMessage("FireToggle", SendMessageOptions.DontRequireReceiver);
                    GameData.FireDrift();
                }
            }

            if (session.coneSpree != null) {
                session.coneSpree.ProcessSpree(session.coneSpreeCount);
            }
            session.countLabel.text = ": " + player.ConeCollected;

            // The saved count rises only for cones with a positive value, under a key built from
            // "Cone", the difficulty and "Count".
            if (coneValue > 0) {
                string keyName = "Cone" + session.currentDifficulty + "Count";
                int val = PlayerPrefsWrapper.GetInt(keyName);
                val++;
                PlayerPrefsWrapper.SetInt(keyName, val);
            }

        } else {
            // When anyone other than the local player collects, the local spree count resets to
            // zero.
            session.coneSpreeCount = 0;
            if (session.coneSpree != null) session.coneSpree.firstBlood = true;
        }
    }

    /// <summary>
    /// Follows coneCollected, but adds no time, leaves ConeCollected and the saved counts
    /// unchanged, and reuses the current spree count.
    /// </summary>
    public void itemCollected( NetworkRigidbody player ) {
        if (!enabled) return;

        // don't go any further if it's multiplayer
        if (NetworkLobby.IsMultiplayer()) return;

        if (session.isGameOver) return;

        Vector3 pos = Vector3.zero;

        // stats
        try
        {
            if (player.IsPlayer && player.IsMine) {
                pos = session.nextCone.transform.position;
                int item = GameData.GetItemID(player.itemCollected);
            }

            Tiger eventLog = player.GetComponentInChildren<Tiger>();
            if (eventLog) {
                eventLog.Events.Add("cone_collected");
            }

        }
        catch (Exception ex)
        {
            Debug.LogException(ex);
        }




        spawnCone();

        if (player.IsPlayer && player.IsMine) {
            // if there is a side collision with the cone, trigger the Ghost Drift
            AttachSpeedo speedo = player.gameObject.GetComponent<AttachSpeedo>();
            if (speedo != null && speedo.speed > 40f) {
                string sideCollect = calculateAngle(player.lastConeTransform, player.transform);
                if (sideCollect == "Side") {
                    player.gameObject.SendMessage("FireToggle", SendMessageOptions.DontRequireReceiver);
                    GameData.FireDrift();
                }
            }

            if (session.coneSpree != null) {
                session.coneSpree.ProcessSpree(session.coneSpreeCount);
            }
            session.countLabel.text = ": " + player.ConeCollected;

        } else {
            session.coneSpreeCount = 0;
            if (session.coneSpree != null) session.coneSpree.firstBlood = true;
        }
    }

    private string calculateAngle(Transform conT, Transform carT) {
        // Builds the rotation from the car's forward direction to the cone. Its yaw says how far
        // off-centre the cone lies.
        Quaternion rotation = Quaternion.FromToRotation(carT.forward, (conT.position - carT.position).normalized);
        float m = rotation.eulerAngles.y;
        while (m > 360) {
            m -= 360;
        }

        // Only yaws within 20 degrees of straight ahead, on either side, are excluded. A cone at
        // 90 degrees gives "Side", while one at 350 or 0 gives an empty string.
        if (m > 20 && m < 340) {
            return "Side";
        }

        return string.Empty;
    }

    public void  spawnCone() {
        Vector3 position = session.coneSpawnPoint.position;
        Vector3 direction = session.coneSpawnPoint.up;

        // The offset is uniform on each axis, so with a radius of 5 the cone lands anywhere in a
        // 10 by 10 square around the spawn point.
        position.x += UnityEngine.Random.Range(-session.coneSpawnRadius, session.coneSpawnRadius);
        position.z += UnityEngine.Random.Range(-session.coneSpawnRadius, session.coneSpawnRadius);

        // When cone locators exist, the point is projected onto their mesh and lifted 0.075. The
        // lift is applied whatever the projection returns.
        if (ConeLocator.all.Count > 0) {
            bool pointHit = ConeLocator.GetPointOnMesh(ref position, ref direction);
            position.y += 0.075f;
        }

        // The coroutine runs on the session object, so it isn't tied to this component.
        session.StartCoroutine(session.SpawnCone(position, direction));
    }

#region CameraHelper
    public void LookAtPortal() {
        if (PortalEnter.instance != null) {
            session.camLookAt.SetTarget(PortalEnter.instance.transform);
        }
    }

    public void LookAtCone() {
        if (session.nextCone != null) {
            session.camLookAt.SetTarget(session.nextCone.transform);
        }
    }
#endregion

#region TimeFinishDetector
    private void Update() {
        if (!enabled) return;

        if (session.isGameOver) return;

        if (!session.gameStarted) return;

        // Time is counted down one second at a time. A frame 1.3 s after lastTime subtracts one
        // second and resets lastTime to now, dropping the extra 0.3 s, and no frame subtracts more
        // than one.
        float elapsed = Time.time - session.lastTime;
        session.totalTime = Time.time - session.startTime;
        if (elapsed >= 1.0f) {
            session.SetTime(session.gameTime - 1);
            session.timeLeftLabel.text = session.gameTime.toTimeString();
            session.lastTime = Time.time;
        }

        // This check runs on every frame until isGameOver is set.
        if (session.gameTime <= 0) {
            session.ShowGameOver();
        }
    }
#endregion

#region RestartLevel
    public void ResetLevel() {
        if (!enabled) return;

        // The time scale goes back to 1 first, so a paused or slowed game restarts at normal
        // speed.
        Time.timeScale = 1.0f;
        AdManager.ShowGameExitAd();
        RestartFast();
    }

    private void RestartFast() {
        // A replay restarts through GameManager, and a normal game restarts its gameplay through
        // the session.
        if (session.IsReplay) {
            GameManager.Instance.RestartFullReplay();
        } else {
            session.StartGamePlay();
        }
   }
#endregion

    #region Cleanup
    /// <summary>
    /// Hides both "Go" sprites on the PlayMaker proxy and sends interiorCam SwitchToPathLook2,
    /// which needs no receiver.
    /// </summary>
    private void hideGo() {
        PlayMakerProxy instance = PlayMakerProxy.Instance;

        instance.spriteGoFootball.SetActive(false);
        instance.spriteGo.SetActive(false);
        session.interiorCam.SendMessage("SwitchToPathLook2", SendMessageOptions.DontRequireReceiver);
    }
    #endregion
    #region Top10
    public void Top10() {
        Debug.LogError("============================ is this used ============================ ");
    }
    #endregion
}
