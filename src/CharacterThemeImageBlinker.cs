/*
 * Sets folderPath for the theme, for example GameCharacters/Bow/Images/Normal/ for Bow, before the
 * base OnEnable runs.
 */
using UnityEngine;

public class CharacterThemeImageBlinker : ResourceImageBlinker
{
    public CharacterTheme me;

    void OnEnable()
    {
        folderPath = GetPath();
        base.OnEnable();
    }

    string GetPath()
    {
        return "GameCharacters/" + me.ToString() + "/Images/Normal/";
    }
}
