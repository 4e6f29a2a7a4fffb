using UnityEngine;

/// <summary>
/// Tilt movement component; its per-frame logic is empty, tilt handling runs in PlayerMovement.
/// </summary>
public class GyroMovement : MonoBehaviour
{
    private Rigidbody rb;
    private bool right, left;
    private float movementValue;
    public float jumpForce, jumpInterval, movementForce;
    private float lastJump;

    // Start is called before the first frame update
    void Start()
    {
        rb = gameObject.GetComponent<Rigidbody>();
        // Acceleration is a property returning a copy, so this Set changes nothing.
        Input.acceleration.Set(0, 0, 0);
    }

    // Update is called once per frame
    void Update()
    {

    }
}
