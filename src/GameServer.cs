using UnityEngine;


/// <summary>
/// Base of the game's server client; the scene holds one subclass of it.
/// </summary>
public class GameServer : MonoBehaviorSingleton<GameServer> {
}
