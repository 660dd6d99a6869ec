/*
 * A menu entry that, on click, sets the game language to its own SystemLanguage and then notifies
 * any OnItemSelected subscriber.
 */
using UnityEngine;

public class LanguageDropDownItem : ButtonBehavior
{
	public ItemSelected OnItemSelected;

	public SystemLanguage language = SystemLanguage.English;
	public delegate void ItemSelected();
	protected override void OnClick ()
	{
		base.OnClick ();
		MonoBehaviorSingleton<GameLocalization>.Instance.SetLanguage (language);

		if (OnItemSelected != null) 
		{
			OnItemSelected ();
		}
	}
}
