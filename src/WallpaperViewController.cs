/*
 * Stores the attached view controller in a static field during Awake, so the static Open call can
 * push it onto the navigation stack.
 */
using Fenlera;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(ViewController))]
public class WallpaperViewController : MonoBehaviour
{
    static private RuzzleViewController s_viewController = null;

    public static void Open()
    {
        NavigationManager.Instance.Push(s_viewController);
    }

    void Awake()
    {
        s_viewController = GetComponent<RuzzleViewController>();
    }
}
