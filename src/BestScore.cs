using UnityEngine;

public class BestScore : MonoBehaviour {
    public static BestScore Instance;

    void Awake()
    {
        Instance = this;
    }
    /// <summary>
    /// Keeps the higher of the stored record and the score in PlayerPrefs.
    /// </summary>
    public void SaveRecords(int score)
    {
        if (score > PlayerPrefs.GetInt("BestScore"))
        {
            PlayerPrefs.SetInt("BestScore", score);
        }
    }
}
