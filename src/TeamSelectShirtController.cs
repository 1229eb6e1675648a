using System;
using System.Collections.Generic;

using UnityEngine;

using Fenlera;

/// <summary>
/// Grid of team shirts to pick from; the chosen shirt id goes to the callback given to Open and
/// the popup closes. The grid is built on each showing and destroyed on hide.
/// </summary>
[RequireComponent(typeof(ViewController))]
public class TeamSelectShirtController : MonoBehaviour
{
    [SerializeField]
    private GameObject m_prefab;

    [SerializeField]
    private GameObject m_content;

    private static string s_shirtPrefix = "teamplay_shirt_set_";

    private List<GameObject> m_cells = new List<GameObject>();
    private Action<int> m_onSelected;

    private static RuzzleViewController s_viewController;

    public static void Open(Action<int> onSelected)
    {
        s_viewController.GetComponent<TeamSelectShirtController>().m_onSelected = onSelected;
        NavigationManager.Instance.Push(s_viewController);
    }

    private void Awake()
    {
        s_viewController = GetComponent<RuzzleViewController>();
        s_viewController.OnWillShow += OnWillShow;
        s_viewController.OnHidden += OnHide;
    }

    /// <summary>
    /// One button per team shirt sprite. Its id is the inverse of
    /// AvatarFlagResources.GetTeamAvatarFromId: "teamplay_shirt_set_10_9" is shirt 1010.
    /// </summary>
    private void OnWillShow()
    {
        foreach (Sprite shirt in AvatarFlagResources.Instance.teamAvatars)
        {
            string[] parts = shirt.name.Substring(s_shirtPrefix.Length).Split('_');
            int shirtId = Convert.ToInt32(parts[0]) * 100 + Convert.ToInt32(parts[1]) + 1;

            GameObject cell = (GameObject)Instantiate(m_prefab, Vector3.zero, Quaternion.identity);
            cell.transform.SetParent(m_content.transform, false);
            cell.GetComponent<AvatarButtonController>().SetupButton(shirtId, shirt, ShirtSelected);
            m_cells.Add(cell);
        }
    }

    private void OnHide()
    {
        foreach (GameObject cell in m_cells)
        {
            Destroy(cell);
        }
        m_cells.Clear();
    }

    public void ShirtSelected(int shirtId)
    {
        m_onSelected(shirtId);
        NavigationManager.Instance.Pop();
    }

    public void ClosePopup()
    {
        NavigationManager.Instance.Pop();
    }
}
