/*
 * Each subclass passes itself as TList, so every subclass gets its own static instance; entries
 * deserialize with public fields included and enums written as names.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;


/// <summary>
/// A catalog read on first use from Data/&lt;list class name&gt;.json: an object of entries by id,
/// kept in file order.
/// </summary>
public class MasterList<TList, TEntry> where TList : MasterList<TList, TEntry>, new() {

	static TList instance;
	Dictionary<string, TEntry> entries = new Dictionary<string, TEntry>();
	List<string> keys = new List<string>();

	public static TList Instance {
		get {
			// instance is assigned only after Load returns, so a missing or malformed file throws
			// from this getter and the next access tries again.
			if(instance == null) {
				TList list = new TList();
				list.Load(Path.Combine(AppContext.BaseDirectory, "Data", typeof(TList).Name + ".json"));
				instance = list;
			}
			return instance;
		}
	}

	void Load(string path) {
		JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
		options.Converters.Add(new JsonStringEnumConverter());
		using(JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path))) {
			foreach(JsonProperty entry in doc.RootElement.EnumerateObject()) {
				keys.Add(entry.Name);
				entries[entry.Name] = entry.Value.Deserialize<TEntry>(options);
			}
		}
	}

	public List<string> GetEntriesKeys() {
		// A copy, so callers may sort or trim it without changing the catalog's order.
		return new List<string>(keys);
	}

	public TEntry GetEntryById(string id) {
		TEntry entry;
		// An unknown id leaves entry at default(TEntry), null for the class rows used here,
		// instead of throwing.
		entries.TryGetValue(id, out entry);
		return entry;
	}
}
