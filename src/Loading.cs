/// <summary>
/// Global flag, false until some code sets MainSceneLoaded.
/// </summary>
public static class Loading {

	public static bool MainSceneLoaded;
}
