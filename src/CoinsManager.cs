/*
 * Keeps a pool of coin objects and tracks the coins in play, so the player's pickups can be found
 * by a short forward scan. CreateCoin takes a coin from the pool, or instantiates one, and queues
 * it as pending. LateUpdate moves pending coins into a list sorted by z once a few frames pass
 * with no new coins, then tests the player against that list. DestroyCoin and Reset take coins out
 * of either list and return them to the pool when pooling is on.
 */
using UnityEngine;
using System.Collections.Generic;

public class CoinsManager : MonoBehaviorSingleton<CoinsManager>
{
	public const float Separation = 5.0f;
	public const float SidesLanesFactor = 2.0f;
	public const float DefaultHeight = 1.0f;

	// If Pooleable this variable is the first creation
	public int PrecreateCount = 50;
	private bool Pooleable = true;
	public GameObject CoinPrefab;

	List<GameObject> coins = new List<GameObject>();
	List<GameObject> aliveCoins = new List<GameObject>();
	List<GameObject> toBeAliveCoins = new List<GameObject>();

	private int framesCount = 0;

	/// <summary>
	/// Zeroes the manager's position and rotation because coins are parented with their local
	/// values kept, so a child's local placement lines up with the world frame. It then fills the
	/// pool with PrecreateCount inactive coins.
	/// </summary>
	protected override void Initialize()
	{
		base.Initialize();
		transform.position = Vector3.zero;
		transform.rotation = Quaternion.identity;

		if (Pooleable)
		{
			for(int i=0; i<PrecreateCount; i++)
			{
				GameObject go = MonoBehaviour.Instantiate(CoinPrefab);
				go.transform.SetParent(transform,false);
				go.SetActive(false);
				coins.Add(go);
			}
		}
	}

	public void Reset()
	{
		// Destroy alive
		while(aliveCoins.Count > 0)
		{
			DestroyCoin(aliveCoins[0]);
		}

		// Destroy toBeAlive
		while(toBeAliveCoins.Count > 0)
		{
			DestroyCoin(toBeAliveCoins[0]);
		}

		aliveCoins.Clear();
		toBeAliveCoins.Clear();
	}

	public void DestroyCoin(GameObject go)
	{
		if (aliveCoins.Contains(go))
		{
			aliveCoins.Remove(go);
		}
		else if (toBeAliveCoins.Contains(go))
		{
			toBeAliveCoins.Remove(go);
		}
		else
		{
			Debug.LogError("Not in alive coins");
		}

		if (Pooleable)
		{
			go.transform.SetParent(transform,false);
			go.SetActive(false);
			if (!coins.Contains(go))
			{
				coins.Add(go);
			}
			else
			{
				Debug.LogError("Coins already contains gameobject");
			}
		}
		else if(go != null)
		{
			GameObject.Destroy(go);
		}
	}

	void LateUpdate()
	{
		// First locate where is the player
		GameObject player = CharHelper.GetPlayer ();
		if (player == null)
		{
			return;
		}

		if(toBeAliveCoins.Count > 0)
		{
			// AddToBeAlive sets framesCount to 0, so with no new coins the test fails at 0, 1 and
			// 2 and passes on the fourth LateUpdate. Each new coin restarts the wait.
			if(framesCount++ > 2)
			{
				for(int i=0; i<toBeAliveCoins.Count; i++)
				{
					GameObject go = toBeAliveCoins[i];
					AddToAlive(go, go.transform.position);
				}
				toBeAliveCoins.Clear();
				framesCount = 0;
			}
		}

		// The pickup radius is Separation / SidesLanesFactor = 5 / 2 = 2.5 units.
		CheckCollisionWithNearest (CharHelper.GetPlayerTransform().position, Separation / SidesLanesFactor);
	}

	/// <summary>
	/// Relies on aliveCoins being sorted by ascending z. Coins more than 2 units behind pos are
	/// skipped, and the first coin within radius is reported picked. The scan stops at the first
	/// coin Separation or more ahead, since every later coin lies further ahead.
	/// </summary>
	public bool CheckCollisionWithNearest(Vector3 pos, float radius)
	{
		for(int i=0; i<aliveCoins.Count; i++)
		{
			Vector3 coinPos = aliveCoins[i].transform.position;
			if(coinPos.z >= pos.z - 2.0f)
			{
				if((coinPos - pos).sqrMagnitude <= radius * radius)
				{
					aliveCoins[i].GetComponent<PickUpItem>().ItemPicked("Player");
					return true;
				}
				else if (coinPos.z - pos.z >= CoinsManager.Separation)
				{
					return false;
				}
			}
		}

		return false;
	}

	void AddToBeAlive(GameObject go, Vector3 pos)
	{
		framesCount = 0;
		go.transform.position = pos;
		toBeAliveCoins.Add(go);
	}

	void AddToAlive(GameObject go, Vector3 pos)
	{
		// Insert
		int toInsert = aliveCoins.Count;
		// Inserts before the first coin at or beyond pos.z, which keeps ascending order. For z
		// values [3, 8], a coin at 5 goes to index 1.
		for(int i=0; i<aliveCoins.Count; i++)
		{
			if(pos.z <= aliveCoins[i].transform.position.z)
			{
				toInsert = i;
				break;
			}
		}
		aliveCoins.Insert (toInsert, go);
	}

	public GameObject CreateCoin(Vector3 pos)
	{
		GameObject go;

		// Without pooling, the coin is neither tracked nor checked for pickup.
		if (Pooleable)
		{
			if(coins.Count > 0)
			{
				go = coins[0];
				coins.RemoveAt(0);
			}
			else
			{
				// New coin
				go = MonoBehaviour.Instantiate(CoinPrefab);
				go.transform.SetParent(transform,false);
			}

			if (!aliveCoins.Contains(go) && !toBeAliveCoins.Contains(go))
			{
				AddToBeAlive(go, pos);
			}
			else
			{
				Debug.LogError("Coin is already alive!");
			}
			
			go.SetActive(true);
			go.GetComponent<PickUpItem>().Reset();
		}
		else
		{
			go = MonoBehaviour.Instantiate(CoinPrefab);
		}
		go.transform.position = pos;
		return go;
	}
}
