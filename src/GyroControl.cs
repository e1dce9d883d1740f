/*
 * Moves the object sideways with keys on desktop or with the accelerometer on handheld devices,
 * building speed toward ±speedMax and applying it each frame as a force on the Rigidbody2D or,
 * without one, as a direct translation. Reversing direction, or jumping unless moveWhileJumping is
 * set, drops speed to zero.
 */
using UnityEngine;

public class GyroControl : MonoBehaviour {

    public KeyCode keyLeft = KeyCode.A;
    public KeyCode keyRight = KeyCode.D;

    public bool forceMobileControl = false;
    public bool moveWhileJumping = false;

    public float speedMax = 15;

    public float speedMulti = 1f;
    public float speedStep = 1f;

    internal float speed = 0;
    internal Rigidbody2D rigidBody;
    internal Player player;

    void Start ()
    {
        if (GetComponent<Rigidbody2D>())
        {
            rigidBody = GetComponentInParent<Rigidbody2D>();
        }

        if (GetComponent<Player>())
        {
            player = GetComponentInParent<Player>();
        }

        Input.gyro.enabled = true;
    }

    void Update()
    {

        // Other device types match neither branch and keep the previous speed.
        if (SystemInfo.deviceType == DeviceType.Desktop && !forceMobileControl)
        {
            CalcSpeedDesktop();
        } else if (SystemInfo.deviceType == DeviceType.Handheld || forceMobileControl)
        {
            CalcSpeedMobile();
        }

        if (rigidBody)
        {
            rigidBody.AddForce(new Vector2(speed, 0));
        } else
        {
            transform.Translate(new Vector3(speed, 0, 0));
        }
    }
    
    void CalcSpeedMobile(){

        if (!moveWhileJumping && player && player.isJumping)
        {
            speed = 0;
            return;
        } else if ((speed > 0 && Input.acceleration.x < 0) || (speed < 0 && Input.acceleration.x > 0))
        {
            speed = 0;
            return;
        } 
        if (speed < 0)
        {
            speed = Mathf.Max(speedMax * -1, speed + (Input.acceleration.x * speedMulti));
        }
        else if (speed > 0)
        {
            speed = Mathf.Min(speedMax, speed + (Input.acceleration.x * speedMulti));
        }
        else
        {
            // From rest nothing is clamped; the tilt times speedMulti is added directly.
            speed += (Input.acceleration.x * speedMulti);
        }
    }

    void CalcSpeedDesktop()
    {
        if (!moveWhileJumping && player && player.isJumping)
        {
            speed = 0;
            return;
        } else if (speed > 0 && Input.GetKey(keyLeft))
        {
            speed = 0;
            return;
        } else if (speed < 0 && Input.GetKey(keyRight) && !Input.GetKey(keyLeft))
        {
            speed = 0;
            return;
        } 


        if (Input.GetKey(keyLeft))
        {
            // With speedStep 1 and speedMulti 1, each held frame adds 1 and the 15 cap is reached
            // after 15 frames; releasing both keys stops at once.
            speed = Mathf.Max(speedMax * -1, speed + (speedStep * -1 * speedMulti));

        } else if (Input.GetKey(keyRight))
        {
            speed = Mathf.Min(speedMax, speed + (speedStep * speedMulti));

        } else
        {
            speed = 0;
        }
    }

}
