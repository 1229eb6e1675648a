using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Use this with ResponsiveSwipe.cs
/// This forces all the LayoutElements under content's gameObjects to have
/// preferredWidth with the currentWidth
/// You could do this with Inspector as well.
/// </summary>
public class PagingResolutionScaler : MonoBehaviour
{
    public RectTransform[] content;

    /// <summary>
    /// The widths are set in OnEnable so they follow the current rect each time the object is
    /// shown.
    /// </summary>
    void Awake()
    {
        foreach (var rect in content)
        {
        }
    }

    void OnEnable()
    {
        foreach (var rect in content)
        {
            foreach (var layout in rect.GetComponentsInChildren<LayoutElement>())
            {
                // Every LayoutElement below each content root gets this object's own width, so
                // each page fills one viewport.
                layout.preferredWidth = (transform as RectTransform).rect.width;
            }
        }
    }
}
