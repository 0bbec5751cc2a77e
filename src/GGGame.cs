/*
 * Runs one level's screen. It opens the level object chosen by index, switches that level's laser
 * on and off with a power button, swaps the laser's color sprite, and shows a random distance
 * reading each time the laser turns on. Open must come before Shoot, SwitchColors or Close,
 * because they use activeGunScript, which Open reads from the level. Each activation converts the
 * reading into currency and keeps it as currentScore for SaveRecords. Close resets the laser,
 * stops the unnamed loop sound and hides the level.
 */
using UnityEngine;

public class GGGame : MonoBehaviour {
    public static GGGame Instance;
    public GameObject[] levels;
    public GameObject activeLevel;
    public int levelIndex;
    public Laser activeGunScript;

    public UILabel valueLabel;
    float value;

    public AudioClip[] levelSound;
    public UI2DSprite[] colorButtons;
    public UI2DSprite powerButtonSprite;
    public Sprite onSprite;
    public Sprite offSprite;
    public LaserColors defaultColor;
    public bool useDefaultColor = true;
    public WebCamHandler webCam;
    public Sprite[] raySprites;
    public int[] price;
    int currentScore;
    bool isCheck;
    public bool laserActive;

    void Awake()
    {
        Instance = this;
        // Keeps the device screen from dimming while the app runs.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
    public void Shoot()
    {
        // The same call toggles the laser: off turns it on with a new reading, and on turns it off
        // and hides the reading.
        if(!laserActive)
        {
            SetRandomValue();
            // The integer overload of Random.Range excludes the maximum, so the index runs from 0
            // to levelSound.Length - 1.
            GGAudioPlayer.Instance.PlaySound(levelSound[Random.Range(0, levelSound.Length)]);
            activeGunScript.LaserActive(true);
            laserActive = true;
            powerButtonSprite.sprite2D = onSprite;
            isCheck = true;
        }
        else if( laserActive )
        {
            valueLabel.gameObject.SetActive(false);
            activeGunScript.LaserActive(false);
            laserActive = false;
            powerButtonSprite.sprite2D = offSprite;
            isCheck = false;
        }
    }
    /// <summary>
    /// Each wrapper fixes one index into both raySprites and colorButtons.
    /// </summary>
    public void SwitchColor1()
    {
        SwitchColors(0);
    }
    public void SwitchColor2()
    {
        SwitchColors(1);
    }
    public void SwitchColor3()
    {
        SwitchColors(2);
    }
    public void SwitchColor4()
    {
        SwitchColors(3);
    }
    public void SwitchColor5()
    {
        SwitchColors(4);
    }
    /// <summary>
    /// A sound plays only if the laser is on, but the sprite and the button highlight change either
    /// way.
    /// </summary>
    void SwitchColors(int index)
    {
        activeGunScript.SetLaserSprite(raySprites[index]);
        if(laserActive)
        {
            GGAudioPlayer.Instance.PlaySound(levelSound[Random.Range(0, levelSound.Length)]);
        }
        ResetColorButtons(index);
    }
    public void SetRandomValue()
    {
        // If levelIndex is outside 0 to 6, value keeps the reading from the previous activation.
        if( levelIndex == 0 )
        {
            value = Random.Range(100f, 200f);
        }
        else if( levelIndex == 1 || levelIndex == 2 )
        {
            value = Random.Range(200f, 400f);
        }
        else if( levelIndex == 3 )
        {
            value = Random.Range(200f, 700f);
        }
        else if( levelIndex == 4 )
        {
            value = Random.Range(300f, 800f);
        }
        else if( levelIndex == 5 )
        {
            value = Random.Range(400f, 900f);
        }
        else if( levelIndex == 6 )
        {
            value = Random.Range(500f, 1000f);
        }
        valueLabel.gameObject.SetActive(true);
        // F1 rounds to one decimal, so 345.67 is shown as "345.7m".
        valueLabel.text = string.Format("{0,0:F1}", value) + "m";
        // The cast applies before the division, so 345.67 becomes 345 and then 3 under integer
        // division; 199.9 gives 1.
        currentScore = (int)value / 100;
        RewardedVideoController.Instance.AddCurrency(currentScore);
    }
    private void ResetColorButtons(int index)
    { 
        // Every button is grayed, then only the selected index is shown in white.
        foreach (UI2DSprite s in colorButtons)
        {
            s.color = Color.gray;
        }
        colorButtons[index].color = Color.white;
    }
    private void SetDefaultColor()
    {
        // The enum value of defaultColor is used as an index into raySprites and colorButtons, so
        // it must stay within both arrays.
        activeGunScript.SetLaserSprite(raySprites[(int)defaultColor]);
        ResetColorButtons((int)defaultColor);
    }
    public void SaveRecords()
    {
        // Saves the score from the latest activation, which is 0 before the first one.
        BestScore.Instance.SaveRecords(currentScore);
    }
    public void Open(int levelIndex)
    {
        this.levelIndex = levelIndex;
        // Time.timeScale is global, so opening a level resumes all time-scaled updates.
        Time.timeScale = 1;
        if( levelIndex == 2 )
        {
            // Only level 2 resets the label to no rotation; the other levels leave it unchanged.
            valueLabel.gameObject.transform.rotation = Quaternion.Euler(0, 0, 0);
        }
        activeLevel = levels[levelIndex];
        activeLevel.SetActive(true);
        activeGunScript = activeLevel.GetComponent<Laser>();
    }
    public void Close()
    {
        // activeLevel and activeGunScript are not cleared here and keep pointing at this level
        // until the next Open.
        activeGunScript.Reset();
        GGAudioPlayer.Instance.StopLoopSound();
        if(useDefaultColor)
        {
            SetDefaultColor();
        }
        valueLabel.gameObject.SetActive(false);
        activeGunScript.LaserActive(false);
        laserActive = false;
        powerButtonSprite.sprite2D = offSprite;
        activeLevel.SetActive(false);
    }
}
