/*
 * Swaps a CarControl's tuning floats between their normal values and per-state override values,
 * keeping the state in step across the network. Each physicsValue names a float on CarControl that
 * the utiles helpers read and write by that name. ChangeState is the entry point: online, only the
 * owning PhotonView broadcasts the new state, and every client, the sender included, applies it
 * through ChangeStateRPC and the carPhysicsState setter; offline the setter is used directly.
 */
using UnityEngine;

public class CarPhysicsController : MonoBehaviour
{
    public enum CarPhysicsState
    {
        Normal,
        SlowMotion,
        SideWheel,
        Noose, Boost, FadeOutBoostSound, Forward, Reverse
    };

    [System.Serializable]
    public class physicsValue
    {
        public string valueName;
        /// <summary>
        /// Filled from the live component each time the state leaves Normal, and written back when
        /// it returns to Normal.
        /// </summary>
        internal float orginalValue;
        public float slowMotionValue;
        public float sideWheelValue;
        public float nooseValue;
    }

    public CarControl carControl;
    public physicsValue[] physicsValues;

    CarPhysicsState mCarPhysicsState;
    public CarPhysicsState carPhysicsState
    {
        get
        {
            return mCarPhysicsState;
        }
        set
        {
            // Assigning the state it already has is ignored, so no values are re-read or
            // re-written.
            if (mCarPhysicsState != value)
                changePhysicsState(value);
        }
    }

    void Reset()
    {
        if (carControl == null)
            carControl = GetComponent<CarControl>();

        // Editor defaults: four CarControl fields that take 800 or 500 in both the slow motion and
        // side-wheel states.
        physicsValues = new physicsValue[] {
																					new physicsValue{ valueName = "ForwardWheelFriction.grip",slowMotionValue=800,sideWheelValue = 800,},
																					new physicsValue{ valueName = "SidewaysWheelFriction.grip",slowMotionValue=500,sideWheelValue = 500,},
																					new physicsValue{ valueName = "frontSidewaysGrip",slowMotionValue=500,sideWheelValue = 500,},
																					new physicsValue{ valueName = "rearSidewaysGrip",slowMotionValue=500,sideWheelValue = 500,}
																				};
    }


    void Start()
    {
        if (carControl == null)
            carControl = GetComponent<CarControl>();

    }

    void changePhysicsState(CarPhysicsState value)
    {
        // Originals are captured only when leaving Normal; going from SlowMotion to SideWheel
        // keeps the values read before SlowMotion, so a later return to Normal restores those.
        if (mCarPhysicsState == CarPhysicsState.Normal)
        {
            foreach (physicsValue pv in physicsValues)
                pv.orginalValue = utiles.GetComponentFValue(carControl, pv.valueName);

        }

        mCarPhysicsState = value;
        switch (mCarPhysicsState)
        {
            case CarPhysicsState.Normal:
                utiles.enableChildrenByName(transform, false, "NOS");
                foreach (physicsValue pv in physicsValues)
                    utiles.SetComponentFValue(carControl, pv.valueName, pv.orginalValue);
                break;
            case CarPhysicsState.SlowMotion:
                foreach (physicsValue pv in physicsValues)
                    if (pv.slowMotionValue != -1)
                        utiles.SetComponentFValue(carControl, pv.valueName, pv.slowMotionValue);
                break;
            case CarPhysicsState.SideWheel:
                foreach (physicsValue pv in physicsValues)
                    if (pv.sideWheelValue != -1)
                        utiles.SetComponentFValue(carControl, pv.valueName, pv.sideWheelValue);
                break;
            case CarPhysicsState.Noose:
                utiles.enableChildrenByName(transform, true, "NOS");
                foreach (physicsValue pv in physicsValues)
                    if (pv.nooseValue != -1)
                        utiles.SetComponentFValue(carControl, pv.valueName, pv.nooseValue);
                break;
        }

    }

    void Update()
    {

    }

    public void ChangeState(CarPhysicsState value)
    {
        // A non-owner on a connected session sends nothing and keeps its state until the owner's
        // RPC reaches it.
        if (PhotonNetwork.connected)
        {
            PhotonView photonView = GetComponent<PhotonView>();
            if (photonView != null && photonView.isMine)
            {
                photonView.RPC("ChangeStateRPC", PhotonTargets.All, (int)value);
            }
        }
        else
        {
            carPhysicsState = value;
        }
    }

    [PunRPC]
    void ChangeStateRPC(int value)
    {
        carPhysicsState = (CarPhysicsState)value;
    }
}
