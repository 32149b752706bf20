// Stand-in for Edy's Vehicle Physics cameras (CameraControl, CamSmoothFollow, CamSmoothLookAtFromPos, CamFixTo): the current camera index, the scripts enabled for it, and their targets.
using UnityEngine;

public class CamSmoothFollow : MonoBehaviour
{
    public Transform target;
    public bool reset;
}

public class CamSmoothLookAtFromPos : MonoBehaviour
{
    public Transform pos;
    public Transform target;
    public float damping = 6f;
    public float positionZ = -8.5f;
    public float positionY = 2f;

    public virtual void SetTarget(Transform newTarget) { target = newTarget; }
}

public class CamFixTo : MonoBehaviour
{
    public Transform Pos;
}

public class CameraControl : MonoBehaviour
{
    public Transform Target;
    public int m_currCamera;
    // The camera script used by each camera index (0 front, 1 look-at, 2 dash, 3 fixed, 4 drift, as the game names them).
    public Behaviour[] cameras = new Behaviour[0];
    public CamSmoothFollow m_scrSmoothFollow;
    public CamSmoothLookAtFromPos m_scrSmoothLookAtFromPos;

    void Awake()
    {
        if (m_scrSmoothFollow == null) m_scrSmoothFollow = GetComponent<CamSmoothFollow>();
        if (m_scrSmoothLookAtFromPos == null) m_scrSmoothLookAtFromPos = GetComponent<CamSmoothLookAtFromPos>();
    }

    public void SwitchTo(int camera)
    {
        m_currCamera = camera;
        for (int i = 0; i < cameras.Length; i++)
            if (cameras[i] != null) cameras[i].enabled = false;
        if (camera >= 0 && camera < cameras.Length && cameras[camera] != null) cameras[camera].enabled = true;
    }

    public void SwitchToDefaultCam() { SwitchTo(0); }

    // Message of the camera button (sent to the camera rig): the next camera, after the last the first.
    public void Next() { if (cameras.Length > 0) SwitchTo((m_currCamera + 1) % cameras.Length); }

    // Message sent by the game.
    public void SwitchToDashCam() { SwitchTo(2); }

    // Points the follow and look-from cameras at Target.
    public void UpdateTarget()
    {
        if (m_scrSmoothFollow != null) m_scrSmoothFollow.target = Target;
        if (m_scrSmoothLookAtFromPos != null) m_scrSmoothLookAtFromPos.pos = Target;
    }

    public void Reset()
    {
        if (m_scrSmoothFollow != null) m_scrSmoothFollow.reset = true;
        SwitchToDefaultCam();
    }

    // Message sent by the game.
    public void ResetCamera() { Reset(); }
}
