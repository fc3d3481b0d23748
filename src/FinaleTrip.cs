using UnityEngine;

/// <summary>
/// Drives the closing flight: plays the novadrive sound on start, then after five seconds starts
/// the closing message sequence at 149 and the finale music.
/// </summary>
public class FinaleTrip : MonoBehaviour
{
    public GamePlay gamePlayScript;
    public float ship_speed;
    GameObject sky;
    public AudioSource audioSource;
    public AudioClip clipNovadriveOn;
    public AudioClip finaleMusic;

    void Start()
    {
        ship_speed = 0;
        gamePlayScript = FindObjectOfType<GamePlay>();
        sky = GameObject.Find("Sky");
        audioSource = GetComponent<AudioSource>();
        audioSource.PlayOneShot(clipNovadriveOn, 0.5f);
        Invoke("StartBenson", 5.0f);
    }

    void Update()
    {
        // Above y 1000 the ship accelerates downward to 20 units per frame at 60 frames a second;
        // below it the speed decays by 1 per second until the ship stops.
        if (transform.position.y > 1000.0f)
        {
            if (ship_speed < 20.0f)
            {
                ship_speed += 10 * Time.deltaTime;
            }

            // Speed is scaled by deltaTime, so the descent keeps time with the message and music at
            // any frame rate.
            transform.position -= new Vector3(0,ship_speed * 60 * Time.deltaTime, 0);
            // The sky follows one unit below the ship so it stays in view during the descent.
            sky.transform.position = transform.position - new Vector3(0, 1, 0);
            float opacity = 1.0f;
            if (transform.position.y < 95000.0f)
            {
                opacity = 0.0f;
            }
            else if (transform.position.y > 99000.0f)
            {
                opacity = 1.0f;
            }
            else
            {
                // Linear fade between y 99000 and 95000, e.g. y 97000 gives (97000-95000)/4000 =
                // 0.5 opacity.
                opacity = (transform.position.y - 95000.0f)/4000.0f;
            }
            // Color is read, changed and written back because material.color returns a copy.
            Color newColor = sky.GetComponent<Renderer>().material.color;
            newColor.a = opacity;
            sky.GetComponent<Renderer>().material.color = newColor;
        }
        else
        {
            if (ship_speed > 0.0f)
            {
                ship_speed -= 1 * Time.deltaTime;
                // Clamp so the last frame's subtraction cannot push speed negative and move the
                // ship upward.
                if (ship_speed < 0.0f)
                {
                    ship_speed = 0.0f;
                }
                if (ship_speed > 0.0f)
                {
                    transform.position -= new Vector3(0, ship_speed * 60 * Time.deltaTime, 0);
                }
            }


        }
    }

    void StartBenson()
    {
        gamePlayScript.BensonSequence(149);
        audioSource.PlayOneShot(finaleMusic, 0.3f);

    }
}
