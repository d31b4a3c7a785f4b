/*
 * Places the object on a chosen screen edge each time it is enabled, at a fixed or random point
 * along that edge.
 */
using UnityEngine;

public class SnapToScreenEdge : MonoBehaviour
{
    public ScreenSide dir;

    public float targetPos = - 1; // With preset pos > 0, snapping becomes even.

    void OnEnable()
    {
        Snap();
    }

    public void Snap()
    {
        Vector3 snapPos = Vector3.zero;
        // targetPos -1 picks a random spot from 0.2 to 0.8 along the edge (Random.value 0.5 gives
        // 0.5); any other value is used as the viewport fraction directly.
        float posPercentage = targetPos == -1 ? .2f + 0.6f * UnityEngine.Random.value : targetPos;

        switch (dir)
        {
            case ScreenSide.Right:
                // The depth is the negated camera z, so a camera at z = -10 places the point 10
                // units in front of it.
                snapPos = Camera.main.ViewportToWorldPoint(new Vector3(1, posPercentage, -Camera.main.transform.position.z));
                break;
            case ScreenSide.Left:
                snapPos = Camera.main.ViewportToWorldPoint(new Vector3(0, posPercentage, -Camera.main.transform.position.z));
                break;
            case ScreenSide.Top:
                snapPos = Camera.main.ViewportToWorldPoint(new Vector3(posPercentage, 1, -Camera.main.transform.position.z));
                break;
            case ScreenSide.Bot:
                snapPos = Camera.main.ViewportToWorldPoint(new Vector3(posPercentage, 0, -Camera.main.transform.position.z));
                break;
        }

        // Any other ScreenSide value leaves snapPos at zero, which moves the object to the world
        // origin.
        transform.position = snapPos;
    }
}
