/*
 * At Start, sets this object's TextMeshProUGUI color to unicodeColor when TextStrings reports
 * Unicode, else to normalColor; without either, nothing changes.
 */
using UnityEngine;
using UnityEngine.UI;
using Google2u;
using Welrinor;
using TMPro;

public class UnicodeFontColorController : MonoBehaviour {
    [SerializeField]
    Color normalColor;
    [SerializeField]
    Color unicodeColor;

    void Start () {
	    TextMeshProUGUI tmp = GetComponent<TextMeshProUGUI>();
	    if (tmp != null && TextStrings.HasInstance)
	    {
	        tmp.color = TextStrings.Instance.IsUnicode ? unicodeColor : normalColor;
	    }
	}
}
