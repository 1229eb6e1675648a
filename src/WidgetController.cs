/*
 * Forwards ticks and found words to each listed widget whose object is active in the hierarchy;
 * inactive widgets miss those calls.
 */
using UnityEngine;
using UnityEngine.UI;
using Fenlera;
using Spitfire;

public class WidgetController : MonoBehaviour 
{
    [SerializeField]
    private BaseWidgetController[] widgets;

    public void Tick()
    {
        foreach (BaseWidgetController widget in widgets)
        {
            if (widget.gameObject.activeInHierarchy)
            {
                widget.Tick();
            }
        }
    }

    public void WordFound(string word, int wordScore)
    {
        foreach (BaseWidgetController widget in widgets)
        {
            if (widget.gameObject.activeInHierarchy)
            {
                widget.WordFound(word, wordScore);
            }
        }
    }
}
