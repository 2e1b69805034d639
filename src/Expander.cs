/*
 * Stand-in for the app's Expander (missing from src): only its SideType (which side a
 * PinController drags) is used.
 */
public class Expander
{
    public enum SideType
    {
        Left
    }
}
