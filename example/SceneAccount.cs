using System;
using UnityEngine;

public partial class Scene {

	// The account, its catalogs and save: the server that says the catalogs are ready, the
	// account, the character definitions, lives and boosts.
	partial void BuildAccount() {
		AddManager<EarthRushServer>();
		AddManager<PlayerAccount>();
		AddManager<JalbetiaDefinitionsManager>();
		AddManager<LivesManager>();
		AddManager<BoostManager>();
	}
}
