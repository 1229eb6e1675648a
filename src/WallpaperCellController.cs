/*
 * Encodes the cell's wallpaper sprite texture as PNG and passes the bytes, along with the number
 * 1, to a static native Android helper method.
 */
using Fenlera;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class WallpaperCellController : MonoBehaviour
{
    public Image wallpaperImage;

    public void SaveWallpaper()
    {
		var png = wallpaperImage.sprite.texture.EncodeToPNG();
		using(AndroidJavaClass nativeHelpers = new AndroidJavaClass("se.meldenix.rumble.util.GeneralUtils"))
		{
			nativeHelpers.CallStatic("SaveWallpaper", new object[] { png,  1});
		}
    }
}
