/// <summary>
/// The two modes a game may run in: Normal and Crazy.
/// </summary>
public enum GameMode
{
    Normal,
    Crazy
}
