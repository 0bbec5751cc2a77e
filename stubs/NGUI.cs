// A plain stand-in for NGUI, which can't be had here: the two widgets that the scripts use,
// keeping what they are given.
using UnityEngine;

public class UILabel : MonoBehaviour
{
    public string text;
}

public class UI2DSprite : MonoBehaviour
{
    public Sprite sprite2D;
    public Color color = Color.white;
}
