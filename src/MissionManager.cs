using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;

/// <summary>
/// Locations and their missions (Data/Missions.json), the mission being played and the results of
/// its objectives.
/// </summary>
public class MissionManager : MonoBehaviorSingleton<MissionManager> {
	private List<Location> locations;
	private Mission currentMission;

	public bool primaryAlreadyDone;
	public bool bothObjectivesDone;
	public bool primaryObjectCompleted;
	public bool secondaryObjectCompleted;

	/// <summary>
	/// Loaded on first use; a mission's Id is its index in its location.
	/// </summary>
	public List<Location> Locations {
		get {
			if (locations == null) {
				JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
				options.Converters.Add(new JsonStringEnumConverter());
				locations = JsonSerializer.Deserialize<List<Location>>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", "Missions.json")), options);
				foreach (Location location in locations) {
					for (int i = 0; i < location.Missions.Count; i++) {
						location.Missions[i].Id = i;
					}
				}
			}
			return locations;
		}
	}

	/// <summary>
	/// Set by GameLogic when a run starts (null for survival). The objectives take their saved
	/// states in the actual location, so the checks after the run count only new completions.
	/// </summary>
	public Mission CurrentMission {
		get { return currentMission; }
		set {
			currentMission = value;
			primaryObjectCompleted = false;
			secondaryObjectCompleted = false;
			primaryAlreadyDone = false;
			bothObjectivesDone = false;
			if (value != null) {
				PlayerAccount account = PlayerAccount.Instance;
				int locationId = account.playerSettings.ActualLocationID;
				value.PrimaryObjective.completed = account.GetMissionPrimaryObjectiveState(locationId, value.Id);
				value.SecondaryObjective.completed = account.GetMissionSecondaryObjectiveState(locationId, value.Id);
				primaryAlreadyDone = value.PrimaryObjective.completed;
				bothObjectivesDone = primaryAlreadyDone && value.SecondaryObjective.completed;
			}
		}
	}

	public bool CheckPrimaryObjectives() {
		primaryObjectCompleted = !primaryAlreadyDone && currentMission.CheckPrimaryObjective();
		return primaryObjectCompleted;
	}

	public bool CheckSecondaryObjectives() {
		secondaryObjectCompleted = !currentMission.SecondaryObjective.completed && currentMission.CheckSecondaryObjective();
		return secondaryObjectCompleted;
	}
}
