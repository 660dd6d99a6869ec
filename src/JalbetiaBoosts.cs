/*
 * Tracks active boosts as a map from boost id to an expiry time string written in the invariant
 * culture, and converts that map to and from a flat Hashtable. Purchase and deactivation save the
 * player account through PlayerAccount's Save. BoostExpireTime drops a matching boost once its
 * expiry has passed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class BoostView
{
    public string id;

    public string timeExpire;

    public BoostView(string id, string timeExpire )
    {
        this.id = id;
        this.timeExpire = timeExpire;
    }
}


public class JalbetiaBoosts
{

	private Dictionary<string, string> enabledBoosts = new Dictionary<string, string>();
		
	public JalbetiaBoosts()
	{

	}

	public Hashtable Serialize()
	{
		Hashtable hashTable = new Hashtable();

		foreach (string boostId in enabledBoosts.Keys)
        {
            hashTable[boostId] = enabledBoosts[boostId];
        }

		return hashTable;
	}

	/// <summary>
	/// Merges the stored boosts into the current map without clearing it, overwriting entries that
	/// share an id.
	/// </summary>
	public void Deserialize (Hashtable ht)
	{
		if(ht.ContainsKey("jalbetiaBoosts"))
		{
			Hashtable derializedData = new Hashtable();

			derializedData = (Hashtable)ht["jalbetiaBoosts"];

			foreach(string boostId in derializedData.Keys)
			{
                enabledBoosts[boostId] = System.Convert.ToString(derializedData[boostId]);
			}
		}
	}

    public void BoostPruchased(string shopItemId, float duration)
    {
        ActivateBoost(shopItemId, duration);

        MonoBehaviorSingleton<PlayerAccount>.Instance.Save();
    }

    /// <summary>
    /// Time is in minutes. An existing boost is extended from its stored expiry, even one already
    /// past, so an expiry of 10:00 plus 30 gives 10:30. A new boost runs from the local time now.
    /// </summary>
    public void ActivateBoost(string boostId, float time)
    {
        if (enabledBoosts.ContainsKey(boostId))
        {
            System.DateTime dateTimeValue = System.Convert.ToDateTime(enabledBoosts[boostId], System.Globalization.CultureInfo.InvariantCulture);
            enabledBoosts[boostId] = dateTimeValue.AddMinutes(time).ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
        else
        {
            System.DateTime dateTimeValue = System.DateTime.Now.AddMinutes(time);
            enabledBoosts[boostId] = dateTimeValue.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    public void DeactivateBoost(string boostId)
    {
        if (enabledBoosts.ContainsKey(boostId))
        {
            enabledBoosts.Remove(boostId);

            MonoBehaviorSingleton<PlayerAccount>.Instance.Save();
        }
    }

    public string BoostExpireTime(string boostId, out string id)
    {
        foreach (string boost in enabledBoosts.Keys)
        {
	        // Matches on the text before the first 'x', so boostId "abc" matches the keys "abc"
	        // and "abcx2". The first match in enumeration order decides the result; an expired
	        // match is removed and saved, and empty is returned without checking other matches.
	        if (boost.Split('x')[0] == boostId)
            {
                System.DateTime expireDate = System.Convert.ToDateTime(enabledBoosts[boost], System.Globalization.CultureInfo.InvariantCulture);
                int result = System.DateTime.Compare(expireDate, System.DateTime.Now);

                if (result < 0)
                {
					DeactivateBoost(boost);
                    id = string.Empty;
					return string.Empty;
                }

	            id = boost;
				return enabledBoosts[boost];
			}
		}
		id = string.Empty;
		return string.Empty;
	}

    public List<BoostView> GetEnabledBoosts()
    {
        List<BoostView> list = new List<BoostView>();
        // Lists every stored boost with its expiry string, including any that have expired but
        // have not yet been removed by BoostExpireTime.
        foreach (string boost in enabledBoosts.Keys)
        {
            BoostView bv = new BoostView(boost, enabledBoosts[boost]);
            list.Add(bv);
        }
        return list;
    }

}
