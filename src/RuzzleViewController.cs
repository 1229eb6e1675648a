using UnityEngine;

using Fenlera;
using Spitfire;

public class RuzzleViewController : ViewController
{
	#region Inspector variables

	[SerializeField] private string m_headerTitle;
	[SerializeField] private HeaderButtonOption[] m_headerButtons;

	[SerializeField] private AlertViewNew m_confirmationPopupPrefab;
	[SerializeField] private AlertViewNew m_noChoicePopupPrefab;

    [SerializeField] bool m_trackOnShow = false;

	#endregion

	#region Properties

	public string HeaderTitle  { get { return m_headerTitle;  } set { m_headerTitle  = value; } }
	public HeaderButtonOption[] HeaderButtons { get { return m_headerButtons; } set { m_headerButtons = value; } }

	#endregion

	#region Unity methods

	void Awake()
	{
	    if(m_trackOnShow)
	    {
	        OnShown += () =>
	        {
                DavinciEvents.LogEvent(Spitfire.Event.GuiShown, gameObject.name, string.Empty, string.Empty);
	        };
	    }
	}

	#endregion

	#region Navigation

	public override void Push(bool animated = true)
	{
		//If is a modal
		if(isModal)
		{
			//Set the position of the modal to 0,0,0
			transform.localPosition = Vector3.zero;
			base.Push(animated);
		}
		else
		{
			//Set target frame rate now
			Application.targetFrameRate = (int)targetFramerate;

			TriggerOnWillShow();

			//Activate the game object and check the animated boolean
			if(!gameObject.activeInHierarchy)
			{
				gameObject.SetActive(true);

				//If it is made animate by sliding
				if(animated)
				{
					//Get the RuzzleCustomActivator and slide the game object in from the side.
					RuzzleCustomActivator rca = gameObject.GetComponent<RuzzleCustomActivator>();
					if(NavigationManager.Instance.HasViewControllerInStack(this))
                        rca.ShowRight(TriggerOnShown);
					else
                        rca.ShowLeft(TriggerOnShown);
				}
				else
				{
					TriggerOnShown();
				}
			}
			else
			{
				TriggerOnShown();
			}
		}
	}

	public override void Pop(bool animated = true)
	{
		//If is a modal
		if(isModal)
		{
			base.Pop(animated);
		}
		else
		{
			//Call TriggerWillHide on view
			TriggerOnWillHide();

			//Check if we need to animate
			if(animated)
			{
				//Get the RuzzleCustomActivator and slide the game object out to the side.
				RuzzleCustomActivator rca = gameObject.GetComponent<RuzzleCustomActivator>();
				if(NavigationManager.Instance.HasViewControllerInStack(this))
                    rca.HideLeft(TriggerHiddenCallback);
				else
                    rca.HideRight(TriggerHiddenCallback);
			}
			else
			{
				TriggerHiddenCallback();
			}
		}
	}


	private void TriggerHiddenCallback()
	{
		gameObject.SetActive(false);

		TriggerOnHidden();
	}
	#endregion

	#region Popup

	public void ShowPopup(MessageChoiceAlertData alertData)
	{
		AlertViewManagerNew.Instance.Show(m_confirmationPopupPrefab, alertData);
	}

	public void ShowPopup(SingleButtonAlertData alertData)
	{
		AlertViewManagerNew.Instance.Show(m_noChoicePopupPrefab, alertData);
	}

	public void ShowConnectionErrorPopup()
	{
		var alertData = new SingleButtonAlertData();
		alertData.m_titleText = LocalizationManager.Localize("Connection error");
		alertData.m_bodyText = LocalizationManager.Localize("Could not connect to Rumble servers. Please try again later.");
		alertData.m_confirmButtonText = LocalizationManager.Localize("OK");

		ShowPopup(alertData);
	}
	#endregion
}
