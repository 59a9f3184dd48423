using UnityEngine;

public class Ring : Obstacle {
    // Start is called before the first frame update
    void Start() {

    }

    // Update is called once per frame
    void Update() {
        transform.Rotate(new Vector3(55 * Time.deltaTime, 0, 0));
    }
}
