/*
 * Base for pooled scene objects: SetResetPosition records the current position, and ResetObject
 * moves the object back there.
 */
using UnityEngine;

public abstract class IPoolableObject : MonoBehaviour
{
    private Vector3 resetPosition;

    public void SetResetPosition()
    {
        resetPosition = transform.position;
    }

    public virtual void ResetObject()
    {   
        transform.position = resetPosition;
    }

    public virtual void OnLoad()
    {   
        
    }

}
