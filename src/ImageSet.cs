using UnityEngine;

/** Class that is used for identifying different image sets that is used for getting the correct image from the ImageRepository class. */
public static class ImageSet
{
	/** The ID for the male avatar image set. */
	public const int MaleAvatars = 0;

	/** The ID for the female avatar image set. */
	public const int FemaleAvatars = 1;
	
	/** The ID for the Halloween avatar image set. */
	public const int HalloweenAvatars = 2;

	/** The ID for the team play shirts image set. */
	public const int TeamPlayShirts = 3;
}
