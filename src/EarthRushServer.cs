using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Says when the catalogs are ready: in its first Update, after every Start, and then calls each
/// registered IInitCatalogs; one registered later is called at once.
/// </summary>
public class EarthRushServer : GameServer {

	bool isReady = false;
	List<IInitCatalogs> initCatalogsCallbacks = new List<IInitCatalogs>();

	public bool IsReady { get {return isReady;} }

	public void RegisterInitCatalogsCallback(IInitCatalogs callback) {
		if(isReady) {
			callback.InitCatalogs();
		} else {
			initCatalogsCallbacks.Add(callback);
		}
	}

	void Update() {
		if(!isReady) {
			isReady = true;
			foreach(IInitCatalogs callback in initCatalogsCallbacks) {
				callback.InitCatalogs();
			}
			initCatalogsCallbacks.Clear();
		}
	}
}
