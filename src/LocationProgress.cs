/*
 * Holds a location's id, its last played mission id and its missions keyed by mission id, and
 * converts them to and from a Hashtable. Missions are stored as an ArrayList of MissionProgress
 * tables.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LocationProgress 
{

	// Unique identifier of the location
	private int id;
	
	// Last played mission Id in the location
	public int lastMissionIdPlayed;

	// List of the mission in this location
	public Dictionary<int,MissionProgress>  Missions = new Dictionary<int, MissionProgress>();

    public LocationProgress()
    {
        
    }
	public int Id
	{
		get{return id;}
		set{id=value;}
	}

	/// <summary>
	/// Returns null when the location has no entry for that mission id.
	/// </summary>
	public MissionProgress GetMissionProgress(int id)
	{
		if (Missions.ContainsKey(id))
        {
            return Missions[id];
        }
		return null;
	}

	public Hashtable Serialize()
	{
		Hashtable hashTable = new Hashtable();

		hashTable["id"] = id;
		hashTable["lastMissionIdPlayed"] = lastMissionIdPlayed;
		
		ArrayList missionsHashList = new ArrayList();
		foreach (int missionId in Missions.Keys)
		{
			missionsHashList.Add((Missions[missionId].Serialize()));
		}
		
		hashTable["Missions"] = missionsHashList;

		return hashTable;
	}

	public void Deserialize (Hashtable ht)
	{
       if(ht.ContainsKey("id"))
        {
            id = System.Convert.ToInt32(ht["id"]);
        }

        if (ht.ContainsKey("lastMissionIdPlayed"))
        {
            lastMissionIdPlayed = System.Convert.ToInt32(ht["lastMissionIdPlayed"]);
        }
		
		// Clearing first makes loading replace the missions rather than merge them; Add then
		// throws if two stored missions share an id.
		Missions.Clear();
		if(ht.ContainsKey("Missions"))
		{
			ArrayList missionsHashList = ht["Missions"] as ArrayList;
			
			foreach (Hashtable hashtable in missionsHashList)
			{
				MissionProgress missionProgress = new MissionProgress();
				missionProgress.Deserialize(hashtable);
				Missions.Add(missionProgress.Id,missionProgress);
			}
		}
	}
}
