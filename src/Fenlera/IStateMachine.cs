/*
 * Minimal state-machine contract exposing its host MonoBehaviour, whether a transition is running
 * and the current state mapping. StateTransition chooses what happens when a change arrives
 * mid-transition.
 */
namespace Fenlera
{
    using UnityEngine;

    /// <summary>
    /// Simple interface for a finite state machine.
    /// </summary>
    public interface IStateMachine
    {
        /// <summary>
        /// Gets the Component of the implementing state machine.
        /// </summary>
        MonoBehaviour Component { get; }

        bool IsInTransition { get; }

        StateMapping CurrentStateMap { get; }
    }

    public enum StateTransition {
        Safe,       // Fails silently if already in transition.
        Overwrite   // Overwrites the enter state of the new state.
    }
}
