/*
 * Runs an avatar picker popup. A caller passes an image set and a callback to Open, which pushes
 * the view. Before each showing, one button cell per avatar is built from a prefab, and the cells
 * are destroyed again when the view is hidden. Choosing an avatar hands its id to the callback and
 * pops the view. For image set 2 the store cell stays visible, and when it reports locked the
 * avatar buttons are made non-interactive.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Fenlera;
using Spitfire;
using SampleClassLibrary;
using System.Collections.Generic;

public class SelectAvatarController : MonoBehaviour
{
	[SerializeField] private GameObject prefab;
	[SerializeField] private GameObject content;
    [SerializeField] private FloatingStoreCellToggler storeCellToggler;
	
	public delegate void SelectAvatarControllerDelegate (int avatarId);

	private List<GameObject> cells = new List<GameObject>();
	private int imageSet;
	private SelectAvatarControllerDelegate callback;
	/// <summary>
	/// Number of cells built per showing, numbered 1 to 35.
	/// </summary>
	private int maxNumOfAvatars = 35;

	/// <summary>
	/// Set in Awake, so Open works only after this component has awoken; being static, it lets Open
	/// reach just one instance.
	/// </summary>
	private static ViewController s_viewController;
	
	public static void Open (int imageSet, SelectAvatarControllerDelegate callback)
	{
		SelectAvatarController self = s_viewController.GetComponent<SelectAvatarController>();
		self.SetData(imageSet, callback);
		NavigationManager.Instance.Push(s_viewController);
	}

	void Awake()
    {
        s_viewController = GetComponent<ViewController>();
		s_viewController.OnWillShow += new Action(OnWillShow);
        s_viewController.OnHidden += new Action(OnHide);
    }

    private void OnWillShow()
    {
		GameObject worldScript = GameObject.Find("WorldScripts");
		
		for (int i = 0; i < maxNumOfAvatars; i++) 
		{
			GameObject cell = (GameObject)Instantiate(prefab, Vector3.zero, Quaternion.identity);
			cell.transform.SetParent(content.transform, false);
			// The id is the image set followed by the avatar number padded to three digits: set 2,
			// avatar 5 gives "2005", and avatar 12 gives "2012".
			int avatarNumber = i+1;
			int avatarId;
			if(avatarNumber <= 9)
				avatarId = Convert.ToInt32(""+imageSet+"00"+avatarNumber+"");
			else
				avatarId = Convert.ToInt32(""+imageSet+"0"+avatarNumber+"");
			
			// Relies on a scene object named WorldScripts carrying AvatarFlagResources to supply
			// each sprite.
			Sprite sprite = worldScript.GetComponent<AvatarFlagResources>().GetAvatarFromId(avatarId);
			AvatarButtonController button = cell.GetComponent<AvatarButtonController>();
			button.SetupButton (avatarId, sprite, AvatarSelected);
			cells.Add(cell);
		}

        if (storeCellToggler != null)
        {
            // refresh store button to show correct version (owned / locked / purchased )
            storeCellToggler.OnWillShow();

            if (imageSet == 2)
            {
                storeCellToggler.SetForceHide(false);

                if (storeCellToggler.IsLocked())
                {
                    // disable default avatars
                    SetAvatarsEnabled(false);
                }
            }
            else
            {
                storeCellToggler.SetForceHide(true);
            }
        }
	}
	
	private void OnHide()
	{
		// Removes all avatars when popup closes to save on resources
		DestroyCells();
	}

    private void FeatureUnlocked(GameFeature feature)
    {
        if (feature == GameFeature.AvatarPack1)
        {
            SetAvatarsEnabled(true);
        }
    }

    // Enables/disables standard avatars
    protected void SetAvatarsEnabled(bool enabled)
    {
        foreach (GameObject avatar in cells)
        {
            var btn = avatar.GetComponent<Button>();
            btn.interactable = enabled;
        }
    }
	
	public void SetData (int imageSet, SelectAvatarControllerDelegate callback)
	{
		this.callback = callback;
		this.imageSet = imageSet;
	}
	
	public void DestroyCells()
	{
		foreach(GameObject item in cells)
		{
			Destroy(item);
		}
		cells.Clear();
	}
	/// <summary>
	/// The callback stored by SetData must already be set when a selection arrives here.
	/// </summary>
	public void AvatarSelected(int avatarId)
	{
		callback(avatarId);
		NavigationManager.Instance.Pop();
	}

	public void ClosePopup()
	{
		NavigationManager.Instance.Pop ();
	}
}
