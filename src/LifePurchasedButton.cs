/*
 * A button type that adds nothing to WelrinorButtonInteractable.
 */
using Welrinor;

public class LifePurchasedButton : WelrinorButtonInteractable
{
}
