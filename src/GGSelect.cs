/*
 * Level picker that shows one preview item at a time, cycles through the items with wrap-around,
 * and passes the chosen index to GGGame.Open. It switches between the select and game containers,
 * and Close returns to the picker before closing the game level.
 */
using UnityEngine;

public class GGSelect : MonoBehaviour {
    public static GGSelect Instance;

    public GameObject selectContainer;
    public GameObject gameContainer;
    public GameObject[] items;
    int levelIndex;
    int maxIndex;
    int prevIndex;

    void Awake()
    {
        Instance = this;
        // Read in Awake, so items must already be assigned; an empty array gives -1.
        maxIndex = items.Length - 1;
    }
	// Use this for initialization
	void Start () {
        ShowSelect();
	}

    // Update is called once per frame
    void Update()
    {

    }
    public void SwitchLeft()
    {
        prevIndex = levelIndex;
        // With four items, maxIndex is 3, so moving left from 0 wraps to 3.
        if(levelIndex == 0)
        {
            levelIndex = maxIndex;
        }
        else
        {
            levelIndex--;
        }
        items[prevIndex].SetActive(false);
        items[levelIndex].SetActive(true);
    }
    public void SwitchRight()
    {
        prevIndex = levelIndex;
        items[levelIndex].SetActive(false);
        // Moving right from maxIndex wraps back to 0.
        if(levelIndex == maxIndex)
        {
            levelIndex = 0;
        }
        else
        {
            levelIndex++;
        }
        items[prevIndex].SetActive(false);
        items[levelIndex].SetActive(true);
    }
    public void ShowSelect()
    {
        selectContainer.SetActive(true);
        gameContainer.SetActive(false);
        // levelIndex is kept through Load and Close, so the picker reopens on the last chosen
        // level.
        items[levelIndex].SetActive(true);
    }
    public void CloseSelect()
    {
        selectContainer.SetActive(false);
        gameContainer.SetActive(true);
    }
    public void Load()
    {
        GGGame.Instance.Open(levelIndex);
        CloseSelect();
    }
    public void Close()
    {
        ShowSelect();
        GGGame.Instance.Close();
    }
}
