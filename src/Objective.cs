/// <summary>
/// One mission objective: reach Target of its type in a run (meters, seconds, pickups of
/// PickupType, or 1 for a defeated boss).
/// </summary>
public class Objective {
	public ObjectiveType Type;
	public PickupType PickupType;
	public int Target;

	public bool completed;
	public string Description;

	/// <summary>
	/// Progress of the running game, read from the score and the boss.
	/// </summary>
	public float currentProgress {
		get {
			switch (Type) {
			case ObjectiveType.CollectItem:
				return ScoreManager.Instance.GetCollectedCount(PickupType);
			case ObjectiveType.Time:
				return ScoreManager.Instance.GetTime();
			case ObjectiveType.Distance:
				return ScoreManager.Instance.Score;
			default:
				return BossGameManager.Instance.CurrentState == BossGameManager.State.Win ? 1 : 0;
			}
		}
	}

	public string Unit {
		get {
			string unitId = Type == ObjectiveType.Distance ? "Meters" : Type == ObjectiveType.Time ? "Seconds" : PickupType.ToString();
			return GUI3DLocalization.Instance.GetText("ObjectiveUnit", unitId, "!BAD_TEXT");
		}
	}

	/// <summary>
	/// Text id is the type, or "Collect" and the pickup for CollectItem; {0} is the target.
	/// </summary>
	public void LoadDescription() {
		string textId = Type == ObjectiveType.CollectItem ? "Collect" + PickupType : Type.ToString();
		Description = string.Format(GUI3DLocalization.Instance.GetText("Objectives", textId, "!BAD_TEXT"), Target);
	}
}
