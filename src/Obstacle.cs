/*
 * Pooled obstacle that tumbles, turning 100 degrees per second on x and z.
 */
using UnityEngine;

public class Obstacle : IPoolableObject
{
    public Vector3 startPos;

    void Start()
    {

    }

    void Update()
    {
        transform.Rotate(new Vector3(100 * Time.deltaTime, 0, 100 * Time.deltaTime));
    }
}
