using UnityEngine;

/// <summary>
/// Shows the whole seconds of the resume countdown, then hides the counter and shows the go text
/// when it reaches 0.
/// </summary>
public class ResumeCounterPopup : MonoBehaviour 
{
	public GUI3DText TitleText;
	public GUI3DText Text;
	public GUI3DText GoTxt;

	private int lastTimer;


	void Awake()
	{
		Text.SetTags (4f);
	}

	void OnEnable()
	{
		// Reset on each enable so the first timer value is always different and gets drawn, and
		// the countdown shows again instead of the go text of the last revive.
		lastTimer = 0;
		TitleText.enabled = Text.enabled = true;
		GoTxt.gameObject.SetActive(false);
	}

	void Update()
	{
		if(Text != null)
		{
			// Truncation makes a remaining time below 1 second show as 0, which triggers the go
			// text.
			int timer = (int)MonoBehaviorSingleton<GameLogic>.Instance.CurrentResumeTimer;
			if(lastTimer != timer)
			{
				lastTimer = timer;
				if(timer != 0)
					Text.SetTags (timer);
				else {

					TitleText.enabled = false;
					Text.enabled = false;
					GoTxt.gameObject.SetActive(true);
				}
			}
		}
	}
}
