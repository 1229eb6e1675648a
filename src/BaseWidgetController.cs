/*
 * Abstract base for in-game widgets; each keeps its own tick count, reacts to ticks and found
 * words, and reports its game feature.
 */
using UnityEngine;
using Fenlera;
using Spitfire;

public abstract class BaseWidgetController : MonoBehaviour 
{
    protected int ticksPassed;

    public abstract void Tick();
    public abstract void WordFound(string word, int wordScore);
    public abstract Spitfire.GameFeature GetFeature();
}
