/*
 * Stores one mission's id and whether its primary and secondary objectives are met, and converts
 * them to and from a Hashtable using the same three keys in both directions.
 */
using UnityEngine;
using System.Collections;

public class MissionProgress 
{
	// Unique identifier of the mission
	private int id;

    //primary objective
    private bool primaryObjective = false;

    //secondary objective
    private bool secondaryObjective = false;
	
	public MissionProgress()
	{
		
	}

	public int Id
	{
		get{return id;}
		set{id=value;}
	}

    public bool PrimaryObjective
    {
        get { return primaryObjective; }
        set { primaryObjective=value; }
    }

    public bool SecondaryObjective
    {
        get { return secondaryObjective; }
        set { secondaryObjective= value; }
    }

	public Hashtable Serialize()
	{
		Hashtable hashTable = new Hashtable();

		hashTable["id"] = id;
        hashTable["primaryObjective"] = primaryObjective;
        hashTable["secondaryObjective"] = secondaryObjective;

        return hashTable;
	}

	/// <summary>
	/// Each key is optional, so a missing one keeps the current value, which for both objectives on
	/// a new object is false.
	/// </summary>
	public void Deserialize (Hashtable ht)
	{
		if(ht.ContainsKey("id"))
        {
            id = System.Convert.ToInt32(ht["id"]);
        }

        if(ht.ContainsKey("primaryObjective"))
        {
            primaryObjective = System.Convert.ToBoolean(ht["primaryObjective"]);
        }

        if (ht.ContainsKey("secondaryObjective"))
        {
            secondaryObjective = System.Convert.ToBoolean(ht["secondaryObjective"]);
        }
	}
}
