/*
 * Provides a static ControllaTweenAttivi method whose body does nothing.
 */
using UnityEngine;

public static class TweenDebugger
{
    public static void ControllaTweenAttivi()
    {
    }
}
