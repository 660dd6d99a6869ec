/// <summary>
/// Base of the parameters ShowPopup hands to OnPopupInit.
/// </summary>
public class GUI3DPopupParameters {
}
