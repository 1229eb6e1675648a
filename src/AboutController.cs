/*
 * Provides an about screen. Awake stores this object's RuzzleViewController in a static field, so
 * the static Open can push it onto the navigation stack only after Awake has run. Two button
 * handlers open external web pages.
 */
using Fenlera;
using UnityEngine;

[RequireComponent(typeof(ViewController))]
public class AboutController : MonoBehaviour
{
    private static RuzzleViewController s_viewController = null;

    public static void Open()
    {
        NavigationManager.Instance.Push(s_viewController);
    }

    private void Awake()
    {
        s_viewController = GetComponent<RuzzleViewController>();
    }

    public void OpenHomepage()
    {
        Application.OpenURL("http://www.wordgame.example");
    }

    public void OpenFacebookPage()
    {
        Application.OpenURL("https://www.facebook.com/pages/ExampleStudio/000000000000000");
    }
}
