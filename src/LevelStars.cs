/*
 * Turns on the first `star` star objects and turns off the rest.
 */
using UnityEngine;

public class LevelStars : MonoBehaviour
{
	[SerializeField]
	private GameObject[] stars;

	public void SetStars(int star, int level)
	{
		for (int i = 0; i < stars.Length; i++)
		{
			stars[i].SetActive(i < star);
		}
	}
}
