/// <summary>
/// Counts a length of time down; Finished once it has run out.
/// </summary>
public class CounterTimer {
	private float remaining;

	public CounterTimer(float length) {
		remaining = length;
	}

	public bool Finished {
		get { return remaining <= 0; }
	}

	public void Update(float deltaTime) {
		remaining -= deltaTime;
	}

	public void ResetToLength(float length) {
		remaining = length;
	}
}
