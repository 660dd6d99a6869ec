/// <summary>
/// A screen that receives its parameters in OnGui3DInit; without any it gets a new T.
/// </summary>
public class GUI3DScreenWithParameters<T> : GUI3D where T : GUI3DScreenParameters, new() {

	protected override void Init(GUI3DScreenParameters parameters) {
		OnGui3DInit(parameters as T ?? new T());
	}

	protected virtual void OnGui3DInit(T parameters) {
	}
}
