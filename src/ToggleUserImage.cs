/*
 * Shows a user picture in one of two ways: a sprite avatar in image, or a Facebook profile texture
 * in rawImage behind an optional child Mask and fbFrame. It toggles each of these so only one
 * picture is visible. Facebook textures are cached in the static
 * FacebookIntegration.usersFBProfileImages, keyed by Facebook id plus "_large" or "_small"
 * according to largeImage. On a cache miss, the user path calls the Facebook Graph API and stores
 * the result in ProfilePhotoCallback. The friend path loads pictureURL and does not cache it.
 */
using UnityEngine;
using UnityEngine.UI;
using DavinciConnector;
using Facebook.Unity;
using Spitfire;

public class ToggleUserImage : MonoBehaviour
{
	public RawImage rawImage;
	public Image image;
    public Image fbFrame;
	private FacebookIntegration facebook;
	private const string m_largeImageKey = "_large";
	private const string m_smallImageKey = "_small";
	public bool largeImage = false;
	
	
	/// <summary>
	/// Fetched again each time it is toggled. It is null when no child has a Mask, and then the
	/// mask steps are skipped.
	/// </summary>
	private Mask m_optionalMask;
	private User m_user;
    private FacebookFriend m_facebookFriend;

	public void SetImage(User user, bool useProfileImage = false)
	{
		m_user = user;
		
		
        if (user != null)
		{
            // The Facebook picture is used when the user chose it or the caller forces it, but
            // never without a facebookId.
            if ((user.useFacebookImage || useProfileImage) && !string.IsNullOrEmpty(user.facebookId))
            {
                SetFacebookProfileImage();
            }
            else
            {
                SetAvatarImage();
            }
        }
		else
		{
			SetDefaultAvaar();
		}
	}
	
	private void SetAvatarImage()
	{
		var worldScriptsObject = GameObject.Find("WorldScripts");
		if(worldScriptsObject != null)
		{
            // User ids -40 and -41 stand for the Great Brain avatar
            if (m_user.userId == -40L
             || m_user.userId == -41L)
            {
				image.sprite = worldScriptsObject.GetComponent<AvatarFlagResources>().GetBrainAvatar();
			}
			else
			{
				image.sprite = worldScriptsObject.GetComponent<AvatarFlagResources>().GetAvatarFromId(m_user.avatarId);
			}
		}
		// This still runs when WorldScripts is missing, which leaves the previous sprite in place.
		image.enabled = true;
		rawImage.gameObject.SetActive(false);

		m_optionalMask = GetComponentInChildren<Mask>();
        if (m_optionalMask != null)
        {
            m_optionalMask.gameObject.SetActive(false);
        }
        if (fbFrame != null)
        {
            fbFrame.gameObject.SetActive(false);
        }
    }

	private void SetDefaultAvaar()
	{
		image.enabled = true;
		rawImage.gameObject.SetActive(false);
		image.sprite = AvatarFlagResources.Instance.GetDefaultAvatar();
	}
	
	private void SetFacebookProfileImage()
	{	
		
		facebook = GameObject.Find("Facebook").GetComponent<FacebookIntegration>();

		string textureKey = m_user.facebookId; 
		// For example, id "123" with largeImage set gives the key "123_large".
		if (largeImage)
			textureKey += m_largeImageKey;
		else
			textureKey += m_smallImageKey;		
		
		if (FacebookIntegration.usersFBProfileImages.ContainsKey(textureKey))
		{
			rawImage.texture = FacebookIntegration.usersFBProfileImages[textureKey];
		}
		else
		{
			RetriveFacebookProfileImage ();
		}		
		
		// The RawImage is shown at once. On a cache miss it keeps its old texture until the Graph
		// API callback replaces it.
		ProfileImageSetMask();
    }
	
	private void ProfileImageSetMask()
	{
		image.enabled = false;

        m_optionalMask = GetComponentInChildren<Mask>();
        if (m_optionalMask != null)
        {
            m_optionalMask.gameObject.SetActive(true);
		}
			
		rawImage.gameObject.SetActive(true);
        if (fbFrame != null)
        {
            fbFrame.gameObject.SetActive(true);
        }
    }
	
	public void SetImage(FacebookFriend facebookFriend)
	{
		// If there's a valid facebook ID then fetch their picture in this asynch call back
		if (facebookFriend.id != null)
		{
			facebook = GameObject.Find("Facebook").GetComponent<FacebookIntegration>();

			// Friends always use the small key, whatever largeImage says.
			string textureKey = facebookFriend.id + m_smallImageKey;		
			
			if (FacebookIntegration.usersFBProfileImages.ContainsKey(textureKey))
			{
				rawImage.texture = FacebookIntegration.usersFBProfileImages[textureKey];
			}
			else
			{
				// The URL callback only sets the texture and does not add it to the cache.
				facebook.LoadPictureFromURL(facebookFriend.pictureURL, SetProfileImageFromUrlCallback);
			}

			ProfileImageSetMask();
        }
	}
	
	public void SetImageAlpha(float alpha)
	{
		// A duration of 0 applies the alpha immediately, and the true flag ignores Time.timeScale.
		rawImage.CrossFadeAlpha(alpha , 0 , true);
		image.CrossFadeAlpha(alpha, 0, true);
	}
	
	public void SetImageWithName(string imageName)
	{
		image.enabled = true;
		m_optionalMask = GetComponentInChildren<Mask>();
		if(m_optionalMask != null)
        {
			m_optionalMask.gameObject.SetActive(false);
        }

        rawImage.gameObject.SetActive(false);
        if (fbFrame != null)
        {
            fbFrame.gameObject.SetActive(false);
        }

        // imageName is a path relative to a Resources folder.
        image.sprite = Resources.Load<Sprite>(imageName);
	}
	
	public void SetImage(Sprite imageSprite)
	{
		image.enabled = true;
		m_optionalMask = GetComponentInChildren<Mask>();
		if(m_optionalMask != null)
        {
			m_optionalMask.gameObject.SetActive(false);
        }

        rawImage.gameObject.SetActive(false);
        if (fbFrame != null)
        {
            fbFrame.gameObject.SetActive(false);
        }

        image.sprite = imageSprite;
	}
	
	private void RetriveFacebookProfileImage()
	{
        if(FB.IsInitialized)
        {
            FBRecieveProfileImage();
        }
        else
        {
			// One retry, by method name, after a second. If the SDK is still not initialized then,
			// FBRecieveProfileImage does nothing.
			Invoke("FBRecieveProfileImage", 1.0f);
        }
	}
	
	void FBRecieveProfileImage()
	{
		if(FB.IsInitialized)
		{
			if(largeImage)
				FB.API("/" + m_user.facebookId + "/picture?width=200&height=200", HttpMethod.GET, ProfilePhotoCallback);
			else
				FB.API("/" + m_user.facebookId + "/picture?type=square", HttpMethod.GET, ProfilePhotoCallback);
		}
	}
	
	private void ProfilePhotoCallback(IGraphResult result)
	{
		if(string.IsNullOrEmpty(result.Error) && result.Texture != null)
		{			
			// The key is rebuilt from m_user and largeImage as they are when the response arrives.
			string textureKey = m_user != null ? m_user.facebookId : null;
			if (largeImage)
				textureKey += m_largeImageKey;
			else
				textureKey += m_smallImageKey;	
			
			if (m_user != null)
			{
				if ( m_user.facebookId!= null )
				{
					// The first texture stored for a key stays. Later responses only update this
					// RawImage.
					if ( !FacebookIntegration.usersFBProfileImages.ContainsKey(textureKey))
					{
						FacebookIntegration.usersFBProfileImages.Add(textureKey,result.Texture);
					}
				}
			}
			
			// Set the texture for the profile image callback
			if (rawImage != null) {
				rawImage.texture = result.Texture;
			}
		}
	}

	private void SetProfileImageFromUrlCallback(Texture texture)
	{	
		if (rawImage != null)
		{
			rawImage.texture = texture;
		}
	}
}
