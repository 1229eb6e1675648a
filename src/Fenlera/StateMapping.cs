namespace Fenlera
{
    /// <summary>
    /// The state an IStateMachine is in; no caller reads into it.
    /// </summary>
    public class StateMapping
    {
    }
}
