/*
 * Runs a chat screen for a game or a team, with a table view showing the messages. Open(Game) or
 * Open(Team) loads the conversation and its members into the component on the static view
 * controller, then pushes that controller. When the screen shows, OnWillShow builds a flat list of
 * row descriptions, which are day stamps and message bubbles, from chatConversation. It also
 * starts a timed RefreshChat poll. The table view reads rows, heights and cells from this class,
 * and message cells report height changes back into a per-row cache. Sending a message adds it
 * locally at once, and a refresh rebuilds the list only when the server holds more messages.
 */
using System;
using System.Collections.Generic;
using DavinciConnector;
using Fenlera;
using Spitfire;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

[RequireComponent(typeof(ViewController))]
public class ChatController : MonoBehaviour, Tacticsoft.ITableViewDataSource {
    public enum CellKind {
        LeftCell,
        RightCell,
        DayStampCell
    }

    private const string m_reuseIdentifierGameCellLeft = "ChatCellControllerLeft";
    private const string m_reuseIdentifierGameCellRight = "ChatCellControllerRight";
    private const string m_reuseIdentifierGameCellDaystamp = "ChatCellControllerDaystamp";
    /// <summary>
    /// Seconds between RefreshChat calls. OnWillShow overwrites it when
    /// CommonMethods.chatRefreshTime is nonzero, and because the field is static the new value
    /// stays for later openings.
    /// </summary>
    public static float refreshFrequency = 60;

//  To fill in
    public ChatCellController cellPrefabRight;
    public ChatCellController cellPrefabLeft;
    public ChatCellController cellPrefabDayStamp;
    public Tacticsoft.TableView tableView;
    /// <summary>
    /// InvokeRepeating calls a method by this name, so the string must match the RefreshChat
    /// method.
    /// </summary>
    private string m_refreshChat = "RefreshChat";
    private int m_numRows;

    /// <summary>
    /// Describes one table row. A day stamp row uses only timestamp, while a message row leaves
    /// timestamp at 0 and takes its time from message.timeSent. Because this is a struct, changing
    /// a list element means copying it out, editing it and writing it back, as SendChatMessage
    /// does.
    /// </summary>
    private struct ChatCellDescription {
        public bool isDaystamp;
        public string username;
        public long timestamp;
        public GameChatMessage message;
        public CellKind cellKind;
        public bool showAvatar;
        public bool showUsername;

        public ChatCellDescription(long timestamp) {
            isDaystamp = true;
            username = string.Empty;
            this.timestamp = timestamp;
            message = null;
            cellKind = CellKind.DayStampCell;
            showAvatar = false;
            showUsername = false;
        }

        public ChatCellDescription(string username, GameChatMessage message, CellKind cellkind, bool showAvatar, bool showUsername=false) {
            isDaystamp = false;
            timestamp = 0;
            this.username = username;
            this.message = message;
            cellKind = cellkind;
            this.showAvatar = showAvatar;
            this.showUsername = showUsername;
        }
    }

    public GameChatConversation chatConversation;
    public InputField inputField;
    /// <summary>
    /// The index in this list is the table row index.
    /// </summary>
    private List<ChatCellDescription> m_cellsList = new List<ChatCellDescription>();
    /// <summary>
    /// Keyed by row index, so it must be recreated whenever the row list is rebuilt and the indices
    /// shift.
    /// </summary>
    private Dictionary<int, float> m_customRowHeights;
    private int m_numInstancesCreated = 0;
    private string m_chatText = string.Empty;
    public Text buttonText;
    private TouchScreenKeyboard m_keyboard;
    /// <summary>
    /// Starts as true so Update sends nothing until ShowKeyboard arms it.
    /// </summary>
    private bool m_alreadySentMessage = true;

    [SerializeField]
    private GameObject inputfieldEditor;
    [SerializeField]
    private GameObject inputfield;

    private long m_id;
    private bool m_teamChat;
    private Dictionary<long, User> chatMembers = new Dictionary<long, User>();

    /// <summary>
    /// Set by Awake. Open relies on it, so calling Open before any instance has woken dereferences
    /// null.
    /// </summary>
    private static RuzzleViewController s_viewController;

    /// <summary>
    /// The chat is set before the push so the conversation and members are in place when the screen
    /// shows.
    /// </summary>
    public static void Open(Game game) {
        s_viewController.GetComponent<ChatController>().SetGameChat(game);
        s_viewController.HeaderTitle = game.Opponent.username.ToUpper();
        NavigationManager.Instance.Push(s_viewController);
    }

    public static void Open(Team team) {
        s_viewController.GetComponent<ChatController>().SetTeamChat(team);
        s_viewController.HeaderTitle = "OPPONENT_STATS_CHAT_BUTTON";
        NavigationManager.Instance.Push(s_viewController);
    }

    void Awake() {
        s_viewController = GetComponent<RuzzleViewController>();
        s_viewController.OnWillShow += OnWillShow;
        s_viewController.OnWillHide += OnWillHide;
        tableView.dataSource =  this;
    }

    void OnWillShow() {
        buttonText.text = LocalizationManager.Localize("SEND");

        //Create the height cache, all rows start out being the same height as the prefab. 
        //If a cell's height changes, its record in this dictionary must be updated. 
        m_customRowHeights = new Dictionary<int, float>();
        // A value of zero keeps the current refreshFrequency.
        if (CommonMethods.chatRefreshTime != 0) {
            refreshFrequency = (float)CommonMethods.chatRefreshTime;
        }
        m_cellsList.Clear();

        SetupCellList();

        // The first refresh runs after 1 second and then repeats every refreshFrequency seconds
        // until CancelInvoke in OnWillHide.
        InvokeRepeating(m_refreshChat, 1.0f, refreshFrequency);

        SetChatMessageRead();
    }

    void OnWillHide() {
        CancelInvoke();

        SetChatMessageRead();

        // Pairs with the RegisterTeamListener call in SetTeamChat.
        if (m_teamChat) {
            TeamplayMethods.UnregisterTeamListener(TeamUpdated);
        }
    }

    #region TableView handlers

    public int GetNumberOfRowsForTableView(Tacticsoft.TableView tableView) {
        return m_cellsList.Count;
    }

    public float GetHeightForRowInTableView(Tacticsoft.TableView tableView, int row) {
        return GetHeightOfRow(row);
    }

    public Tacticsoft.TableViewCell GetCellForRowInTableView(Tacticsoft.TableView tableView, int row) {
        string identifier = GetReusableCellIdentifier(row);

        // Cells are reused by identifier. A new instance gets a unique name from the counter. Only
        // left and right cells subscribe to height changes, once at creation, so reused cells keep
        // their listener and day stamps stay at the default height.
        Tacticsoft.TableViewCell cell = tableView.GetReusableCell(identifier);
        if (cell == null) {
            if (identifier == m_reuseIdentifierGameCellLeft) {
                cell = Instantiate(cellPrefabLeft);
                cell.name = "Cell_Left_" + (++m_numInstancesCreated).ToString();
                (cell as ChatCellController).onCellHeightChanged.AddListener(OnCellHeightChanged);
            } else if (identifier == m_reuseIdentifierGameCellRight) {
                cell = Instantiate(cellPrefabRight);
                cell.name = "Cell_Right_" + (++m_numInstancesCreated).ToString();
                (cell as ChatCellController).onCellHeightChanged.AddListener(OnCellHeightChanged);
            } else {
                cell = Instantiate(cellPrefabDayStamp);
                cell.name = "DayStamp_" + (++m_numInstancesCreated).ToString();
            }
        }

        var typedCell = cell as ChatCellController;
        if (IsDaystampCell(row)) {
            typedCell.SetDaystampMessage(m_cellsList[row].timestamp);
        } else {
            // Passes a null user when the sender is not in chatMembers.
            typedCell.SetMessage(row, m_cellsList[row].username, m_cellsList[row].message.message, m_cellsList[row].message.timeSent, m_cellsList[row].showAvatar, m_cellsList[row].showUsername, !chatMembers.ContainsKey(m_cellsList[row].message.sender) ? null : chatMembers[m_cellsList[row].message.sender]);
        }

        return cell;
    }

    #endregion

    #region Height caching

    /// <summary>
    /// Without a cached value, day stamps are 50 high and message rows are 76 high.
    /// </summary>
    float GetHeightOfRow(int row) {
        //Use stored value if there is one.
        if (m_customRowHeights.ContainsKey(row)) {
            return m_customRowHeights[row];
        }

        if (IsDaystampCell(row)) {
            return 50;
        } else {
            return 76f;
        }
    }

    /// <summary>
    /// Compares the reported height with the current one, cached or default. For example, a message
    /// row reporting 76 with nothing cached returns early, while one reporting 120 stores 120 and
    /// asks the table to relayout that row.
    /// </summary>
    void OnCellHeightChanged(int row, float newHeight) {
        if (GetHeightOfRow(row) == newHeight) {
            return;
        }
        m_customRowHeights[row] = newHeight;
        tableView.NotifyCellDimensionsChanged(row);
    }

    #endregion

    #region Getters

    /// <summary>
    /// Day stamps are checked first, and any kind that is not LeftCell gets the right identifier.
    /// </summary>
    string GetReusableCellIdentifier(int row) {
        if (IsDaystampCell(row)) {
            return m_reuseIdentifierGameCellDaystamp;
        }
        if (m_cellsList[row].cellKind == CellKind.LeftCell) {
            return m_reuseIdentifierGameCellLeft;
        }
        return m_reuseIdentifierGameCellRight;
    }

    bool IsDaystampCell(int row) {
        return m_cellsList[row].isDaystamp;
    }

    bool IsRightCell(int row) {
        return m_cellsList[row].cellKind == CellKind.RightCell;
    }

    bool IsLeftCell(int row) {
        return m_cellsList[row].cellKind == CellKind.LeftCell;
    }

    #endregion


    #region Button events

    /// <summary>
    /// Arms Update to send the text once the native keyboard closes with done.
    /// </summary>
    public void ShowKeyboard() {
        TouchScreenKeyboard.hideInput = false;
        m_keyboard = TouchScreenKeyboard.Open(string.Empty, TouchScreenKeyboardType.Default, true, true);
        m_alreadySentMessage = false;
    }

    void Update() {
        // The flag is set before sending, so each keyboard session sends at most once.
        if (m_keyboard != null && m_keyboard.done && !m_alreadySentMessage) {
            m_alreadySentMessage = true;
            m_chatText = m_keyboard.text;
            SendChatMessage();
        }
    }

    public void SendChatMessage() {
        // Empty text is ignored. m_chatText is not cleared here.
        if (m_chatText != string.Empty) {
            if (!m_teamChat) {
                GameMethods.SendChatMessage(m_id, m_chatText);
            } else {
                TeamplayMethods.SendTeamChatMessage(m_id, m_chatText);
            }

            m_numRows++;
            // A local copy is added at once so the sender sees the message before the next
            // refresh.
            GameChatMessage newChat = new GameChatMessage();
            newChat.sender = UserMethods.Player.userId;
            newChat.message = m_chatText;
            newChat.timeSent = CommonHelper.GetCurrentUnixTimeInMilliSeconds();
            if (null!=chatConversation) chatConversation.messages.Add(newChat);

            if (m_cellsList.Count > 0) {
                ChatCellDescription prevCell = m_cellsList[m_cellsList.Count - 1];
                // If the last row is the player's own bubble, its avatar is hidden because the new
                // bubble carries on the same run. The struct is removed and re-added to replace it
                // in the list.
                if (prevCell.cellKind == CellKind.RightCell) {
                    prevCell.showAvatar = false;
                    m_cellsList.RemoveAt(m_cellsList.Count - 1);
                    m_cellsList.Add(prevCell);
                } else if (!SentSameDay(prevCell.message.timeSent, newChat.timeSent)) {
                    // Otherwise a day stamp is added before the new bubble only when the day
                    // changes. When the list is empty, no stamp is added.
                    m_numRows++;
                    m_cellsList.Add(new ChatCellDescription(newChat.timeSent));
                }
            }

            m_cellsList.Add(new ChatCellDescription(UserMethods.Player.username, newChat, CellKind.RightCell, true));
            tableView.ReloadData();
            // When all content fits without scrolling, the view scrolls to row 0.
            if (tableView.scrollableHeight <= 0) {
                 tableView.scrollY = tableView.GetScrollYForRow(0, true);
            }
        }
    }

    #endregion
    #region Chat Logic

    /// <summary>
    /// Marks other users' messages read in the local conversation and tells the server. This runs
    /// on both show and hide.
    /// </summary>
    void SetChatMessageRead () {
        if (chatConversation != null) {
            foreach (GameChatMessage m in chatConversation.messages) {
                if (m.sender != UserMethods.Player.userId) {
                    m.read = true;
                }
            }
        }
        if (!m_teamChat) {
            GameMethods.MarkChatRead(m_id);
        } else {
            TeamplayMethods.MarkTeamChatRead(m_id, System.DateTime.Now);
        }
        
    }

    public void RefreshChat() {
        // Game chat fetches the game with GameUpdated as its callback. Team chat passes no
        // callback and relies on the TeamUpdated listener registered in SetTeamChat.
        if (!m_teamChat) {
            GameMethods.GetGame(m_id, GameUpdated);
        } else {
            TeamplayMethods.ReadMyTeam(null);
        }
    }

    void GameUpdated(Game game, Error error) {
        // Rebuilds only when the server has more messages than the local list. Locally sent
        // messages count too: with 4 server messages plus 1 just sent, a server reply holding 5
        // causes no rebuild.
        if (game != null && game.chatConversation != null && (chatConversation == null || game.chatConversation.messages.Count > chatConversation.messages.Count)) {
            ChatRefreshed(game.chatConversation);
        }
    }

    void TeamUpdated(Team team) {
        if (team.chatConversation != null && (chatConversation == null || team.chatConversation.messages.Count > chatConversation.messages.Count)) {
            ChatRefreshed(team.chatConversation);
        }
    }

    void ChatRefreshed(GameChatConversation chatConversation) {
        this.chatConversation = chatConversation;
        // The height cache is reset because rebuilt rows may land on different indices.
        m_customRowHeights = new Dictionary<int, float>();
        m_cellsList.Clear();
        SetupCellList();
        tableView.ReloadData();
        if (tableView.scrollableHeight <= 0) {
             tableView.scrollY = tableView.GetScrollYForRow(0, true);
        }
    }

    /// <summary>
    /// Appends to m_cellsList without clearing, so callers clear it first. For messages A(day 1),
    /// A(day 1), B(day 2), the rows are stamp(day 1), A with no avatar, A with avatar and no name,
    /// stamp(day 2), B with avatar. An avatar appears only on the last bubble of a run from one
    /// sender, and usernames are shown only in team chat.
    /// </summary>
    public void SetupCellList() {
        if (chatConversation!=null && chatConversation.messages.Count > 0) {
            m_cellsList.Add(new ChatCellDescription(chatConversation.messages[0].timeSent));
            for (int mIndex = 0; mIndex < chatConversation.messages.Count; mIndex++) {
                GameChatMessage message = chatConversation.messages[mIndex];
                // hide the username if the prev. message was from the same user
                GameChatMessage prevMessage = mIndex > 0 ? chatConversation.messages[mIndex-1] : null;
                string username = GetUsernameFromSender(message.sender);
                // GetUsernameFromSender returns empty for both the player and unknown senders, so
                // those compare as equal here and stay empty either way.
                if (prevMessage != null && username.Equals(GetUsernameFromSender(prevMessage.sender))) {
                    username = string.Empty;
                }
                // A day stamp is inserted after a message only when the next message falls on a
                // different calendar date.
                if (chatConversation.messages.Count > mIndex + 1) {
                    GameChatMessage nextMessage = chatConversation.messages.Count > mIndex + 1 ? chatConversation.messages[mIndex + 1] : null;        
                    m_cellsList.Add(new ChatCellDescription(username, message, GetCellKind(message.sender), message.sender!=nextMessage.sender, m_teamChat));
                    if (!SentSameDay(message.timeSent, nextMessage.timeSent)) {
                      m_cellsList.Add(new ChatCellDescription(nextMessage.timeSent));
                    }
                } else {
                    m_cellsList.Add(new ChatCellDescription(username, message, GetCellKind(message.sender), true, m_teamChat));
                }
            }

        }
        tableView.ReloadData();
    }

    /// <summary>
    /// Compares only the Date parts of the DateTime values that the helper returns, so time of day
    /// is ignored.
    /// </summary>
    private bool SentSameDay(long timestamp, long nextTimestamp) {
        DateTime dt = CommonHelper.TimestampInMilliSecondsToDateTime(nextTimestamp);
        DateTime dt2 = CommonHelper.TimestampInMilliSecondsToDateTime(timestamp);
        return dt2.Date == dt.Date;
    }

    CellKind GetCellKind(long sender) {
        if (UserMethods.Player.userId == sender) {
            return CellKind.RightCell;
        }
        return CellKind.LeftCell;
    }

    /// <summary>
    /// The player's own messages carry no name, and senders missing from chatMembers also get an
    /// empty string.
    /// </summary>
    string GetUsernameFromSender(long sender) {
        if (sender == UserMethods.Player.userId) {
            return string.Empty;
        }
        if (chatMembers.ContainsKey(sender)) {
            return chatMembers[sender].username;
        } else {
            return string.Empty;
        }
    }

    public void SetTeamChat(Team team) {
        m_id = team.teamId;
        m_teamChat = true;
        chatConversation = team.chatConversation;
        chatMembers.Clear();
        // Dictionary.Add throws if two members share a userId, and SetGameChat does the same when
        // Opponent and Me have the same id.
        foreach (TeamMember tm in team.members) {
            chatMembers.Add(tm.user.userId, tm.user);
        }
        // Registered on every SetTeamChat call and removed in OnWillHide.
        TeamplayMethods.RegisterTeamListener(TeamUpdated);
    }

    public void SetGameChat(Game game) {
        m_id = game.id;
        m_teamChat = false;
        chatConversation = game.chatConversation;
        chatMembers.Clear();
        chatMembers.Add(game.Opponent.userId, game.Opponent);
        chatMembers.Add(game.Me.userId, game.Me);
    }
    #endregion
}
