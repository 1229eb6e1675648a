/*
 * Stores the view controller of the instance that ran Awake most recently, so the static Open can
 * push it without an instance reference. The join button opens the team join view.
 */
using UnityEngine;
using Fenlera;
using Fenlera.UI.Components;

[RequireComponent(typeof(Fenlera.ViewController))]
public class TeamTutorialController : MonoBehaviour {

    private static RuzzleViewController s_viewController;

    /// <summary>
    /// Awake must have run first; until then the pushed controller is null.
    /// </summary>
    public static void Open()
    {
        NavigationManager.Instance.Push(s_viewController);
    }

    public void JoinTeamClicked()
    {
        TeamJoinViewController.Open();
    }

    private void Awake()
    {
        s_viewController = GetComponent<RuzzleViewController>();
    }
}
