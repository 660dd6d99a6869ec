/// <summary>
/// Contract for handlers told about a FlowStates value through On.
/// </summary>
public interface ITutorialEvent {
	void On(FlowStates state);
}
