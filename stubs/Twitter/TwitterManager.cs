// Stand-in for the Twitter sign-in service (TwitterManager): not signed in.
using UnityEngine;
using Welrinor;

public class TwitterManager : WelrinorSingleton<TwitterManager>
{
    public void Initialize()
    {
        Debug.Log("TwitterManager.Initialize: not signed in");
    }
}
