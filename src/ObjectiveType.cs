/// <summary>
/// Kinds of mission objective, numbered from 0 in declared order.
/// </summary>
public enum ObjectiveType {
	CollectItem,
	Time,
	Distance,
	DefeatBoss
}
