/// <summary>
/// The platform keys of one achievement.
/// </summary>
public class SocialManagerKeys {
	public string androidKey;
	public string iTunesKey;

	public SocialManagerKeys(string androidKey, string iTunesKey) {
		this.androidKey = androidKey;
		this.iTunesKey = iTunesKey;
	}
}
