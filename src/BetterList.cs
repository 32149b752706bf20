/*
 * Scrolls a virtual list by moving this transform vertically and turning whole-cell offsets into a
 * first-row index, which is sent to UpdateItemsTarget so it can refill a fixed set of rows;
 * DoFilling sets a new item count and reapplies the clamps.
 */
using UnityEngine;

public class BetterList : MonoBehaviour
{
    public int index; //current index
    public Vector2 cellSize;
    public GameObject UpdateItemsTarget;
    public int count = 100;
    public int rowsCount = 5;
    public Vector2 uiScale = Vector2.one;


    public void Drag(Vector2 delta)
    {
        Vector2 move = Vector2.Scale(delta, uiScale);

        float y = transform.localPosition.y + move.y;
        if (count > rowsCount)
        {
            // Each full cell of travel shifts index by one row and pulls y back by one cell; with
            // cellSize.y 50 and y 120, index rises by 2 and y ends at 20.
            while (cellSize.y > 0f && Mathf.Abs(y) > cellSize.y)
            {
                index += (y > 0f) ? 1 : -1;
                y = Mathf.MoveTowards(y, 0f, cellSize.y);
            }

            index = Mathf.Clamp(index, 0, count - rowsCount);

            if (index == 0)
            {
                y = Mathf.Max(y, 0f);
            }

            if (index >= count - rowsCount)
            {
                y = Mathf.Min(y, 0f);
            }
        }
        else
        {
            index = 0;
            y = 0f;
        }
        transform.localPosition = new Vector3(transform.localPosition.x, y, transform.localPosition.z);

        UpdateItemsTarget.SendMessage("UpdateItems", index, SendMessageOptions.RequireReceiver);
    }


    public void DoFilling(int totalItems)
    {
        count = totalItems;
        Drag(Vector2.zero);
    }

    public void Scroll(float delta)
    {

    }
}
