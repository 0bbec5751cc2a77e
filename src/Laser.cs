/*
 * Per-level laser view that GGGame takes from the active level: it shows or hides the laser
 * sprite, swaps its image, and hides the effect object on Reset.
 */
using UnityEngine;

public class Laser : MonoBehaviour {
    public UI2DSprite laserSprite;
    public GameObject effect;
    GGGame gs;

    void Awake()
    {
        gs = GGGame.Instance;
    }
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
    public void Reset()
    {
        effect.SetActive(false);
    }
    public void SetLaserSprite(Sprite newLaserSprite)
    {
        laserSprite.sprite2D = newLaserSprite;
    }

    public void LaserActive(bool flag)
    {
        laserSprite.gameObject.SetActive(flag);
    }
}
