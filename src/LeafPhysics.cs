/*
 * Simulates a falling leaf on a Rigidbody. While it moves, lift opposing its vertical speed is
 * applied at four points around it, with slowly wandering random multipliers so the lift is uneven
 * and the leaf wobbles. Tilt adds a sideways glide and a righting torque, and horizontal speed is
 * damped.
 */
using UnityEngine;

[SelectionBase]
public class LeafPhysics : MonoBehaviour
{
   Rigidbody body;

    public bool Debug;
    TweeningForce PlusX;
    TweeningForce MinusX;
    TweeningForce PlusZ;
    TweeningForce MinusZ;

    TweeningForce TorqueX;
    TweeningForce TorqueZ;

    public float TorqueScale = 1f;
    public float TorqueBounds = 5f;
    public float TorqueSideScale = 1;
    public float SideRestitution = 0.5f;
    public float BaseWindForce = 10;
    public float AnglePow = 2;

    /// <summary>
    /// A value that drifts toward a random target in [min, max] at a random speed in [minMoveSpeed,
    /// maxMoveSpeed], then picks a new target and speed on arrival.
    /// </summary>
    private class TweeningForce
    {
        float min;
        float max;

        float minMoveSpeed;
        float maxMoveSpeed;
        
        float current;
        float target;
        float speed;

        public float Current { get { return current; } }

        public TweeningForce(float min, float max, float minMoveSpeed, float maxMoveSpeed)
        {
            this.min = min;
            this.max = max;

            this.minMoveSpeed = minMoveSpeed;
            this.maxMoveSpeed = maxMoveSpeed;

            current = UnityEngine.Random.Range(min, max);
            UpdateTarget();
        }

        void UpdateTarget()
        {
            target = UnityEngine.Random.Range(min, max);
            speed = UnityEngine.Random.Range(minMoveSpeed, maxMoveSpeed);
        }

        public void Update(float timeElapsed)
        {
            float dMax = speed * timeElapsed;

            // If this step can reach the target it snaps there and retargets; otherwise it moves
            // by at most dMax, so current 0.2, target 0.8, speed 1 and elapsed 0.02 reach only
            // 0.22.
            if(dMax >= System.Math.Abs(current - target))
            {
                current = target;
                UpdateTarget();
            }
            else
            {
                float diff = System.Math.Max(-dMax, System.Math.Min(dMax, target - current));
                current += diff;
            }
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        body = GetComponentInChildren<Rigidbody>();

        PlusX = new TweeningForce(0, 1, 0.5f, 2);
        MinusX = new TweeningForce(0, 1, 0.5f, 2);
        PlusZ = new TweeningForce(0, 1, 0.5f, 2);
        MinusZ = new TweeningForce(0, 1, 0.5f, 2);

        TorqueX = new TweeningForce(-1, 1, 0.5f, 2);
        TorqueZ = new TweeningForce(-1, 1, 0.5f, 2);
    }

    // FixedUpdate is called once per physics step, so the forces do not depend on the frame rate
    void FixedUpdate()
    {
        // The multipliers drift toward their targets as time passes; here Time.deltaTime is the step.
        foreach (TweeningForce force in new[] { PlusX, MinusX, PlusZ, MinusZ, TorqueX, TorqueZ })
            force.Update(Time.deltaTime);

        Vector3 velocity = body.velocity;
        // Forces apply only above a speed of 0.1, as 0.01 is the squared threshold. Lift is
        // BaseWindForce times |up.y| to the power AnglePow times the downward speed: falling at 2
        // with the leaf flat and BaseWindForce 10 gives 20, and tilting to up.y 0.5 with AnglePow
        // 2 cuts it to 5.
        if (velocity.sqrMagnitude > 0.01f)
        {
            // Direction that we are facing in Y (1 is straight up)
            float mForce = BaseWindForce * Mathf.Pow(Mathf.Abs(transform.up.y), AnglePow) * -(body.velocity.y);

            // Forces
            body.AddForceAtPosition(Vector3.up * mForce * (1 + PlusX.Current), transform.position + Vector3.right * 0.4f);
            // Each of the four lifts scales mForce by 1 plus a multiplier in [0, 1], so they
            // differ and push the leaf unevenly about its centre.
            body.AddForceAtPosition(Vector3.up * mForce * (1 + MinusX.Current), transform.position - Vector3.right * 0.4f);
            body.AddForceAtPosition(Vector3.up * mForce * (1 + PlusZ.Current), transform.position + Vector3.forward * 0.4f);
            body.AddForceAtPosition(Vector3.up * mForce * (1 + MinusZ.Current), transform.position - Vector3.forward * 0.4f);

            // Torc
            float tTorqueX = -transform.up.x;
            // The negated horizontal parts of the up vector point away from the leaf's tilt.
            float tTorqueZ = -transform.up.z;

            // Glide force and torque grow with downward speed only and vanish while the leaf
            // rises.
            float scale = System.Math.Max(0, -body.velocity.y);
            
            body.AddRelativeForce(new Vector3(tTorqueX * TorqueSideScale, 0, tTorqueZ * TorqueSideScale) * scale);

            // The tilt part of each torque axis is clamped to plus or minus TorqueBounds before a
            // random wobble of up to 0.5 is added.
            body.AddRelativeTorque(new Vector3(
                Mathf.Max(-TorqueBounds, Mathf.Min(TorqueBounds, tTorqueX * TorqueScale * 1.2f)) + TorqueX.Current * 0.5f,
                0,
                Mathf.Max(-TorqueBounds, Mathf.Min(TorqueBounds, tTorqueZ * TorqueScale)) + TorqueZ.Current * 0.5f) * scale);

            // Horizontal velocity is opposed in proportion to SideRestitution, limiting sideways
            // drift.
            body.AddForce(new Vector3(-body.velocity.x, 0, -body.velocity.z) * SideRestitution);
        }
    }
}
