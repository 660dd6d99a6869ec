/*
 * Plays the results screen's XP breakdown as a chain. Each TransitionBars turns itself off when
 * its fade-in ends, and Update polls for that before enabling the next bar and advancing the
 * state. The bonus bar is waited for only in Mission mode. After the bars, the sum object is shown
 * and its text fades out until its transition end event sets the bar state, which calls
 * ResultsScreen.DisableBar and stops this component.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResultsAnimationsController : MonoBehaviour {
	private enum AnimState {distance, monssi, boost, bonus, text, bar};
	/// <summary>
	/// Starts at distance, the enum's default value.
	/// </summary>
	private AnimState currentState;

	public TransitionBars xpDistance;
	public TransitionBars xpMonssi;
	public TransitionBars xpBoost;
	public TransitionBars xpBonus;
	
	public GUI3DGenericTransition xpToSum;
	public ResultsScreen resultScreen;
	public GUI3DText sumTxt;
	
	private float t=0.0f;
	private float alpha;
	private float duration = 0.5f;
	
	void Start()
	{			
		xpDistance.enabled = true;
		xpToSum.TransitionEndEvent += new GUI3DTransition.OnTransitionEndEvent(GUI3DFinished);
	}

	void Update()
	{
		switch (currentState) 
		{
		case AnimState.distance:			
			BarDistance();
			break;
			
		case AnimState.monssi:
			BarMonssis();
			break;
			
		case AnimState.boost:
			BarBoost();
			break;
			
		case AnimState.bonus:
			BarBonus();
			break;
			
		case AnimState.text:
			SumText();
			break;

		case AnimState.bar:
			UpdateBarAndFinish();
			break;
		}
	}
	
	private void BarDistance()
	{
		if (!xpDistance.enabled)
		{			
			xpMonssi.enabled = true;
			currentState = AnimState.monssi;
		}		
	}

	private void BarMonssis()
	{
		if (!xpMonssi.enabled)
		{	
			xpBoost.enabled = true;
			currentState = AnimState.boost;
		}
	}

	private void BarBoost()
	{
		if (!xpBoost.enabled)
		{
			// The bonus bar is enabled in every mode, but outside Mission mode the state moves
			// straight to text, so the sum starts without waiting for that bar.
			xpBonus.enabled = true;
			if (MonoBehaviorSingleton<GameLogic>.IsAvailable() && MonoBehaviorSingleton<GameLogic>.Instance.CurrentMode == GameLogic.GameMode.Mission) 
			{
				currentState = AnimState.bonus;
			}
			else 
			{
				currentState = AnimState.text;
			}
		}
	}
	
	private void BarBonus()
	{
		if (!xpBonus.enabled)
		{	
			currentState = AnimState.text;
		}	
	}
	
	private void SumText()
	{		
		if (!xpToSum.gameObject.activeSelf)
		{			
			xpToSum.gameObject.SetActive(true);			
			
		} else {		
			
			// Lerp clamps t, so after 0.5 s of unscaled time alpha stays at 0 until the transition
			// end event arrives.
			alpha = Mathf.Lerp(1.0f, 0.0f, t);
			Color aux = sumTxt.color;
			aux.a = alpha;
			sumTxt.color = aux;
			t += Time.unscaledDeltaTime / duration;
		}
	}

	void UpdateBarAndFinish()
	{
		resultScreen.DisableBar();
		// Disabling here makes DisableBar run only once.
		this.enabled = false;
	}

	private void GUI3DFinished(GUI3DOnTransitionEndEvent evt) 
	{
		currentState = AnimState.bar;
	}

	void OnDisable()
	{
		xpToSum.TransitionEndEvent -= new GUI3DTransition.OnTransitionEndEvent(GUI3DFinished);
	}
}
