/*
 * Moves the player's rigidbody from either phone tilt or touch, chosen by gyroMovementActive,
 * which GameManager sets. Each frame, the active input mode sets the left and right flags and may
 * jump. Move then turns those flags into horizontal force, with damping and a speed cap. Jump and
 * landing sounds scale with the GameManager's volume.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]

public class PlayerMovement : MonoBehaviour
{
    public Rigidbody rb;
    private bool right, left;
    public float jumpForce, jumpInterval, movementForce;
    private float lastJump;
    public float doubleTapTime;
    private float timeLastTapped = -10f;
    private Vector2 lastTappedPos;
    public bool gyroMovementActive = false;
    AudioSource audioPlayer;
    public AudioClip jumpSound, landSound;
    public GameManager gameManager;
    private float startTime;

    // Start is called before the first frame update
    void Start()
    {
        audioPlayer = gameObject.GetComponent<AudioSource>();
        rb = gameObject.GetComponent<Rigidbody>();
        Input.acceleration.Set(0, 0, 0);
        left = false;
        right = false;
        startTime = Time.time;
    }

    // Update is called once per frame
    void Update()
    {



        // Forces wait for 0.2 seconds of scaled time after Start, but input is still read every
        // frame.
        if (Time.time - startTime > 0.2)
        {
            Move();
        }

        if (gyroMovementActive)
        {
            GyroscopeMovement();

        }
        else
        {
            NormalMovement();

        }

    }

    void GyroscopeMovement()
    {
        print(Input.acceleration.x);

        // A tilt within ±0.1 on x changes neither flag, so the player keeps pushing in the last
        // tilted direction.
        if (Input.acceleration.x < (0 - .1))
        {
            // Left side toggled.
            left = true;
            right = false;
        }
        else if (Input.acceleration.x > (0 + .1))
        {
            // Right side toggled.
            left = false;
            right = true;
        }



        // In tilt mode, any touch jumps, limited only by jumpInterval.
        if (Input.touchCount > 0 && (Time.time - lastJump > jumpInterval))
        {
            Jump();
        }
        //constantly updates tilt
    }

    void NormalMovement()
    {

        if (Input.touchCount > 0)
        {
            // Screen.width / 2 is integer division, so a width of 1080 gives 540. A touch exactly
            // on that column leaves both flags unchanged.
            if (Input.GetTouch(0).position.x > Screen.width / 2)
            {
                right = true;
                left = false;
            }
            if (Input.GetTouch(0).position.x < Screen.width / 2)
            {
                right = false;
                left = true;
            }
        }
        else
        {
            right = false;
            left = false;
        }

        if (CheckDoubleTap() && Time.time - lastJump > jumpInterval)
        {
            Jump();
        }

    }

    void Move()
    {

        // Pushing against the current motion also cuts the opposing speed by 10% each frame, so 5
        // becomes 4.5, and direction changes happen faster.
        if (left)
        {
            rb.AddForce(Vector3.left * movementForce);

            if (rb.velocity.x > 0)
            {
                rb.velocity = new Vector3(rb.velocity.x * .9f, rb.velocity.y, rb.velocity.z);

            }

        }

        if (right)
        {
            rb.AddForce(Vector3.right * movementForce);

            if (rb.velocity.x < 0)
            {
                rb.velocity = new Vector3(rb.velocity.x * .9f, rb.velocity.y, rb.velocity.z);

            }
        }

        // After the forces are applied, horizontal speed is capped at 15 in either direction.
        if (rb.velocity.x > 15f)
        {
            rb.velocity = new Vector3(15f, rb.velocity.y, rb.velocity.z);


        }
        else if (rb.velocity.x < -15f)
        {
            rb.velocity = new Vector3(-15f, rb.velocity.y, rb.velocity.z);
        }

        //adds horizontal velocity when left or right are pressed
    }

    bool CheckDoubleTap()
    {
        bool doubleTap = false;

        if (Input.touchCount > 0)
        {
            Touch touch = Input.GetTouch(0);

            if (touch.phase == TouchPhase.Began)
            {

                // A new touch counts as a double tap if it begins within doubleTapTime of the last
                // tap and within 100 pixels of it. timeLastTapped starts at -10, so the first
                // touch does not qualify.
                if (Time.time - timeLastTapped < doubleTapTime && Vector2.Distance(touch.rawPosition, lastTappedPos) < 100)
                {
                    doubleTap = true;
                }

                // Every touch that begins, double or not, becomes the reference for the next
                // check.
                timeLastTapped = Time.time;
                lastTappedPos = touch.rawPosition;

            }
        }
        return doubleTap;


    }

    void Jump()
    {
        // Vertical speed is replaced with jumpForce rather than added to, so jump height does not
        // depend on how fast the player is falling.
        rb.velocity = new Vector3(rb.velocity.x, jumpForce, rb.velocity.z);
        lastJump = Time.time;
        audioPlayer.clip = jumpSound;
        audioPlayer.volume = .25f * gameManager.volume;
        audioPlayer.Play();
        //jump
    }

    private void OnCollisionEnter(Collision collision)
    {
        audioPlayer.clip = landSound;
        // Any collision plays the landing sound, at three times the jump sound's share of the game
        // volume.
        audioPlayer.volume = .75f * gameManager.volume;
        audioPlayer.Play();
    }

}
