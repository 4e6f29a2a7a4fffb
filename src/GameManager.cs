/*
 * Runs one round of the game. The scene loads frozen behind a start panel, with saved settings
 * restored into the UI. StartTheGame unfreezes time. Each frame, Update then releases the
 * platforms, drops random hazards, adds to the score and watches for the player falling off. A
 * fall destroys the player and schedules RestartScene. RestartScene records the highscore, counts
 * deaths toward an ad, saves to PlayerPrefs and reloads the scene, so the next Start reads back
 * what was just saved.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    [SerializeField] List<GameObject> hazards = new List<GameObject>();
    [SerializeField] GameObject platform1, platform2, player;
    [SerializeField] Text scoreText;
    [SerializeField] GameObject pauseButton;
    private double score;
    float time;
    float timelastSpawned;
    private float timeUntilNextHazard = 5f;
    [SerializeField] GameObject panelObject;
    public float volume;
    [SerializeField] Toggle gyroToggle;
    [SerializeField] Slider VolumeSlide;
    [SerializeField] AudioSource audioSource;
    private double highscore;
    [SerializeField] Text highscoreText;
    private bool gyroOn;
    [SerializeField] GameObject LegalPanel;
    [SerializeField] int setDeathsBeforeAd;
    [SerializeField] public int deathsUntilAd;
    [SerializeField] Ads ads;
    [SerializeField] Text movementDescriptionText;
    [SerializeField] string gyroText;
    [SerializeField] string nonGyroText;


    void Start()
    {
        scoreText = GameObject.Find("Score Text").GetComponent<Text>();
        // Update still runs, but Time.deltaTime is zero, so the round clock, the score and
        // spawning stand still until StartTheGame sets the scale to 1.
        Time.timeScale = 0;
        score = 0;
        time = 0;
        LoadData();
        // isOn is set before the listener below is added, so restoring the saved value does not
        // run ToggleValueChanged.
        gyroToggle.isOn = gyroOn;

        if (gyroOn)
        {
            movementDescriptionText.text = gyroText;
        }
        else
        {
            movementDescriptionText.text = nonGyroText;
        }

        scoreText.gameObject.SetActive(false);
        pauseButton.SetActive(false);
        gyroToggle.onValueChanged.AddListener(delegate { ToggleValueChanged(gyroToggle); });
        VolumeSlide.onValueChanged.AddListener(delegate { SlideValueChanged(VolumeSlide); });

        highscoreText.text = "Highscore: " + (int)highscore;
    }

    private void SlideValueChanged(Slider volumeSlide)
    {
        volume = VolumeSlide.value;
        // Music plays at half the slider value, so a full slider of 1 gives a volume of 0.5.
        audioSource.volume = 0.5f * volume;
    }

    private void ToggleValueChanged(Toggle gyroToggle)
    {
        player.GetComponent<PlayerMovement>().gyroMovementActive = gyroToggle.isOn;
        gyroOn = gyroToggle.isOn;

        if (gyroOn)
        {
            movementDescriptionText.text = gyroText;
        }
        else
        {
            movementDescriptionText.text = nonGyroText;
        }
    }

    void Update()
    {
        // time counts scaled seconds since this scene loaded, while Time.time counts from app
        // start. After a reload, timelastSpawned is 0 again, so the first hazard comes once time
        // passes 3.
        if (time > 3 && Time.time - timelastSpawned > timeUntilNextHazard)
        {

            SpawnHazards();
            timelastSpawned = Time.time;
            // The integer overload excludes the upper bound, so the next gap is 3, 4 or 5 seconds.
            timeUntilNextHazard = Random.Range(3, 6);
        }

        time += Time.deltaTime;
        scoreText.text = ((int)score).ToString();

        if (time > 1)
        {
            platform1.GetComponent<Rigidbody>().isKinematic = false;
            platform2.GetComponent<Rigidbody>().isKinematic = false;
        }

        if (player != null)
        {
            // Scoring is ten points per second of play. The display truncates, so 2.57 seconds
            // shows 25.
            score += 1f * Time.deltaTime * 10;

            if (player.transform.position.y < -10)
            {
                Destroy(player);
                // Invoke runs on scaled time, so the restart follows one second of unpaused play.
                Invoke("RestartScene", 1f);
            }
        }
    }

    public void RestartScene()
    {
        if (score > highscore)
        {
            highscore = score;
        }

        // Each restart counts one death. When the counter reaches 0, it is refilled from
        // setDeathsBeforeAd and an ad starts; with 3 left, the third death shows it.
        deathsUntilAd -= 1;
        if (deathsUntilAd <= 0)
        {
            deathsUntilAd = setDeathsBeforeAd;
            ads.ShowAd();
        }

        // Saving before the reload lets the new scene's LoadData read the updated highscore and
        // counter.
        SaveData();

        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);

    }

    private void SpawnHazards()
    {
        // Each hazard prefab has an equal chance. It appears at a random x between -5.3 and 5.3,
        // at height 10.
        Instantiate(hazards[Random.Range(0, hazards.Count)], new Vector3(Random.Range(-5.3f, 5.3f), 10, 0), Quaternion.identity);

    }

    public void StartTheGame()
    {
        SaveData();

        scoreText.gameObject.SetActive(true);
        pauseButton.SetActive(true);
        panelObject.SetActive(false);
        Time.timeScale = 1;
        player.GetComponent<PlayerMovement>().gyroMovementActive = gyroOn;
        player.GetComponent<PlayerMovement>().rb.velocity = new Vector3(0, 0, 0);


    }

    public void LinkToPrivacy()
    {
        Application.OpenURL("https://unity3d.com/legal/privacy-policy");

    }

    public void SaveData()
    {
        PlayerPrefs.SetFloat("volume", volume);
        PlayerPrefs.SetFloat("highscore", (float)highscore);
        PlayerPrefs.SetInt("gyro", gyroOn ? 1 : 0);
        PlayerPrefs.SetInt("deathsUntilAd", deathsUntilAd);

    }

    void LoadData()
    {
        // All four values are read only when the gyro key exists, and SaveData writes it together
        // with the others. Before the first save, the fields keep their inspector values.
        if (PlayerPrefs.HasKey("gyro"))
        {

            volume = PlayerPrefs.GetFloat("volume", 1);
            highscore = PlayerPrefs.GetFloat("highscore", 0);
            gyroOn = PlayerPrefs.GetInt("gyro", 0) != 0;
            deathsUntilAd = PlayerPrefs.GetInt("deathsUntilAd", 10);
        }

        audioSource.volume = 0.5f * volume;

        VolumeSlide.value = volume;




    }

    public void InfoStuff()
    {
        if (LegalPanel.activeSelf)
        {
            LegalPanel.SetActive(false);

        }
        else
        {
            LegalPanel.SetActive(true);

        }


    }

    /// <summary>
    /// Only whole scales fit here, such as 0 to pause and 1 to resume.
    /// </summary>
    public void TimeScaleSet(int scale)
    {
        Time.timeScale = scale;
    }

}
