namespace CalveNor.Shared.Behaviors
{
    /// <summary>
    /// Tells a game's management system that the game moved to a new state.
    /// </summary>
    public class StateChangedEvent<T>
    {
        public T NewState;
    }

    public enum MancalaGameState
    {
        Transfering,
        WaitingForPlayer,
    }
}
