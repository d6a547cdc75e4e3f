/*
 * Holds a scale value in the inspector and has no behavior of its own.
 */
using UnityEngine;

	[ExecuteInEditMode]
	public class SetScale : MonoBehaviour
	{
		public float scale = 1;
	}
