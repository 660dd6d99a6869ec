/*
 * Builds two lookup tables from the Jalbetia master list: definitions keyed by the type's integer
 * value, and lists of types grouped by rarity. On Initialize, if a GameServer is available, this
 * registers for the server's catalog callback, which is expected to call InitCatalogs. Lookups go
 * through GetJalbetiaDefinition, which falls back to id 0 for unknown ids.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public struct JalbetiaDefinition
{
    public JalbetiaTypes jalbetiaType;
    public RarityTypes rarity;
    public string MeshName;

    public JalbetiaDefinition(JalbetiaTypes type, RarityTypes rarity, string meshName) {
        this.jalbetiaType = type;
        this.rarity = rarity;
        MeshName = meshName;
    }
}

public class JalbetiaDefinitionsManager : MonoBehaviorSingleton<JalbetiaDefinitionsManager>, IInitCatalogs 
{
    /// <summary>
    /// Keyed by (int)JalbetiaTypes, so a type and its integer form give the same entry.
    /// </summary>
    public Dictionary<int, JalbetiaDefinition> jalbetiaDefinitionsDict = new Dictionary<int, JalbetiaDefinition>();
    /// <summary>
    /// Each list holds types in the order the master list returns its keys.
    /// </summary>
    public Dictionary<RarityTypes , List<JalbetiaTypes>> jalbetiaPerRarity = new Dictionary<RarityTypes, List<JalbetiaTypes>>();

    protected override void Initialize()
    {
        base.Initialize();
        // Without a GameServer, no callback is registered here, and the tables stay empty unless
        // InitCatalogs is called elsewhere.
        if(MonoBehaviorSingleton<GameServer>.IsAvailable()) {
            ((EarthRushServer)GameServer.Instance).RegisterInitCatalogsCallback(this);
        }
    }

    public void InitCatalogs()
    {
        // Both tables are rebuilt, so a second InitCatalogs call does not add every type again.
        jalbetiaDefinitionsDict = new Dictionary<int, JalbetiaDefinition>() ;
        jalbetiaPerRarity = new Dictionary<RarityTypes, List<JalbetiaTypes>>();

        List<string> keys = MasterList<JalbetiaMasterList, JalbetiaEntry>.Instance.GetEntriesKeys();

        foreach(string key in keys) {
            JalbetiaEntry entry = MasterList<JalbetiaMasterList, JalbetiaEntry>.Instance.GetEntryById(key);

            // Dictionary.Add throws if two entries share a Type.
            jalbetiaDefinitionsDict.Add((int)entry.Type, new JalbetiaDefinition(entry.Type, entry.Rarity, entry.Prefab));

            // A rarity's list is created on its first entry.
            if(!jalbetiaPerRarity.ContainsKey(entry.Rarity)) {
                List<JalbetiaTypes> messisList = new List<JalbetiaTypes>();
                jalbetiaPerRarity.Add(entry.Rarity, messisList);
            }

            jalbetiaPerRarity[entry.Rarity].Add(entry.Type);
        }      
    }

    public JalbetiaDefinition GetJalbetiaDefinition(JalbetiaTypes jalbetiaType) {
        return GetJalbetiaDefinition((int)jalbetiaType);
    }

    public JalbetiaDefinition GetJalbetiaDefinition(int id)
    {
        if(jalbetiaDefinitionsDict.ContainsKey(id))
        {
            return jalbetiaDefinitionsDict[id];
        }

        Debug.LogWarning("JalbetiaDefinitionsManager: returning default Jalbetia Definition");
        // This requires an entry with id 0; otherwise the indexer throws KeyNotFoundException.
        return jalbetiaDefinitionsDict[0];
    }
}
