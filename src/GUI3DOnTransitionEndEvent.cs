/// <summary>
/// Argument of GUI3DTransition.TransitionEndEvent.
/// </summary>
public class GUI3DOnTransitionEndEvent {
}
