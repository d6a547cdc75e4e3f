/*
 * An empty scene singleton with no members of its own.
 */
using WelveRel.Bubble;
using WelveRel.Bubble.Map;
using Google2u;
using Welrinor;
using Rules;
using UnityEngine;

public class EditoThemeTester : WelrinorSingletonSafe<EditoThemeTester> {
}
