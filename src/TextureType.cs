/// <summary>
/// Texture groups Items (0) and MissionList (1).
/// </summary>
public enum TextureType {
	Items,
	MissionList
}
