/// <summary>
/// The platform key of one achievement.
/// </summary>
public class SocialManagerKeys {
	public string androidKey;

	public SocialManagerKeys(string androidKey) {
		this.androidKey = androidKey;
	}
}
