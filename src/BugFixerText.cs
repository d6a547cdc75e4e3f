/*
 * An empty component with no fields or methods, so it adds no behaviour of its own.
 */
using UnityEngine;
using Welrinor;
using CodeStage.AntiCheat.ObscuredTypes;

public class BugFixerText : MonoBehaviour
{
}
