/*
 * Represents one avatar choice. SetupButton stores an id, a sprite and a callback, and the click
 * handler passes the stored id back to that callback. SetupButton must run before any click,
 * because the handler calls the callback directly.
 */
using Fenlera;
using UnityEngine;
using UnityEngine.UI;


public class AvatarButtonController : MonoBehaviour
{
    private int avatarId;

    [SerializeField] private Image avatarImage;
    private AvatarButtonDelegate callback = null;

    public delegate void AvatarButtonDelegate(int avatarId);

    public void SetupButton(int id, Sprite sprite, AvatarButtonDelegate callback)
    {
        avatarId = id;
        avatarImage.sprite = sprite;
        this.callback = callback;
    }

    public void OnClickAvatar()
    {
        Debug.Log("AvatarButtonController - I selected as avatar for the user, the one with id " + avatarId);
        callback(avatarId);
    }
}
