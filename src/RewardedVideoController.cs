using UnityEngine;

public class RewardedVideoController : MonoBehaviour {
    public static RewardedVideoController Instance;

    void Awake()
    {
        Instance = this;
    }
    /// <summary>
    /// The currency is kept in PlayerPrefs.
    /// </summary>
    public void AddCurrency(int amount)
    {
        PlayerPrefs.SetInt("Currency", PlayerPrefs.GetInt("Currency") + amount);
    }
}
