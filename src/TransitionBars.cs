/*
 * Fades in one XP breakdown bar and slides it up 6 units over 0.4 seconds of unscaled time, then
 * disables itself, which is the signal ResultsAnimationsController polls for.
 */
using UnityEngine;
using UnityEngine.UI;

public class TransitionBars : MonoBehaviour 
{
	public Image myImage;
	public GUI3DText myDescription;
	public GUI3DText myAmount;

	private RectTransform myRectT;
	private float startPosY;
	private float finalPosY;
	
	private float t=0.0f;
	private float alpha;
	private float duration = 0.4f;
	
	/// <summary>
	/// Awake runs even while the component is disabled, so the bar is hidden and lowered before it
	/// is enabled.
	/// </summary>
	void Awake()
	{
		myImage.color = SetAlphaZero (myImage.color);
		myDescription.color = SetAlphaZero (myDescription.color);
		myAmount.color = SetAlphaZero (myAmount.color);

		myRectT = GetComponent<RectTransform>();
		finalPosY = myRectT.anchoredPosition.y;
		startPosY = myRectT.anchoredPosition.y-6;

		Vector3 auxiliar = myRectT.anchoredPosition;
		auxiliar.y = startPosY;
		myRectT.anchoredPosition = auxiliar;
	}
	 
	void Update()
	{
		alpha = Mathf.Lerp(0.0f, 1.0f, t);
		myImage.color = SetAlpha (myImage.color);
		myDescription.color = SetAlpha (myDescription.color);
		myAmount.color = SetAlpha (myAmount.color);

		float auxiliar = Mathf.Lerp(startPosY, finalPosY, t);
		Vector3 anchorAuxiliar = myRectT.anchoredPosition;
		anchorAuxiliar.y = auxiliar;
		myRectT.anchoredPosition = anchorAuxiliar;

		
		// Lerp clamps t, so the frame after t reaches 1 draws full alpha and the final position
		// before the component disables itself.
		if(t < 1.0f) 
		{
			t += Time.unscaledDeltaTime/duration;
		}
		else 
		{
			this.enabled = false;
		}
	}

	Color SetAlphaZero(Color aux)
	{
		Color newColor = aux;
		newColor.a = 0.0f;
		return newColor;
	}

	Color SetAlpha(Color col)
	{
		Color newColor = col;
		newColor.a = alpha;
		return newColor;
	}
}
