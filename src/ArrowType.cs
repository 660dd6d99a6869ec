/// <summary>
/// The four directions, left, right, up and down.
/// </summary>
public enum ArrowType {
	Left,
	Right,
	Up,
	Down
}
