using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using Spitfire;

/// <summary>
/// The league tab of the team view: the division's name and logo and a row per team of the
/// player's league, first from the cached league, then from the server's answer.
/// </summary>
public class LeagueViewController : MonoBehaviour
{
    [SerializeField]
    private Text m_divisionName;

    [SerializeField]
    private Image m_leagueLogo;

    [SerializeField]
    private GameObject m_cellPrefab;

    [SerializeField]
    private GameObject m_scrollContent;

    public void ShowLeagueView()
    {
        SetLeagueData(TeamplayMethods.teamLeague);
        TeamplayMethods.ReadMyLeague(ReadLeagueDone);
    }

    void ReadLeagueDone(TeamLeague league, DavinciConnector.Error error)
    {
        // A later answer after the tab was left is not shown.
        if (error == null && league != null && gameObject.activeInHierarchy)
        {
            SetLeagueData(league);
        }
    }

    void SetLeagueData(TeamLeague league)
    {
        DestroyCells();
        if (league == null)
        {
            return;
        }
        m_divisionName.text = TeamplayHelper.GetDivisionName(league.division);
        m_leagueLogo.sprite = AvatarFlagResources.Instance.GetLeagueLogo(league.division);
        CreateCells(league.teams);
    }

    void CreateCells(List<Team> teams)
    {
        int position = 1;
        foreach (Team team in teams)
        {
            GameObject cellObject = (GameObject) Instantiate(m_cellPrefab, Vector3.zero, Quaternion.identity);
            cellObject.transform.SetParent(m_scrollContent.transform, false);
            cellObject.GetComponent<TeamLeagueCellController>().SetCellData(position, team);
            position++;
        }
    }

    /// <summary>
    /// Destroy takes effect at the end of the frame, as in the reward popup's lists.
    /// </summary>
    public void DestroyCells()
    {
        foreach (Transform child in m_scrollContent.transform)
        {
            Destroy(child.gameObject);
        }
    }
}
