/*
 * Awake stores this object's view controller in a static field so the static Open can push it onto
 * the navigation stack, so Open relies on Awake having run first.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Fenlera.ViewController))]
public class PlayerStatsController : MonoBehaviour
{

	private static RuzzleViewController s_viewController;
	
	public static void Open()
	{
		Fenlera.Singleton<Fenlera.NavigationManager>.Instance.Push(s_viewController);
	}

	void Awake()
	{
		s_viewController = GetComponent<RuzzleViewController>();
	}
}
