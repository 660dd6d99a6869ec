/*
 * A location as a list of its missions, empty when created.
 */
using System.Collections.Generic;

public class Location {
	public List<Mission> Missions = new List<Mission>();
}
