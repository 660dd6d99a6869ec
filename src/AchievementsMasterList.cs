/// <summary>
/// The master list that holds AchievementsEntry rows.
/// </summary>
public class AchievementsMasterList : MasterList<AchievementsMasterList, AchievementsEntry> {
}
