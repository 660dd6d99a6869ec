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
			BallBehaviour ball = Instantiate(ShootType.Ground);
			ball.gameObject.SetActive(false);
			normalPool.Add(ball);

            ball = Instantiate(ShootType.Jump);
            ball.gameObject.SetActive(false);
            airKickPool.Add(ball);

            ball = Instantiate(ShootType.DoubleJump);
            ball.gameObject.SetActive(false);
            bicycleKickPool.Add(ball);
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
        BallBehaviour ball = null;
		List<BallBehaviour> pool = GetPool(type);
        if (pool.Count > 0)
        {
            AudioManager.Instance.PlaySound("BallKicked",false);
			ball = pool[0];
			ballAlive.Add(ball);
			pool.RemoveAt(0);
            ball.gameObject.SetActive(true);
        }
        else                            // if pool was empty, there are no available instances we need to instantiate new one
        {
			// A ball made here when the pool is empty does not play the kick sound, but it is
			// tracked in ballAlive like a pooled one.
			ball = Instantiate(type);
			ballAlive.Add(ball);
        }
        return ball; 
    }

    public void Recycle(BallBehaviour ball)
    {
		// A recycled ball goes back to the pool for its own type. It is not removed from ballAlive
		// here, which is why SetBallsOff clears that list after recycling.
		List<BallBehaviour> pool = GetPool(ball.type);
        ball.gameObject.SetActive(false); // disable the instance

        // The Contains check stops a ball from being added to its pool twice if it is recycled
        // twice.
        if (!pool.Contains(ball))
            pool.Add(ball);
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
        GameObject instance = null;
        switch (type)
        {
            case ShootType.Ground:
                instance = GameObject.Instantiate(BallPrefab);
                break;
            case ShootType.Jump:
                instance = GameObject.Instantiate(BallAirKickPrefab);
                break;
            case ShootType.DoubleJump:
                instance = GameObject.Instantiate(BallBicycleKickPrefab);
                break;
        }
        // An unknown ShootType leaves instance null, and this line then throws.
        return instance.GetComponent<BallBehaviour>();
    }

	public void SetBallsOff()
	{
		foreach (BallBehaviour ball in ballAlive )
			Recycle(ball);
		
		ballAlive.Clear();
	}
}
