using System.Collections.Generic;
using System.Linq;

/// <summary>
/// One achievement: its progress against the list's total and the rule of its type.
/// </summary>
public class Achievement {

	public AchievementsType type;
	public int current;
	public int total;
	public bool done;
	public SocialManagerKeys keys;

	public Achievement(string keyAndroid, string keyiTunes, AchievementsType type, int total) {
		keys = new SocialManagerKeys(keyAndroid);
		this.type = type;
		this.total = total;
	}

	/// <summary>
	/// Accumulated types pass their running total; direct types pass 0 and read this run's value.
	/// </summary>
	public void CheckAchievement(float value) {
		switch(type) {
		case AchievementsType.MetersDirectly:
			value = ScoreManager.Instance.Score;
			break;
		case AchievementsType.BallionsDirectly:
			value = ScoreManager.Instance.GetCollectedCount(PickupType.SoftCash);
			break;
		case AchievementsType.MonssisDirectly:
			value = ScoreManager.Instance.GetCollectedCountMonssis();
			break;
		}
		Reach((int)value);
	}

	public void CheckLocation() {
		Reach(PlayerAccount.Instance.GetLocationsUnlocked());
	}

	/// <summary>
	/// Counts the combos reached: the total is how many.
	/// </summary>
	public void CheckCombo() {
		Reach(ComboManager.Instance.isOnCombo ? current + 1 : current);
	}

	public void CheckCardsCount() {
		Reach(PlayerAccount.Instance.GetCharactersCount());
	}

	public void CheckPowerUp() {
		Reach(PlayerAccount.Instance.GetPowerUpLevel(type.ToString()));
	}

	public void CheckSideQuest() {
		Reach(PlayerAccount.Instance.playerGameState.sideQuestAcum);
	}

	/// <summary>
	/// The total is the rarity to own (0 Normal, 1 Rare, ...).
	/// </summary>
	public void CheckCardRarity() {
		Reach(Characters.Select(c => (int)c.jalbetiaDefinition.rarity).DefaultIfEmpty(0).Max());
	}

	public void CheckCharacterFinished() {
		Reach(Characters.Count(c => c.CharacterFinished));
	}

	public void CheckJalbetiaCapped() {
		Reach(Characters.Count(c => c.IsCapped));
	}

	public void CheckJalbetiaRank() {
		Reach(Characters.Select(c => c.Rank).DefaultIfEmpty(0).Max());
	}

	static IEnumerable<CharacterProgress> Characters {
		get { return PlayerAccount.Instance.characterProgress.Values; }
	}

	void Reach(int value) {
		current = value;
		if(current >= total) {
			done = true;
		}
	}
}
