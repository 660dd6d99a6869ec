/*
 * Screen parameters carrying a display mode and an optional string id, set through three
 * constructors.
 */
using UnityEngine;

public class ScreenParameters : GUI3DScreenParameters
{
	public ScreenMode mode;
	public string id;

	public ScreenParameters(){}
	
	public ScreenParameters(ScreenMode mode)
	{
		this.mode = mode;
	}

	public ScreenParameters(ScreenMode mode, string id)
	{
		this.mode = mode;
		this.id = id;
	}
}
