/*
 * Computes a flat projectile arc from velocity, angle and gravity and writes it into a
 * LineRenderer, following the player while it drags. The range is v²·sin2θ/g, and each point's
 * height comes from the standard trajectory equation.
 */
using UnityEngine;

public class TrajectoryCalc : MonoBehaviour {
    public static TrajectoryCalc trajectoryCalcInstance;
    public float velocity;
    private float radianAngle;
    public int resolution;
    private float gravity;
    public float gravityAdjust;

    public float angle;

    public LineRenderer trajectLine;

    public Player player;
    // Start is called before the first frame update
    void Awake() {
        trajectoryCalcInstance = this;
        // Gravity magnitude plus gravityAdjust, computed once.
        gravity = Mathf.Abs(Physics.gravity.y) + gravityAdjust;
    }
    
    // Update is called once per frame
    void Update() {
        if(player.isDragging) {
            transform.position = player.transform.position;
        }
    }

    void RenderArc() {
        trajectLine.positionCount = resolution + 1;
        trajectLine.SetPositions(CalculateArcArray());
    }

    private Vector3[] CalculateArcArray() {
        Vector3[] arcArray = new Vector3[resolution + 1];

        radianAngle = Mathf.Deg2Rad * angle;
        // Example: velocity 10, angle 45°, gravity 10 gives a range of 10.
        float maxDistance = (velocity * velocity * Mathf.Sin(2 * radianAngle)) / gravity;

        // Starting at 1 leaves arcArray[0] as the zero vector, the arc origin.
        for (int i = 1; i <= resolution; i++) {
            float t = (float)i / resolution;
            arcArray[i]=CalculateArcPoint(t, maxDistance);
        }

        return arcArray;
    }

    private Vector3 CalculateArcPoint(float t, float maxDistance) {
        float x = t * maxDistance;
        float y = x * Mathf.Tan(radianAngle) - ((gravity * x * x) / (2 * velocity * velocity * Mathf.Cos(radianAngle) * Mathf.Cos(radianAngle)));
        return new Vector3(x, y) ;
    }
}
