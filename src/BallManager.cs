using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps a separate inactive pool for each kick type, plus a list of balls in flight that are
/// checked against coins every frame.
/// </summary>
public class BallManager : MonoBehaviorSingleton<BallManager> 
{
	public GameObject BallPrefab;
    public GameObject BallAirKickPrefab;
    public GameObject BallBicycleKickPrefab;
    /// <summary>
    /// Each of the three pools is pre-filled with this many balls, so 3 times Count instances are
    /// created at startup.
    /// </summary>
    public int Count = 5;		//pool size

	List<BallBehaviour> normalPool = new List<BallBehaviour>();
    List<BallBehaviour> bicycleKickPool = new List<BallBehaviour>();
    List<BallBehaviour> airKickPool = new List<BallBehaviour>();
    List<BallBehaviour> ballAlive = new List<BallBehaviour>();

    protected override void Initialize()
    {
        base.Initialize();
               
        // init balls
        for (int i = 0; i < Count; i++)
        {
			BallBehaviour go = Instantiate(ShootType.Ground);
			go.gameObject.SetActive(false);
			normalPool.Add(go);

            go = Instantiate(ShootType.Jump);
            go.gameObject.SetActive(false);
            airKickPool.Add(go);

            go = Instantiate(ShootType.DoubleJump);
            go.gameObject.SetActive(false);
            bicycleKickPool.Add(go);
        }
	}

	void Update()
	{
		CheckCollisionWithCoins();
	}

    /// <summary>
    /// chekc all the current balls to test the distance to pos
    /// </summary>
    /// <param name="pos"></param>
    /// <returns></returns>
    public bool CheckCollision(Vector3 pos)
    {
        for (int i = 0; i < ballAlive.Count; i++)
        {
			// A squared distance of 4 means a hit radius of 2 units, the same radius used for
			// coins.
			if ((ballAlive[i].transform.position - pos).sqrMagnitude <= 4)
	            return true;
        }
        return false;
    }
	
	void CheckCollisionWithCoins()
	{
		for (int i = 0; i < ballAlive.Count; i++)
		{
			CoinsManager.Instance.CheckCollisionWithNearest(ballAlive[i].transform.position, 2f);
		}
    }

    public BallBehaviour GetBall(ShootType type)
    {
        BallBehaviour go = null;
		List<BallBehaviour> pool = GetPool(type);
        if (pool.Count > 0)
        {
            AudioManager.Instance.PlaySound("BallKicked",false);
			go = pool[0];
			ballAlive.Add(go);
			pool.RemoveAt(0);
            go.gameObject.SetActive(true);
        }
        else                            // if pool was empty, there are no available instances we need to instantiate new one
        {
			// A ball made here when the pool is empty does not play the kick sound, but it is
			// tracked in ballAlive like a pooled one.
			go = Instantiate(type);
			ballAlive.Add(go);
        }
        return go; 
    }

    public void Recycle(BallBehaviour go)
    {
		// A recycled ball goes back to the pool for its own type. It is not removed from ballAlive
		// here, which is why SetBallsOff clears that list after recycling.
		List<BallBehaviour> pool = GetPool(go.type);
        go.gameObject.SetActive(false); // disable the instance

        // The Contains check stops a ball from being added to its pool twice if it is recycled
        // twice.
        if (!pool.Contains(go))
            pool.Add(go);
    }

	List<BallBehaviour> GetPool(ShootType type)
	{
        List<BallBehaviour> pool = null;
		switch (type)
		{
		case ShootType.Ground:
			pool = normalPool;
			break;
        case ShootType.Jump:
            pool = airKickPool;
            break;
		case ShootType.DoubleJump:
			pool = bicycleKickPool;
			break;
		}
		return pool;
	}

    BallBehaviour Instantiate(ShootType type)
    {
        GameObject prefab = null;
        switch (type)
        {
            case ShootType.Ground:
                prefab = GameObject.Instantiate(BallPrefab);
                break;
            case ShootType.Jump:
                prefab = GameObject.Instantiate(BallAirKickPrefab);
                break;
            case ShootType.DoubleJump:
                prefab = GameObject.Instantiate(BallBicycleKickPrefab);
                break;
        }
        // An unknown ShootType leaves prefab null, and this line then throws.
        return prefab.GetComponent<BallBehaviour>();
    }

	public void SetBallsOff()
	{
		foreach (BallBehaviour go in ballAlive )
			Recycle(go);
		
		ballAlive.Clear();
	}
}
