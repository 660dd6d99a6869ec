/*
 * Holds one character's saved progress (level, rank, xp, level cap, card counts, flags, definition
 * and boosts) and converts it to and from a Hashtable. Serialize writes every field, plus the
 * definition's jalbetiaType as an int and the boosts' own table. Deserialize reads the same keys
 * back, and each key is optional, so a missing key keeps the value the object already has. On load
 * the definition is looked up again through JalbetiaDefinitionsManager rather than stored whole.
 */
using UnityEngine;
using System.Collections;


public class CharacterProgress 
{

	// Unique identifier of the character
	private int id;

	// Character level
	private int level = 1;
	
	// Character rank
	private int rank = 1;
	
	// Character xp
	private int xP=0;
	
	// Character max level
	private int levelCap = 20;

    private bool isCapped = false;

    // If character is finished
    private bool characterFinished = false;
	
	// Number of cards the player has of a character
	private int cardsCount = 1;

    private bool maxCardsNeeded = false;

    // Cards that the character needs until evolution
    private int totalCardsCount = 0;
	
	/// <summary>
	/// Must be set before Serialize, which reads its jalbetiaType. On load it is looked up by that
	/// stored int.
	/// </summary>
	public JalbetiaDefinition jalbetiaDefinition;


	/// <summary>
	/// Created with the object, so Serialize and Deserialize can call into it without a null check;
	/// its data travels as a nested table under the "jalbetiaBoosts" key.
	/// </summary>
	public JalbetiaBoosts jalbetiaBoosts = new JalbetiaBoosts();
	public CharacterProgress()
	{

	}

	public int Id
	{
		get{ return id;}	
		set{ id=value;}
	}

	public  int Level
	{
		get{return level;}
		set{level=value;}
	}

	public int Rank
	{
		get{return rank;}
		set{rank=value;}
	}
	public int XP
	{
		get{return xP;}
		set{xP=value;}
	}
	
	public int LevelCap
	{
		get{return levelCap;}
		set{levelCap=value;}
		
	}

    public bool IsCapped
    {
        get { return isCapped; }
        set { isCapped = value; }
    }

    public bool CharacterFinished
    {
        get { return characterFinished; }
        set { characterFinished = value; }
    }

    public int CardsCount {
		get { return cardsCount; }
		set { cardsCount=value;}
	}

    public bool MaxCardsNeeded
    {
        get { return maxCardsNeeded; }
        set {maxCardsNeeded=value; }
    }

    public int TotalCardsCount
    {
        get { return totalCardsCount; }
        set { totalCardsCount =value; }
    }

    public Hashtable Serialize()
    {
        Hashtable ht = new Hashtable();

        ht["id"] = id;
        ht["level"] = level;
        // Rank is stored under the key "range", and Deserialize reads that same key, so the two
        // must change together.
        ht["range"] = rank;
        ht["xP"] = xP;
        ht["levelCap"]=levelCap;
        ht["isCapped"] = isCapped;
        ht["characterFinished"] = characterFinished;
        ht["jalbetiaDefinition"] = (int)jalbetiaDefinition.jalbetiaType;
        ht["cardsCount"] = cardsCount;
        ht["maxCardsNeeded"] = maxCardsNeeded;
        ht["totalCardsCount"] = totalCardsCount;

        ht["jalbetiaBoosts"] = jalbetiaBoosts.Serialize();

        return ht;
    }

    /// <summary>
    /// Convert.ToInt32 and Convert.ToBoolean accept any convertible boxed value, so numbers stored
    /// as another numeric type still load. Keys absent from the table leave fields at their current
    /// values; on a fresh object, for example, level stays 1 and levelCap stays 20.
    /// </summary>
    public void Deserialize(Hashtable ht)
    {
        if(ht.ContainsKey("id"))
        {
            id = System.Convert.ToInt32(ht["id"]);
        }

        if (ht.ContainsKey("level"))
        {
            level=System.Convert.ToInt32(ht["level"]);
        }

        if (ht.ContainsKey("range"))
        {
            rank = System.Convert.ToInt32(ht["range"]);
        }

        if (ht.ContainsKey("xP"))
        {
            xP = System.Convert.ToInt32(ht["xP"]);
        }

        if (ht.ContainsKey("levelCap"))
        {
			levelCap=System.Convert.ToInt32(ht["levelCap"]);
        }

        if (ht.ContainsKey("isCapped"))
        {
            isCapped = System.Convert.ToBoolean(ht["isCapped"]);
        }

        if (ht.ContainsKey("characterFinished"))
        {
            characterFinished = System.Convert.ToBoolean(ht["characterFinished"]);
        }
		
		if (ht.ContainsKey("jalbetiaDefinition"))
		{
			// Replaces the definition with the manager's entry for the stored int, which is the
			// same value Serialize took from jalbetiaType.
			jalbetiaDefinition = MonoBehaviorSingleton<JalbetiaDefinitionsManager>.Instance.GetJalbetiaDefinition(System.Convert.ToInt32(ht["jalbetiaDefinition"]));
		}
		
		if (ht.ContainsKey("cardsCount"))
		{
			cardsCount=System.Convert.ToInt32(ht["cardsCount"]);
		}
		if (ht.ContainsKey("maxCardsNeeded"))
		{
			maxCardsNeeded=System.Convert.ToBoolean(ht["maxCardsNeeded"]);
		}
		
		if (ht.ContainsKey("totalCardsCount"))
		{
			totalCardsCount=System.Convert.ToInt32(ht["totalCardsCount"]);
		}

		// The whole table is passed on because JalbetiaBoosts.Deserialize looks up the "jalbetiaBoosts"
		// key itself.
		if(ht.ContainsKey("jalbetiaBoosts"))
		{
			jalbetiaBoosts.Deserialize(ht);
		}
	}
}
