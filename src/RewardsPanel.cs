/*
 * Shows an objective's rewards: soft cash rewards fill the money item, and every other reward type
 * fills the life item.
 */
using UnityEngine;
using System.Collections.Generic;

public class RewardsPanel : MonoBehaviour {

	public GameObject life;
	public GameObject money;
	public GUI3DText lifeText;
	public GUI3DText moneyText;
	public GameObject lifeAlpha;
	public GameObject moneyAlpha;
	
	/// <summary>
	/// Items are only switched on, never off, so a later reward of the same kind overwrites the
	/// shown count. The alpha overlays appear only for completed rewards and only when assigned.
	/// </summary>
	public void SetRewards(List<Reward> rewards, bool completed = false)
	{
		foreach (Reward reward in rewards)
		{
			if (reward.Type == RewardType.SoftCash) 
			{
				money.SetActive (true);
				moneyText.SetTags (reward.Count);
				
				if(completed && moneyAlpha)
				{
					moneyAlpha.SetActive (true);
				}
			} 
			else 
			{
				life.SetActive (true);
				lifeText.SetTags (reward.Count);
				
				if(completed && lifeAlpha)
				{
					lifeAlpha.SetActive (true);
				}
			}
		}	
	}
}
