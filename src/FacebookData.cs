/*
 * Holds a set of profile fields with empty or zero defaults and copies them to and from a
 * Hashtable. Serialize returns a flat table of the ten fields. Deserialize instead expects a
 * parent table and reads that flat table from its "facebookData" key, so a round trip works only
 * if the caller stores the serialized table under that key.
 */
using System;
using System.Collections;


public class FacebookData
{
	private int minAge = 0;
	private int maxAge = 0;
	private int timezone = 0;
	private bool verified = false;
	private String name = String.Empty;
	private String link = String.Empty;
	private String gender = String.Empty;
	private String locale = String.Empty;
	private String hometown = String.Empty;
	private String userId = String.Empty;
	
	public FacebookData()
	{
		
	}

	public int MinAge
	{
		get { return minAge; }
		set {minAge=value;}
	}

	public int MaxAge
	{
		get { return maxAge; }
		set {maxAge=value;}
	}

	public int Timezone
	{
		get { return timezone; }
		set {timezone=value;}
	}

	public String Name
	{
		get { return name; }
		set {name=value;}
	}

	public String Link
	{
		get { return link; }
		set {link=value;}
	}

	public String Gender
	{
		get { return gender; }
		set {gender=value;}
	}

	public String Locale
	{
		get { return locale; }
		set {locale=value;}
	}

	public String Hometown
	{
		get { return hometown; }
		set {hometown=value;}
	}

	public bool Verified
	{
		get { return verified; }
		set {verified = value;}
	}

	public String UserId
	{
		get { return userId; }
		set {userId = value;}
	}

	public Hashtable Serialize()
	{
		Hashtable hashTable = new Hashtable();
		hashTable["userId"] = userId;
		hashTable["minAge"] = minAge;
		hashTable["maxAge"] = maxAge;
		hashTable["timezone"] = timezone;
		hashTable["name"] = name;
		hashTable["link"] = link;
		hashTable["gender"] = gender;
		hashTable["locale"] = locale;
		hashTable["hometown"] = hometown;
		hashTable["verified"] = verified;

		return hashTable;
	}

	public void Deserialize (Hashtable ht)
	{
		// Without the "facebookData" key nothing changes; inside it, each field is set only when
		// its own key exists, so missing keys keep their prior values.
		if(ht.ContainsKey("facebookData"))
		{
			Hashtable deserializedData = (Hashtable)ht["facebookData"];

			if(deserializedData.ContainsKey("userId"))
			{
				// Here the value is cast, so it must be a string or null; the text fields below go
				// through Convert.ToString instead and accept any type.
				userId = (String)deserializedData["userId"];
			}

			if (deserializedData.ContainsKey("minAge"))
			{
				// Convert.ToInt32 also accepts other numeric types, such as a long produced by a
				// parser.
				minAge = Convert.ToInt32(deserializedData["minAge"]);
			}
			
			if (deserializedData.ContainsKey("maxAge"))
			{
				maxAge = Convert.ToInt32(deserializedData["maxAge"]);
			}

			if (deserializedData.ContainsKey("timezone"))
			{
				timezone = Convert.ToInt32(deserializedData["timezone"]);
			}
			
			if (deserializedData.ContainsKey("name"))
			{
				name = Convert.ToString(deserializedData["name"]);
			}

			if (deserializedData.ContainsKey("link"))
			{
				link = Convert.ToString(deserializedData["link"]);
			}
			
			if (deserializedData.ContainsKey("gender"))
			{
				gender =  Convert.ToString(deserializedData["gender"]);
			}

			if (deserializedData.ContainsKey("locale"))
			{
				locale =  Convert.ToString(deserializedData["locale"]);
			}
			
			if (deserializedData.ContainsKey("hometown"))
			{
				hometown = Convert.ToString(deserializedData["hometown"]);
			}

			if (deserializedData.ContainsKey("verified"))
			{
				// Convert.ToBoolean accepts a bool or a string such as "True", so either form
				// stored under "verified" loads.
				verified = Convert.ToBoolean(deserializedData["verified"]);
			}
		}
	}
}
