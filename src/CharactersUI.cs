/*
 * A singleton owning the display items for baby birds, characters, dragons and animals, collected
 * from its children in Awake and all hidden at start. Each Show overload first hides everything,
 * then activates the first item whose me matches, or logs an error if none does. The Random
 * character is handed to randomChar instead.
 */
using Google2u;
using UnityEngine;
using Welrinor;

public class CharactersUI : WelrinorSingletonSafe<CharactersUI>
{
    public BabyBirdThemeDisplayItem[] myBabyBirds;
    public CharacterThemeDisplayItem[] mycharacters;
    public DragonThemeDisplayItem[] myDragons;
    public AnimalItem[] myAnimals;
    public RandomCharacterThemeDisplay randomChar;

    new void Awake()
    {
        base.Awake();
        // Passing true includes inactive children, which is needed because CloseAll deactivates
        // them and later Show calls must still find them.
        myBabyBirds = GetComponentsInChildren<BabyBirdThemeDisplayItem>(true);
        mycharacters = GetComponentsInChildren<CharacterThemeDisplayItem>(true);
        myDragons = GetComponentsInChildren<DragonThemeDisplayItem>(true);
        myAnimals = GetComponentsInChildren<AnimalItem>(true);

        CloseAll();
    }


    public void CloseAll()
    {
        // randomChar is not collected from children, so it must be assigned or CloseAll throws.
        randomChar.gameObject.SetActive(false);
        foreach (BabyBirdThemeDisplayItem item in myBabyBirds)
        {
            item.gameObject.SetActive(false);
        }

        foreach (CharacterThemeDisplayItem item in mycharacters)
        {
            item.gameObject.SetActive(false);
        }

        foreach (DragonThemeDisplayItem item in myDragons)
        {
            item.gameObject.SetActive(false);
        }

        foreach (AnimalItem item in myAnimals)
        {
            item.gameObject.SetActive(false);
        }
    }

    public void Show(RescueBirdTheme me)
    {
        CloseAll();

        foreach (BabyBirdThemeDisplayItem item in myBabyBirds)
        {
            if (item != null && item.me == me)
            {
                item.gameObject.SetActive(true);
                // Stops at the first match, so any duplicate items for the same theme stay hidden.
                return;
            }
        }

        WelrinorLog.Error("No char found: " + me.ToString());
    }

    /// <summary>
    /// Validates the item, recentres its child and scales it to 90 × scale on every axis; for
    /// example, scale 1.5 gives 135.
    /// </summary>
    public void SetItemChildSize(CharacterThemeDisplayItem item, float scale = 1)
    {
        if (item != null)
        {
            item.Validate();
            item.item.transform.localPosition = new Vector3(0, 0, 0);
            item.item.transform.localScale = Vector3.one * 90 * scale;
        }
    }

    public void Show(CharacterTheme me, bool isThemeUI =false)
    {
        CloseAll();

        // Random never logs an error and ignores isThemeUI.
        if (me == CharacterTheme.Random)
        {
            randomChar.Refresh(mycharacters);
            return;
        }

        foreach (CharacterThemeDisplayItem item in mycharacters)
        {
            if (item != null && item.me == me)
            {
                item.Show(isThemeUI);
                return;
            }
        }

        WelrinorLog.Error("No char found: " + me.ToString());
    }

    public void Show(EnemyTheme me)
    {
        CloseAll();

        foreach (DragonThemeDisplayItem item in myDragons)
        {
            if (item != null && item.me == me)
            {
                item.gameObject.SetActive(true);
                return;
            }
        }

        WelrinorLog.Error("No char found: " + me.ToString());
    }

    public void Show(Animals me)
    {
        CloseAll();

        foreach (AnimalItem item in myAnimals)
        {
            if (item != null && item.me == me)
            {
                item.gameObject.SetActive(true);
                return;
            }
        }

        WelrinorLog.Error("No char found: " + me.ToString());
    }
}
