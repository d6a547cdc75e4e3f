/*
 * Declares an empty MonoBehaviour that adds no behavior when attached.
 */
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;

public class SpriteLoaderEditor : MonoBehaviour {

}
