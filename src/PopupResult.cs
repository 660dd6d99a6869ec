/// <summary>
/// How a popup was closed. Popups have one accept button, which some callers read as Ok and others
/// as Yes, so both names are one value.
/// </summary>
public enum PopupResult {
	Yes,
	Ok = Yes,
	No,
	Cancel
}
