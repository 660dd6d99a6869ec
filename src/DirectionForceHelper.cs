/*
 * Maps a DirectionForce value to a world-axis vector by adding Unity's unit direction constants. A
 * single axis gives length 1, while a two-axis combination gives length about 1.414. Callers that
 * scale a force by the result therefore push harder on diagonals unless they normalize it.
 */
using UnityEngine;

public class DirectionForceHelper
{
	/// <summary>
	/// Values 1 to 6 are single axes and 7 to 18 pair two perpendicular axes; None is 0, so an
	/// unset field maps to no force.
	/// </summary>
	public enum DirectionForce
	{
		None = 0,
		Right = 1,
		Left = 2,
		Up = 3,
		Down = 4,
		Back = 5,
		Forward = 6,
		RightUp = 7,
		RightDown = 8,
		RightBack = 9,
		RightForward = 10,
		LeftUp = 11,
		LeftDown = 12,
		LeftBack = 13,
		LeftForward = 14,
		BackUp = 15,
		BackDown = 16,
		ForwardUp = 17,
		ForwardDown = 18
	}

    /// <summary>
    /// The private constructor keeps the type static-only, so GetDirectionForceVector is the only
    /// entry point.
    /// </summary>
    private DirectionForceHelper()
    {
    }

	public static Vector3 GetDirectionForceVector(DirectionForceHelper.DirectionForce diForce)
	{
		// Starting at zero means None, and any value outside the enum, falls through to a zero
		// vector.
		Vector3 toReturn = Vector3.zero;
		
		switch(diForce)
		{
		    case DirectionForce.None:
			    toReturn = Vector3.zero;
			    break;
		    case DirectionForce.Left:
			    toReturn = Vector3.left;
			    break;
		    case DirectionForce.Right:
			    toReturn = Vector3.right;
			    break;
		    case DirectionForce.Down:
			    toReturn = Vector3.down;
			    break;
		    case DirectionForce.Up:
			    toReturn = Vector3.up;
			    break;
		    case DirectionForce.Back:
			    toReturn = Vector3.back;
			    break;
		    case DirectionForce.Forward:
			    toReturn = Vector3.forward;
			    break;
		    case DirectionForce.RightDown:
			    // Sums are not normalized; for example, RightDown gives (1, -1, 0), whose
			    // magnitude is about 1.414.
			    toReturn = Vector3.down + Vector3.right;
			    break;
		    case DirectionForce.RightUp:
			    toReturn = Vector3.up + Vector3.right;
			    break;
		    case DirectionForce.RightBack:
			    toReturn = Vector3.back + Vector3.right;
			    break;
		    case DirectionForce.RightForward:
			    toReturn = Vector3.forward + Vector3.right;
			    break;
		    case DirectionForce.LeftDown:
			    toReturn = Vector3.down + Vector3.left;
			    break;
		    case DirectionForce.LeftUp:
			    toReturn = Vector3.up + Vector3.left;
			    break;
		    case DirectionForce.LeftBack:
			    toReturn = Vector3.back + Vector3.left;
			    break;
		    case DirectionForce.LeftForward:
			    toReturn = Vector3.forward + Vector3.left;
			    break;
		    case DirectionForce.BackDown:
			    toReturn = Vector3.down + Vector3.back;
			    break;
		    case DirectionForce.BackUp:
			    toReturn = Vector3.up + Vector3.back;
			    break;
		    case DirectionForce.ForwardDown:
			    toReturn = Vector3.down + Vector3.forward;
			    break;
		    case DirectionForce.ForwardUp:
			    toReturn = Vector3.up + Vector3.forward;
			    break;
        }

        return toReturn;
    }
}
