/// <summary>
/// Base of the parameters a transition hands to the screen it shows.
/// </summary>
public class GUI3DScreenParameters {
}
