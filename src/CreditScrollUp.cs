using UnityEngine;

public class CreditScrollUp : MonoBehaviour {
    public float speed;
    Vector3 temp;

    private UIDraggableCamera draggable;

    void Start()
    {
        draggable = gameObject.GetComponent<UIDraggableCamera>();
        // Pressed once so the draggable camera counts as held. Bounds are off so the upward scroll
        // is not pulled back each frame.
        draggable.Press(true);
        draggable.constrainToBounds = false;
    }

    void Update()
    {
		temp = transform.localPosition;
		temp.y += Time.deltaTime * speed;
        transform.localPosition = temp;

        //If the scroll is out of bounds, move it back down above the others
        if (draggable.IsOutOfBounds(ConstraintAxis.Y_AXIS))
        {
            float tempX = temp.x;
            // Moves the credits 1000 units up, then clamps to the bounds once, so the scroll
            // restarts from the bound nearest that point.
            temp.y += 1000;
            transform.localPosition = temp;
            draggable.constrainToBounds = true;
            // Clamping may also move X, so the original X is put back below.
            draggable.ConstrainToBounds(true);
            draggable.constrainToBounds = false;

            //Prevent changing the X axis
            temp = transform.localPosition;
            temp.x = tempX;
            transform.localPosition = temp;
        }
        //If the scroll is almost at the bottom, prevet the scroll from snagging
        else if (draggable.IsOutOfBounds(ConstraintAxis.Y_AXIS, true))
        {
            draggable.constrainToBounds = true;
        }
        else
        {
            draggable.constrainToBounds = false;
        }
    }
}
