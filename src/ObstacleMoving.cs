using UnityEngine;

public class ObstacleMoving : Obstacle
{
    public float moveDistance = 1.5f;
    public float moveSpeed = 2f;

    void Update()
    {
        // Loaded obstacles stand at the root; waiting in the pool, it stays where it is parked.
        if (transform.parent == null)
        {
            transform.position = startPos + new Vector3(Mathf.Sin(Time.time * moveSpeed) * moveDistance, 0, 0);
        }
    }
}
