/*
 * Moves the object along x at speed units per second and jumps it back to xResPosition, with z set
 * to 0, once x reaches xLimit or below.
 */
using UnityEngine;

public class ScrollingBackground : MonoBehaviour
{
    public float xResPosition;
    public float xLimit;
    public float speed;

    void Update()
    {
        transform.position += Vector3.right * speed * Time.deltaTime;

        if (transform.position.x <= xLimit)
        {
            transform.position = new Vector3(xResPosition, transform.position.y, 0);
        }
    }
}
