/*
 * Table cell for a chat message or a day separator. SetMessage fills the message, time, optional
 * username and avatar, picks the bubble sprite and flags the rect as changed. The bubble's size is
 * known only after UI layout, so Update starts a coroutine that waits a frame and then reports the
 * row and height through onCellHeightChanged, letting the owning table resize that row.
 * reuseIdentifier gives each cell kind its own pool.
 */
using System;
using System.Collections;
using System.Globalization;
using Spitfire;
using Tacticsoft;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ChatCellController : TableViewCell
{
    [Serializable]
    public class CellHeightChangedEvent : UnityEvent<int, float>
    {
    }

    public Text username;
    public Text text;
    public Text time;
    public RectTransform bubbleRect;
    public ToggleUserImage image;
    public Image bubbleImage;
    public Sprite normalBubble;
    public Sprite closingBubble;
    public ChatController.CellKind cellKind;

	/// <summary>
	/// Listeners receive the row index and the new height in pixels.
	/// </summary>
	[HideInInspector] public CellHeightChangedEvent onCellHeightChanged;

	private bool rectChanged = false;
	private int row;

	public void SetMessage(int row, string username, string message, long timestamp, bool showAvatar, bool showUsername, DavinciConnector.User user)
	{
		this.row = row;
				
		EmojiTextExtension.DoEmojiText(text, message);
		this.time.text = GetTimestampString(timestamp);

		// The username shows when asked for and not empty.
		if (showUsername && username != string.Empty)
		{
			this.username.enabled = true;
			EmojiTextExtension.DoEmojiText(this.username, username);
		}
		else
		{
			this.username.enabled = false;
		}

		if (showAvatar)
		{
			image.gameObject.SetActive(true);
			image.SetImage(user, false);
			// Rows showing an avatar use the closing bubble sprite.
			bubbleImage.sprite = closingBubble;
		}
		else
		{
			image.gameObject.SetActive(false);
			bubbleImage.sprite = normalBubble;
		}	
		rectChanged = true;
		Invoke("UpdateRectTransform", 0.1f);
	}
	

	public void SetDaystampMessage(long timestamp)
	{
		text.text = GetDaystampString(timestamp);
	}

	public int height
	{
		get
		{
		    // Rounds the bubble height up and adds 5; e.g. 42.3 becomes 43, then 48.
		    return ((int) Math.Ceiling(bubbleRect.rect.height))+5;
		}

	}

	void Update()
	{
		// Day-stamp cells never report a height change.
		if (cellKind != ChatController.CellKind.DayStampCell && rectChanged)
		{
			rectChanged = false;
			StartCoroutine(UpdateRectTransform());
		}
	}

	IEnumerator UpdateRectTransform()
	{
		// Waiting one frame lets layout update bubbleRect before the height is read.
		yield return 0;
		onCellHeightChanged.Invoke(row, height);
	}


    #region Helpers

     private string GetDaystampString(long timestamp)
    {
	    var time = CommonHelper.TimestampInMilliSecondsToDateTime(timestamp);
		// Dates in the last seven days include the weekday; older ones show day and month, both
		// with fixed US English names.
		if (time.Date >= DateTime.Today.AddDays(-7))
	    {
		    return time.ToString("ddd d MMM", CultureInfo.CreateSpecificCulture("en-US"));
	    }
		return time.ToString("dd MMM", CultureInfo.CreateSpecificCulture("en-US"));	    
    }
	 
	private string GetTimestampString(long timestamp)
	{
		var time = CommonHelper.TimestampInMilliSecondsToDateTime(timestamp);

		// 24-hour hours and minutes, formatted with the current culture.
		return time.ToString("HH:mm");
	}
	#endregion

	#region IPoolable overrides

    public override string reuseIdentifier {
        get
        {
            // The suffix keeps right, left and day-stamp cells in separate pools.
            switch (cellKind)
            {
                case ChatController.CellKind.RightCell:
                    return base.reuseIdentifier + "Right";
                case ChatController.CellKind.LeftCell:
                    return base.reuseIdentifier + "Left";
                default:
                    return base.reuseIdentifier + "Daystamp";
            }
        }
    }

	#endregion
}
