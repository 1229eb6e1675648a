/*
 * Holds the game's avatar, flag and division icon sprites and division colours, all set in the
 * inspector, and serves them through one shared instance. Awake keeps the first instance alive
 * across scene loads and destroys later copies. It then indexes avatar sprites by sprite name, so
 * that id and name lookups can fall back to a default sprite. Flag, logo, trophy and colour
 * lookups fall back to the first array entry when out of range.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class AvatarFlagResources : MonoBehaviour 
{
	public Sprite[] avatars;
	public Sprite[] teamAvatars;

	public Sprite defaultAvatar;
	public Sprite defaultTeamAvatar;
    public Sprite tournamentAvatar;
	public Sprite teamPlayAvatar;
    public Sprite pendingAvatar;
    public Sprite randomOpponentAvatar;

    [SerializeField]
    private Sprite brainAvatar;
	public Sprite[] flags;
	public Sprite[] divisionIcons;
    public Sprite[] divisionTrophyIcons;

    public Color[] teamplayGradientTopColors;
    public Color[] teamplayGradientBotColors;

    /// <summary>
    /// Only the surviving instance's Awake fills these. A repeated sprite name makes Dictionary.Add
    /// throw.
    /// </summary>
    Dictionary<string, Sprite> avatarDict = new Dictionary<string, Sprite>();
    Dictionary<string, Sprite> teamAvatarDict = new Dictionary<string, Sprite>();

    static AvatarFlagResources _instance;
    public static AvatarFlagResources Instance
    {
        get
        {
            // Covers access before any Awake has run by searching the loaded scene.
            if (_instance == null)
            {
                _instance = GameObject.FindObjectOfType<AvatarFlagResources>();
                GameObject.DontDestroyOnLoad(_instance.gameObject);
            }
            return _instance;
        }
    }

    void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
            DontDestroyOnLoad(this);
        }
        else
        {
            // A later copy is destroyed and returns before filling its dictionaries.
            if (this != _instance)
            {
                GameObject.Destroy(this.gameObject);
            }
            return;
        }

        foreach (Sprite itemSprite in avatars)
        {
            avatarDict.Add(itemSprite.name, itemSprite);
        }
        foreach (Sprite itemSprite in teamAvatars)
        {
            teamAvatarDict.Add(itemSprite.name, itemSprite);
        }
    }

    /// <summary>
    /// Splits the id into a set number and a 1-based item number. For example, 305 gives indexOne 3
    /// and indexTwo 4, so the name is "avatar_set_03_4".
    /// </summary>
    public Sprite GetAvatarFromId(int avatarId)
    {
        int indexOne = avatarId / 100;
        int indexTwo = avatarId - indexOne * 100 - 1;
        return GetAvatarFromName("avatar_set_" + indexOne.ToString("D2") + "_" + indexTwo);
    }

    /// <summary>
    /// Uses the same id split as GetAvatarFromId with the shirt prefix. Unknown names give
    /// defaultTeamAvatar.
    /// </summary>
    public Sprite GetTeamAvatarFromId(int avatarId)
    {
        int indexOne = avatarId / 100;
        int indexTwo = avatarId - indexOne * 100 - 1;
        return GetTeamAvatarFromName("teamplay_shirt_set_" + indexOne.ToString("D2") + "_" + indexTwo);
    }

    public Sprite GetAvatarFromName(string name)
    {
        if (!avatarDict.ContainsKey(name))
        {
            return defaultAvatar;
        }
        return avatarDict[name];
    }

    public Sprite GetDefaultAvatar()
    {
        return defaultAvatar;
    }

    public Sprite GetTeamAvatarFromName(string name)
    {
        if (!teamAvatarDict.ContainsKey(name))
        {
            return defaultTeamAvatar;
        }
        return teamAvatarDict[name];
    }

    public Sprite GetDefaultTeamAvatar()
    {
        return defaultTeamAvatar;
    }

    /// <summary>
    /// Any id outside the array, including negatives, gets the first flag.
    /// </summary>
    public Sprite GetFlagFromLanguage(int languageId)
    {
        if (languageId < 0 || languageId >= flags.Length)
        {
            return flags[0];
        }
        return flags[languageId];
    }

    public Sprite GetBrainAvatar()
    {
        return brainAvatar;
    }

    /// <summary>
    /// Divisions are 1-based, so division 1 reads index 0. Values below 1 or past the array end
    /// also use the first icon.
    /// </summary>
    public Sprite GetLeagueLogo(int division)
    {
        if (division - 1 >= divisionIcons.Length || division < 1)
        {
            return divisionIcons[0];
        }

        return divisionIcons[division - 1];
    }

    public Sprite GetLeagueTrophy(int division)
    {
        if (division - 1 >= divisionTrophyIcons.Length || division < 1)
        {
            return divisionTrophyIcons[0];
        }

        return divisionTrophyIcons[division - 1];
    }

    /// <summary>
    /// The index is checked against the top colours only, so teamplayGradientBotColors needs at
    /// least as many entries.
    /// </summary>
    public void SetGradientToDivision(Gradient gradient, int division)
    {
        int divisionIndex = division - 1;
        if (division - 1 >= teamplayGradientTopColors.Length || division < 1)
        {
            divisionIndex = 0;
        }

        gradient.topColor = teamplayGradientTopColors[divisionIndex];
        gradient.bottomColor = teamplayGradientBotColors[divisionIndex];
    }

    /// <summary>
    /// Tints the image with the division's top gradient colour, with its alpha replaced. For
    /// example, alpha 0.5 gives a half-transparent tint.
    /// </summary>
    public void SetColorToDivision(Image image, int division, float alpha)
    {
        int divisionIndex = division - 1;
        if (division - 1 >= teamplayGradientTopColors.Length || division < 1)
        {
            divisionIndex = 0;
        }

        Color color = teamplayGradientTopColors[divisionIndex];
        color.a = alpha;
        image.color = color;
    }
}
