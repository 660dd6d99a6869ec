/// <summary>
/// What a screen is opened for: None by default, Cash for the shop's gems, MissionDetails when a
/// screen is opened from the mission details.
/// </summary>
public enum ScreenMode {
	None,
	Cash,
	MissionDetails
}
