/*
 * Supplies UI colors and maps pictogram type numbers to a color slot and a plural type name under
 * one of two schemes. OnAppStart stores the singleton, subscribes to the "colorCode" setting and
 * reads it once. Scheme 0 uses simpleColors and simpleNames with six slots; any other value uses
 * extendedColors and extendedNames with eleven. GetMyTypeColorID chooses the slot, and GetMyColor
 * and GetMyTypeNamePlural index the matching array with it.
 */
using UnityEngine;
using PELVIREX;
using UnityEngine.Events;

public class ColorsController : MonoBehaviourPELVIREX {

    [Header("Pictogram types")]
    public Color picotgramColor;
    public Color catalogColor;

    public Color selectedButton;
    public Color unselectedButton;

    public Color sendedMessage;
    public Color receivedMessage;

    public Color outstanding;

    public Color subMenuTutorial;

    [Header("Word types - simple")]
    public Color[] simpleColors;

    /// <summary>
    /// Order must match the slots returned by GetMyTypeColorID for scheme 0, and simpleColors needs
    /// at least six entries.
    /// </summary>
    public string[] simpleNames = new string[]
    {
        "people",
        "verbs",
        "descriptions",
        "nouns",
        "social",
        "miscellaneous"
    };

    [Header("Word types - extended")]
    public Color[] extendedColors;

    [Header("Extended names")]
    public string[] extendedNames = new string[]
    {
        "adjectives",
        "verbs",
        "pronouns",
        "nouns",
        "conjunctions",
        "social",
        "questions",
        "adverbs",
        "informations",
        "determiners",
        "miscellaneous"
    };

    [Header("Colors for books")]
    public Color[] colors;

    public static ColorsController Instance
    {
        get
        {
            return instance;
        }
    }

    /// <summary>
    /// Chooses the scheme; it stays 0 (simple) if the setting has no variants object.
    /// </summary>
    int colorCode;
    public int ColorCode
    {
        get
        {
            return colorCode;
        }
    }

    static ColorsController instance;
    public override void OnAppStart()
    {
        instance = this;

        Settings.AddChangedEventListener(ChangeColorCode, "colorCode");
        // Called once directly, so the current setting applies from startup and not only after a
        // change.
        ChangeColorCode();
    }

    void ChangeColorCode()
    {
        VariantsObj vObj = Settings.GetVariantsObj("colorCode");
        if (vObj != null)
        {
            colorCode = vObj.current;
        }
    }

    public Color GetReferenceColorByID(int id)
    {
        // An id past the end gives white; with three colors, id 5 returns Color.white.
        if (colors.Length > id)
            return colors[id];
        else
            return Color.white;
    }

    public Color GetMyColor(Pictogram pictogram)
    {
        return GetMyColor(pictogram.type);
    }

    public Color GetMyColor(int type)
    {
        int colorID = GetMyTypeColorID(type);

        if (ColorCode == 0)
        {
            return simpleColors[colorID];
        }
        else
        {
            return extendedColors[colorID];
        }

    }

    /// <summary>
    /// Unlisted types fall to the last slot of each scheme; type 8 maps to slot 2 in the simple
    /// scheme and slot 7 in the extended one.
    /// </summary>
    public int GetMyTypeColorID(int type)
    {
        if (ColorCode == 0)
        {


            switch (type)
            {
                case 1:
                    return 3; //nouns
                case 2:
                    return 1; //verbs
                case 3:
                    return 2; //descriptions
                case 6:
                    return 4; //social
                case 8:
                    return 2; //descriptions
                case 10:
                    return 2; //descriptions
                case 11:
                    return 0; //people
                default:
                    return 5;                
            }
        }
        else
        {
            switch (type)
            {
                // Type 11 shares the nouns slot here, while the simple scheme puts it in the
                // people slot.
                case 1:
                case 11:
                    return 3; //nouns
                case 2:
                    return 1; //verbs
                case 3:
                    return 0; //adjectives
                case 4:
                    return 2; //pronouns
                case 5:
                    return 4; //conjunctions
                case 6:
                    return 5; //social
                case 7:
                    return 6; //questions
                case 8:
                    return 7; //adverbs
                case 9:
                    return 8; //informations
                case 10:
                    return 9; //determiners
                default:
                    return 10;               
            }
        }
    }

    public string GetMyTypeNamePlural(int type)
    {
        int colorID = GetMyTypeColorID(type);
        if (ColorCode == 0)
        {
            return simpleNames[colorID];
        }
        else
        {
            return extendedNames[colorID];
        }
    }

}
