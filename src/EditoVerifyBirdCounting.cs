/*
 * An empty component with no behaviour.
 */
using WelveRel.Bubble;
using WelveRel.Bubble.Map;
using Map;
using Welrinor;
using UnityEngine;

public class EditoVerifyBirdCounting : MonoBehaviour {
}
