/// <summary>
/// Holds EventSimpleDelegate, a delegate type taking no arguments and returning nothing.
/// </summary>
public static class ButtonDelegates
{
    public delegate void EventSimpleDelegate();
}
