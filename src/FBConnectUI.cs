using Welrinor;

/// <summary>
/// Popup that explains the social network connection and offers to sign in.
/// </summary>
public class FBConnectUI : WelrinorSingletonSafe<FBConnectUI>
{
    public PlaneTweener myTweener;

    private new void Awake()
    {
        base.Awake();
        myTweener.gameObject.SetActive(false);
        FacebookManager.OnLogin -= Close;
        FacebookManager.OnLogin += Close;
    }

    private void OnDestroy()
    {
        FacebookManager.OnLogin -= Close;
    }

    public void Show()
    {
        myTweener.Show();
    }

    // Connect button.
    public void Connect()
    {
        WelrinorSingleton<FacebookManager>.Instance.Login();
    }

    public void Close()
    {
        if (this != null && myTweener != null && myTweener.gameObject.activeSelf)
        {
            myTweener.Close();
        }
    }
}
