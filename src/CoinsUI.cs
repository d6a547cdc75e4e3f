/*
 * Shows a formatted number in the first child Text found on Awake; Set does nothing when no Text
 * was found.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoinsUI : MonoBehaviour
{
    private Text text;

    public void Set( int value )
    {
        if( text != null ) {
            text.text = Welrinor.WelrinorStringLib.getNumberString(value, true);
        }
    }

    void Awake ()
    {
        text = GetComponentInChildren<Text>();
    }
}
