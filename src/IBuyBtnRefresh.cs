/// <summary>
/// Contract for objects redrawn through a parameterless Refresh call.
/// </summary>
public interface IBuyBtnRefresh {
	void Refresh();
}
