/// <summary>
/// Holds the tag string that the collision and hit checks use to recognise players.
/// </summary>
public class Global
{
    public const string PlayerTag = "Player"; 
}
