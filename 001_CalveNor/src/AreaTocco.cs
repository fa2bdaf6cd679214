/// <summary>
/// A Touchable used as the touch area of a Bottone outside the UI.
/// </summary>
public class AreaTocco : Touchable
{
}
