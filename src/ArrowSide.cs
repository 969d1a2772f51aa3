/*
 * The side of its target a tutorial arrow stands on.
 */
public enum ArrowSide
{
    Bot,
    Left,
    LeftBot,
    Right,
    RightBot,
    RightTop,
    Top
}
