using UnityEngine;

public class MenuItemSpin : MonoBehaviour
{

    // Update is called once per frame
    void Update()
    {
        transform.Rotate(new Vector3(0, 80 * Time.deltaTime, 0));
    }
}
