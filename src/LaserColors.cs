/// <summary>
/// The five beam colours in the colour buttons' order: the value indexes raySprites and colorButtons.
/// </summary>
public enum LaserColors
{
    Red,
    Green,
    Blue,
    Yellow,
    Violet
}
