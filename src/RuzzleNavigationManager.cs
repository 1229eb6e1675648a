/*
 * Extends navigation so that pushing a non-modal RuzzleViewController updates the shared header.
 * The back button goes to an open alert first and otherwise to the top controller, and the stack
 * can be described as a path.
 */
using UnityEngine;
using System.Linq;
using Spitfire;
using Fenlera;

public class RuzzleNavigationManager : NavigationManager {

	[SerializeField]
	private HeaderController m_headerController;

	#region Private methods

    protected override void InvokePushOnViewController(ViewController pushedViewController)
	{
        base.InvokePushOnViewController(pushedViewController);
        var viewController = pushedViewController as RuzzleViewController;
        // Modal controllers leave the header unchanged.
        if (viewController != null && !viewController.isModal)
		{
			m_headerController.SetLocalizedTitle(viewController.HeaderTitle);
			m_headerController.EnableButtons(viewController.HeaderButtons);
		}

	}

	public void OnBackPressed()
	{
        if (AlertViewManagerNew.Instance.IsShowingAlert)
			{
            AlertViewManagerNew.Instance.DismissCurrentAlert();
			}
        else if (viewControllerStack.Count > 0)
			{
                viewControllerStack.Last().OnBackButtonPressed();
			}
	}

    public string GetStackOfViewControllersAsString()
	{
		var stack = string.Empty;
        // Every stacked controller must be a RuzzleViewController, or the cast throws. Controllers
        // named Main and Shop give "/Main/Shop", and an empty stack gives an empty string.
        foreach (RuzzleViewController viewController in viewControllerStack)
		{
			stack += "/" + viewController.gameObject.name;
		}
		return stack;
	}
	#endregion

}
