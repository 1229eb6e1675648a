/*
 * Shows an unread-message badge and opens chat for whichever target was set last, a team or a
 * game. Each setter clears the other target, so OpenChat picks exactly one of them.
 */
using UnityEngine;

using UnityEngine.UI;

using Spitfire;

public class ChatButtonController : MonoBehaviour
{
    [SerializeField] Text m_messageNumber;
    [SerializeField] GameObject m_notificationObject;

    private Team m_team;
    private Game m_game;

    public void SetTeamChatNotification(int messageNumber, Team team)
    {
        m_team = team;
        // Clearing the game makes OpenChat route to this team.
        m_game = null;

        if (messageNumber > 0)
        {
            m_notificationObject.SetActive(true);
            m_messageNumber.text = messageNumber.ToString();
        }
        else
        {
            m_notificationObject.SetActive(false);
        }
    }

    public void SetGameChatNotification(int messageNumber, Game game)
    {
        m_team = null;
        m_game = game;

        if (messageNumber > 0)
        {
            m_notificationObject.SetActive(true);
            m_messageNumber.text = messageNumber.ToString();
        }
        else
        {
            m_notificationObject.SetActive(false);
        }
    }

    public void OpenChat()
    {
        // A null team falls to the game branch, including when neither setter has run, which
        // passes a null game.
        if(m_team != null)
        {
            ChatController.Open(m_team);
        }
        else
        {
            ChatController.Open(m_game);
        }
    }
}
