/*
 * Moves an object by hand instead of through a Rigidbody. Each frame, Update applies gravity and
 * horizontal drag to moveDirection, sweeps a sphere along the step to bounce off colliders and
 * report ground contact to the Player component, derives velocity from the actual displacement,
 * and lets spin decay. SimulateJump runs the same gravity rule at a fixed step of one hundredth
 * and fills a LineRenderer with the predicted path. While calculatingTrajectory is false, Update
 * trims the line points the object has already passed.
 */
using System.Collections.Generic;
using UnityEngine;

public class PhysicsStats : MonoBehaviour
{
    /// <summary>
    /// Position at the start of this frame's Update, used by SetVelocity to measure how far the
    /// object actually moved.
    /// </summary>
    public Vector3 lastPosition;
    /// <summary>
    /// Current motion in units per second; gravity, drag, forces and bounces all change it, and
    /// Move applies it.
    /// </summary>
    public Vector3 moveDirection;
    public Vector3 rotateDirection;
    public bool gravityEnabled;
    /// <summary>
    /// Measured rather than simulated: displacement divided by frame time, so it includes bounces.
    /// </summary>
    public Vector3 velocity;

    public float gravity;
    public float gravityMultiplier;
    public float drag;
    public LayerMask collisionMask;

    public GameObject simSphere;
    public LineRenderer trajectLine;
    public Vector3 trajectoryEndPoint;
    public int trajResolution = 12;
    public float iterationCount = 100;
    public bool calculatingTrajectory = false;
    public float trajectoryClearTimer;

    // Start is called before the first frame update
    void Start()
    {
        calculatingTrajectory = false;
    }

    /// <summary>
    /// Scales gravity up as upward speed drops: with gravity 10 and multiplier 2, rising at 4 gives
    /// 1/(4+1)=0.2 and 10+10*0.2*2=14, while at zero or falling it gives 30. Drag is taken off x
    /// against the direction of travel.
    /// </summary>
    void CalculateJump()
    {
        float gravity;
        int directionSwitch = 1;
        float yCapper = 0f;

        if (moveDirection.y > 0)
        {
            yCapper = moveDirection.y;
        }

        if (moveDirection.x < 0)
        {
            directionSwitch = -1;
        }

        float apexModifier = 1 / (yCapper + 1);
        gravity = this.gravity + this.gravity * apexModifier * gravityMultiplier;
        moveDirection += ((new Vector3(drag * directionSwitch, gravity, 0)) * Time.deltaTime) * -1;
    }

    public Vector3 GetVelocity()
    {
        return velocity;
    }

    /// <summary>
    /// Adds to the motion and sets spin from the force: its y becomes spin about z and its x spin
    /// about x.
    /// </summary>
    public void AddForce(Vector3 force)
    {
        moveDirection += force;
        rotateDirection.z = force.y;
        rotateDirection.x = force.x;
    }

    /// <summary>
    /// Replaces the motion outright and zeroes the measured velocity until the next SetVelocity.
    /// </summary>
    public void SetForce(Vector3 force)
    {
        moveDirection = force;
        velocity = Vector3.zero;
    }

    /// <summary>
    /// Moves each spin component toward zero at 3 units per second and snaps it to zero within one
    /// step: at 0.02 seconds a frame the step is 0.06, so -1 becomes -0.94 and 0.05 becomes 0.
    /// </summary>
    private void UpdateRotation()
    {
        int rotationSpeed = 3;
        float x = rotateDirection.x;
        float y = rotateDirection.y;
        float z = rotateDirection.z;

        float rotationSpeedCalculated = rotationSpeed * Time.deltaTime;

        if (Mathf.Abs(x) - rotationSpeedCalculated < 0)
        {
            x = 0;
        }
        else if (x > 0)
        {
            x -= rotationSpeedCalculated;
        }
        else
        {
            x += rotationSpeedCalculated;
        }

        if (Mathf.Abs(y) - rotationSpeedCalculated < 0)
        {
            y = 0;
        }
        else if (y > 0)
        {
            y -= rotationSpeedCalculated;
        }
        else
        {
            y += rotationSpeedCalculated;
        }

        if (Mathf.Abs(z) - rotationSpeedCalculated < 0)
        {
            z = 0;
        }
        else if (z > 0)
        {
            z -= rotationSpeedCalculated;
        }
        else
        {
            z += rotationSpeedCalculated;
        }

        rotateDirection.x = x;
        rotateDirection.y = y;
        rotateDirection.z = z;
    }

    /// <summary>
    /// lastPosition is stored before Move so SetVelocity can measure this frame's displacement, and
    /// gravity is applied before Move so the step uses this frame's speed.
    /// </summary>
    void Update()
    {
        lastPosition = transform.position;
        velocity = GetVelocity();

        if (gravityEnabled)
        {
            CalculateJump();
        }

        // With no trajectory being calculated, the end point follows the object and the line is
        // trimmed as the object passes its points.
        if (!calculatingTrajectory)
        {
            trajectoryEndPoint = transform.position;

            if (trajectLine.positionCount != 0)
            {
                DeconstructTrajectoryLine();
            }
        }

        Move();

        SetVelocity();

        UpdateRotation();
        // Spin is scaled by 50 into degrees per second for Rotate.
        transform.Rotate(rotateDirection * Time.deltaTime * 50);
    }

    /// <summary>
    /// Casts three downward rays, from half a unit below the center and 0.3 to either side, each as
    /// long as this frame's fall, or 0.5 when moving up. A side ray is tried only when the ray
    /// before it hit nothing, and only a collider tagged Platform counts as ground.
    /// </summary>
    void GroundCheck()
    {
        RaycastHit hit;
        float moveCalc = (moveDirection.y * Time.deltaTime);
        Vector3 rayOrigin = transform.position + (Vector3.down * 0.5f);
        Vector3 rayOriginVect = new Vector3(0.3f, 0, 0);

        //for testing
        Debug.DrawLine(rayOrigin, rayOrigin + Vector3.down * moveCalc);
        Debug.DrawLine(rayOrigin + rayOriginVect, rayOrigin + rayOriginVect + Vector3.down * moveCalc);
        Debug.DrawLine(rayOrigin - rayOriginVect, rayOrigin - rayOriginVect + Vector3.down * moveCalc);

        bool hitGround = false;

        if (moveCalc > 0)
        {
            moveCalc = 0.5f;
        }
        else
        {
            moveCalc = Mathf.Abs(moveCalc);
        }

        if (Physics.Raycast(rayOrigin, Vector3.down, out hit, moveCalc))
        {
            if (hit.collider.tag == "Platform")
            {
                hitGround = true;
            }
        }
        else if (Physics.Raycast(rayOrigin + rayOriginVect, Vector3.down, out hit, moveCalc))
        {
            if (hit.collider.tag == "Platform")
            {
                hitGround = true;
            }
        }
        else if (Physics.Raycast(rayOrigin - rayOriginVect, Vector3.down, out hit, moveCalc))
        {
            if (hit.collider.tag == "Platform")
            {
                hitGround = true;
            }
        }

        GetComponent<Player>().HitGround(hitGround, hit);
    }

    public void Freeze()
    {
        velocity = Vector3.zero;
        moveDirection = Vector3.zero;
        rotateDirection = Vector3.zero;
    }

    //this funciton costs the most of anything in the whole project, but it's necessary to stay cost conscience.
    //Since there shouldn't ever be that many players in this game, the cost is worth it to know if the player hit ground or not.
    public void Move()
    {
        Vector3 moveVect = moveDirection * Time.deltaTime;

        Vector3 pos = transform.position;

        float distAway = transform.localScale.y / 2;

        RaycastHit hit;
        // The sphere's radius is half the object's height, and it sweeps this frame's step plus
        // 0.005, so contacts just ahead are caught.
        if (Physics.SphereCast(pos, distAway, moveVect.normalized, out hit, moveVect.magnitude + 0.005f, collisionMask))
        {
            float angle = Vector3.Dot(Vector3.up, hit.normal);
            Vector3 hitDirection = hit.point - transform.position;

            // Puts the center back along the line from the hit point at 1.005 radii, leaving a
            // small gap so the next sweep does not start inside the collider.
            transform.position = hit.point + (-hitDirection.normalized * distAway * 1.005f);

            // The bounce keeps the reflected direction with a speed of 0.3 times the old speed
            // plus 1, so a speed of 20 leaves at 7.
            moveDirection = Vector3.Reflect(moveDirection.normalized, hit.normal) * (moveDirection.magnitude * 0.3f + 1);

            // Contact is first reported as not ground, then as ground when the surface is close to
            // level.
            GetComponent<Player>().HitGround(false, hit);

            Debug.DrawLine(pos, pos - hitDirection, Color.red);
            Debug.DrawLine(pos, hit.point, Color.blue);

            // A dot of 0.92 with up means the surface is tilted by no more than about 23 degrees.
            if (angle >= 0.92f)
            {
                if (!GetComponent<Player>().isDragging)
                {
                    HideTrajLine();
                }

                GetComponent<Player>().HitGround(true, hit);
            }
        }
        else
        {
            GetComponent<Player>().HitGround(false, hit);
        }

        // The step is applied after any bounce, so it uses the reflected motion.
        transform.position += moveDirection * Time.deltaTime;
    }

    void SetVelocity()
    {
        // Guards the division when time is paused and deltaTime is zero.
        if (Time.deltaTime > 0)
        {
            velocity = (transform.position - lastPosition) / Time.deltaTime;
        }
        else
        {
            velocity = Vector3.zero;
        }
    }

    /// <summary>
    /// One step of the rule in CalculateJump with a fixed time step of 0.01 instead of deltaTime,
    /// so the prediction does not depend on frame rate.
    /// </summary>
    public Vector3 CreateTrajectory(Vector3 currentMoveDirection)
    {
        Vector3 resultVector = currentMoveDirection;

        float gravity;
        int directionSwitch = 1;
        float yCapper = 0f;

        if (resultVector.y > 0)
        {
            yCapper = resultVector.y;
        }

        if (resultVector.x < 0)
        {
            directionSwitch = -1;
        }

        float apexModifier = 1 / (yCapper + 1);
        gravity = this.gravity + this.gravity * apexModifier * gravityMultiplier;
        resultVector -= ((new Vector3(drag * directionSwitch, gravity, 0))) / 100;

        return resultVector;
    }

    /// <summary>
    /// Runs 15 steps per unit of launch speed, at most 110, and keeps half as many line points,
    /// rounded up: a speed of 4 gives 60 steps and 30 points. z is zeroed so the path stays in the
    /// plane of play.
    /// </summary>
    public void SimulateJump(Vector3 initalDirection)
    {
        Vector3 newDir = initalDirection;
        newDir.z = 0;

        Vector3 currentPoint = transform.position;

        iterationCount = newDir.magnitude * 15;

        if (iterationCount > 110)
        {
            iterationCount = 110;
        }

        trajResolution = Mathf.CeilToInt(iterationCount * 0.5f);
        trajectLine.positionCount = trajResolution;
        Vector3[] positions = new Vector3[trajectLine.positionCount];

        float poleSpacingMultipler = (iterationCount / trajResolution);

        if (poleSpacingMultipler == 0)
            poleSpacingMultipler = 1;

        int currentAddIndex = 0;

        float stepsSinceLastPoint = 0;

        for (int i = 1; i <= iterationCount; i++)
        {
            newDir = CreateTrajectory(newDir);

            // trajectoryEndPoint ends as the point reached just before 40 percent of the steps.
            if (i < (iterationCount * 0.4f))
            {
                trajectoryEndPoint = currentPoint;
            }

            // For these counts Ceil(pole spacing / iterationCount) is 1 (2 / 60 rounds up to 1),
            // so after the first step a point is stored at every step until trajResolution points
            // are filled.
            if (stepsSinceLastPoint == Mathf.Ceil(poleSpacingMultipler / iterationCount))
            {
                if (currentAddIndex < trajResolution)
                {
                    positions[currentAddIndex] = currentPoint;
                    currentAddIndex++;
                    stepsSinceLastPoint = 0;
                }
            }

            // Advances by the direction times the same 0.01 step.
            currentPoint += (newDir) / 100;
            stepsSinceLastPoint++;
        }

        trajectLine.SetPositions(positions);
    }

    public void HideTrajLine()
    {
        trajectLine.positionCount = 0;
    }

    public void ShowTrajLine()
    {
    }

    /// <summary>
    /// Drops the first line point while it lies within 0.6 of the object, rebuilding the array
    /// after each removal. When no points remain, the line is hidden and distance is set to -1 to
    /// end the loop. A first point exactly on the object stops the trimming.
    /// </summary>
    public void DeconstructTrajectoryLine()
    {
        float distance = (trajectLine.GetPosition(0) - transform.position).magnitude;

        while (distance < 0.6f && distance > 0)
        {
            Vector3[] positions = new Vector3[trajectLine.positionCount];
            trajectLine.GetPositions(positions);
            List<Vector3> posList = new List<Vector3>();

            foreach (var pos in positions)
            {
                posList.Add(pos);
            }

            posList.RemoveAt(0);

            trajectLine.positionCount = posList.Count;
            positions = new Vector3[posList.Count];

            for (int i = 0; i < posList.Count; i++)
            {
                positions[i] = posList[i];
            }

            trajectLine.SetPositions(positions);

            if (trajectLine.positionCount == 0)
            {
                HideTrajLine();
                distance = -1;
            }
            else
            {
                distance = (trajectLine.GetPosition(0) - transform.position).magnitude;
            }
        }
    }
}
