/// <summary>
/// Clicking logs out through FacebookManager when logged in, and logs in otherwise. Update re-reads
/// both localized labels every frame and shows the log-out text while logged in. The label
/// therefore follows login changes and language switches without any event subscription.
/// </summary>
public class FacebookLogInBtn : ButtonBehavior
{
    public GUI3DText btnText;

    private string logIn;
    private string logOut;

    protected override void OnEnable()
    {
        base.OnEnable();

        CheckText();
    }

    protected override void OnClick()
    {
        base.OnClick();

        if (MonoBehaviorSingleton<FacebookManager>.Instance.IsLoggedIn)
        {
            MonoBehaviorSingleton<FacebookManager>.Instance.LogOut();
        }
        else
        {
            MonoBehaviorSingleton<FacebookManager>.Instance.LogIn();
        }
    }

    void Update()
    {
        CheckText();
    }

    private void CheckText()
    {
		logIn = GUI3DLocalization.Instance.GetText("Settings", "Facebook");
		logOut = GUI3DLocalization.Instance.GetText("Settings", "FacebookOut");

        if (MonoBehaviorSingleton<FacebookManager>.Instance.IsLoggedIn)
        {
			btnText.SetTags(logOut);
        }
        else
        {
            btnText.SetTags(logIn);
        }
    }
}
