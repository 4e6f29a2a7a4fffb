/*
 * Makes a hazard hover without gravity for two seconds while a blinking warning marker sits on the
 * UI canvas above it. Gravity then turns on and the hazard falls. The marker blinks from 0.5
 * seconds, is removed after 2.4 seconds, and the hazard destroys itself below y -10.
 */
using UnityEngine;
using UnityEngine.UI;

public class HazardScript : MonoBehaviour
{
    Rigidbody rb;
    public GameObject warning;
    private float startTime;
    GameObject thisWarn;
    Image warnImage;
    float period = 0.5f;
    float nextTime;
    private Canvas can;

    void Start()
    {
        can = GameObject.Find("Canvas").GetComponent<Canvas>();
        rb = gameObject.GetComponent<Rigidbody>();
        rb.useGravity = false;
        startTime = Time.time;
        thisWarn = Instantiate(warning, can.transform);
        warnImage = thisWarn.GetComponent<Image>();

        // The marker takes the hazard's x but a fixed world height of 4. That point is converted
        // to screen pixels and then to canvas-local coordinates; the null camera suits a
        // screen-space overlay canvas.
        Vector3 warningWorldPos = new Vector3(transform.position.x, 4f, 0);
        Vector2 warningScreenPos = Camera.main.WorldToScreenPoint(warningWorldPos);

        Vector2 localPos;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(can.GetComponent<RectTransform>(), warningScreenPos, null, out localPos);
        thisWarn.GetComponent<RectTransform>().localPosition = localPos;

    }

    void Update()
    {
        if (thisWarn != null)
        {
            if (Time.time - startTime > 2.4)
            {
                Destroy(thisWarn);
            }
            AlterWarning();
        }

        if (transform.position.y < -10)
        {
            Destroy(gameObject);
        }

        if (Time.time - startTime > 2f)
        {
            rb.useGravity = true;
        }



    }

    void AlterWarning()
    {
        // Blinking starts after half a second. nextTime starts at 0, so the first frame past 0.5
        // seconds toggles the image, and each later toggle waits one period.
        if (Time.time > nextTime && Time.time - startTime > 0.5)
        {
            warnImage.enabled = !warnImage.enabled;
            nextTime = Time.time + period;
        }


    }

}
