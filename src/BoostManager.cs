/*
 * Tracks timed coin and XP boosts during a run. StartGame resets the multipliers, loads the
 * current character's enabled boosts and sets each multiplier from a rank-keyed master-list entry.
 * In the InGame state, Update calls CheckBoostsState, which about once a second drops expired
 * boosts and shows a popup, and it snapshots the run's XP and coin totals while a boost is active.
 * CoinsWhileBoost and XpWhileBoost return the bonus above those totals.
 */
using System.Collections.Generic;
using System;

public class BoostManager : MonoBehaviorSingleton<BoostManager> {

	private float xpGainedWhileBoost = 0;
	private int coinsCollectedWhileBoost = 0;
	private List<BoostView> enabledBoosts = new List<BoostView>();
	private float multiplerXP = 1f;
	private float multiplierCoin = 1f;
    private bool xpBoostActivated = false;
    private bool coinBoostActivated = false;
	private bool enableChecking = false;
	/// <summary>
	/// Countdown in unscaled seconds; CheckBoostsState acts when it reaches zero and then resets it
	/// to one.
	/// </summary>
	private float intervalChecking = 1f;

    public float MultiplierXP
    {
        get {
			return multiplerXP;
        }
    }

	public void StartGame()
	{
        multiplerXP = 1f;
        multiplierCoin = 1f;
        intervalChecking = 1f;
        xpGainedWhileBoost = 0;
        coinsCollectedWhileBoost = 0;
        enabledBoosts = PlayerAccount.Instance.GetActualCharacter().jalbetiaBoosts.GetEnabledBoosts();
        // This runs before the loop below, so with no enabled boosts it clears enableChecking and
        // nothing sets it back.
        CheckBoostsState();

            int rankSelected= PlayerAccount.Instance.GetActualCharacter().Rank;
            // For rank 2 the coin entry id is "Rank02_01_Coins".
            string idMasterList = "Rank0" + rankSelected + "_01_";

            foreach (BoostView boost in enabledBoosts)
            {
                enableChecking = true;
                if (boost.id == ShopItemType.BoostCoin.ToString())
                {
                    // An entry multiplier of 0.5 gives 1.5; a second boost of the same type
                    // overwrites the value rather than adding to it.
                    multiplierCoin = 1 +  MasterList<BoostCoinMasterList, BoostCoinEntry>.Instance.GetEntryById(idMasterList + "Coins").Multiplier;
                }
                else if (boost.id == ShopItemType.BoostXP.ToString())
                {
                    multiplerXP = 1 +  MasterList<BoostXPMasterList, BoostXPEntry>.Instance.GetEntryById(idMasterList + "XP").Multiplier;
                }
            }

            xpBoostActivated = multiplerXP > 1f;
            coinBoostActivated = multiplierCoin > 1f;
	}

    public int CoinsWhileBoost
    {
        get
        {
            // Computed in decimal and rounded up: 7 coins at 1.5 give 10.5 - 7 = 3.5, reported as
            // 4 bonus coins.
            return (int)Math.Ceiling(coinsCollectedWhileBoost * (decimal)multiplierCoin - coinsCollectedWhileBoost);
        }
    }
    public float XpWhileBoost
    {
        get
        {
            return xpGainedWhileBoost * multiplerXP - xpGainedWhileBoost;
        }
    }
    
    
	private void Update()
	{
		if(MonoBehaviorSingleton<GameLogic>.IsAvailable() && MonoBehaviorSingleton<GameLogic>.Instance.CurrentState == GameLogic.GameState.InGame)
		{
			if(enableChecking)
			{
				CheckBoostsState();
				if(xpBoostActivated)
				{
					// Overwrites with the run total, so once the flag clears the value freezes at
					// the last snapshot.
					xpGainedWhileBoost = ScoreManager.Instance.XpPlaying();
				}
				if(coinBoostActivated)
				{
					coinsCollectedWhileBoost = ScoreManager.Instance.GetCollectedCount(PickupType.SoftCash);
                }
            }
        }
	}

	private void CheckBoostsState()
	{
		intervalChecking -= UnityEngine.Time.unscaledDeltaTime;
		if(intervalChecking <= 0f)
		{
			intervalChecking = 1f;
            // Expired boosts are removed after the loop, since changing enabledBoosts inside its
            // foreach would throw.
            List<BoostView> boostsExpired = new List<BoostView>();
			foreach(BoostView boost in enabledBoosts)
			{
				// timeExpire is stored as invariant text and compared with local time.
				DateTime timeExpire = Convert.ToDateTime(boost.timeExpire, System.Globalization.CultureInfo.InvariantCulture);
				if (DateTime.Compare(timeExpire, DateTime.Now) < 0)
				{
                    boostsExpired.Add(boost);
                    PlayerAccount.Instance.GetActualCharacter().jalbetiaBoosts.DeactivateBoost(boost.id);
					
					// Only the text before the first lowercase 'x' is compared with the boost type
					// name.
					if(boost.id.ToString().Split ('x')[0] == ShopItemType.BoostCoin.ToString())
					{
                        coinBoostActivated = false;
						string boostEndedCoinsTxt = GUI3DLocalization.Instance.GetText("BoostFinishedPopUp", "CoinBoostTxt", "!BAD_TEXT!");
						GUI3DPopupManager.Instance.ShowPopup("BoostFinished", boostEndedCoinsTxt);
					}
					else if(boost.id.ToString().Split ('x')[0] == ShopItemType.BoostXP.ToString())
					{
                        xpBoostActivated = false;
						string boostEndedXpTxt = GUI3DLocalization.Instance.GetText("BoostFinishedPopUp", "XPBoostTxt", "!BAD_TEXT!");
				        GUI3DPopupManager.Instance.ShowPopup("BoostFinished", boostEndedXpTxt);
					}
				}
			}
            foreach (BoostView boostToRemove in boostsExpired)
            {
                enabledBoosts.Remove(boostToRemove);
            } 
		}
		if(enabledBoosts.Count == 0)
		{
			enableChecking = false;
		}
	}
	
}
