/*
 * A debug button showing the current language code; each press reloads text strings in English,
 * Chinese or French, picked at random.
 */
using Welrinor;
using UnityEngine;

public class LingoText : MonoBehaviour
{
	private void Start()
	{
		WelrinorSingleton<TextStrings>.Instance.Initialize(WelrinorRandom.pickRandom("EN", "ZH", "FR"));
	}

	private void OnGUI()
	{
		if (GUI.Button(new Rect(20f, 20f, 180f, 80f), WelrinorSingleton<TextStrings>.Instance.LanguageCode))
		{
			Start();
		}
	}
}
