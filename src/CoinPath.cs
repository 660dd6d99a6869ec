/*
 * Holds a path of local points and turns it into coin spawns. When enabled in play mode it clamps
 * the splice range, GenerateCoins picks points along the path spaced by CoinsManager.Separation,
 * and the next LateUpdate hands each picked point, converted to world space, to CoinsManager.
 * GetCoinsCount repeats the same selection to count coins without spawning, Apply rebases the path
 * to its splice range, and Draw and OnDrawGizmos trace it in red.
 */
using UnityEngine;
using System.Collections.Generic;

public class CoinPath : MonoBehaviour, IDrawbleItem
{
	public List<Vector3> currentCoinsPath;
    public int SpliceFrom;
    public int SpliceTo;
	
	private bool createCoins;
	private List<Vector3> coinsToGenerate = new List<Vector3>();

	void Awake()
	{
	}
	
	void OnEnable()
	{
		if (Application.isPlaying)
        {
            if (currentCoinsPath != null)
            {
				// The splice bounds are clamped into range. A SpliceTo of 0 or less, or past the
				// last point, means the end of the path.
				if (SpliceFrom < 0)
				    SpliceFrom = 0;
				if (SpliceFrom >= currentCoinsPath.Count)
				    SpliceFrom = currentCoinsPath.Count - 1;
				if (SpliceTo <= 0 || SpliceTo > currentCoinsPath.Count)
				    SpliceTo = currentCoinsPath.Count;
				GenerateCoins(CoinsManager.Separation);
                // Coins are spawned in the next LateUpdate, which then clears the queue and the
                // flag, so each enable spawns them once.
                createCoins = true;
			}
		}
	}

	public int GetCoinsCount()
	{
        // This must use the same separation as OnEnable so the count matches the coins
        // actually spawned.
        float separation = CoinsManager.Separation;
        int count = 0;
		if (currentCoinsPath != null && currentCoinsPath.Count > 0)
        {
	        Vector3 lastPosition = Vector3.zero;
	        lastPosition.y = CoinsManager.DefaultHeight;
	
	        // Reads SpliceFrom and SpliceTo as they stand; only OnEnable clamps them.
	        for (int i = SpliceFrom; i < SpliceTo; i++)
	        {
		        float m = 0;
		        Vector3 v = currentCoinsPath[i];
		        v.y++;
		        if (i == SpliceFrom)
		        {
			        v.z = 0;
		        }
		        else
		        {
			        v.z -= currentCoinsPath[SpliceFrom].z;
		        }
	
		        if (lastPosition.x == v.x && lastPosition.y == v.y)
		        {
			        m = 1f;
		        }
		        else
		        {
			        m = CoinsManager.SidesLanesFactor;
		        }
		        // The first point is always taken.
		        if (i == SpliceFrom || (lastPosition - v).magnitude >= separation / m)
		        {
                    count++;
			        lastPosition = v;
		        }
	        }
        }
		return count;
	}
	
	
public void Apply()
	{
		// The splice range must hold at least one point, because list[0] is read below.
		List<Vector3> list = new List<Vector3>();
		
		for (int i = SpliceFrom; i < SpliceTo; i++)
		{
			if (i == SpliceFrom)
			{
				list.Add(currentCoinsPath[i]);
			}
			else
			{
				Vector3 v = currentCoinsPath[i];
				v.z -= list[0].z;
				list.Add(v);
			}
		}
		
		// The first point's z is zeroed only after the loop, because every later point was shifted
		// by its original z; z values 10, 12, 15 become 0, 2, 5.
		Vector3 first = list[0];
		first.z = 0;
		list[0] = first;

        SpliceFrom = 0;
        SpliceTo = list.Count;

        currentCoinsPath = list;
	}
	
	public void GenerateCoins(float separation)
	{
		
		if (currentCoinsPath != null && currentCoinsPath.Count > 0)
		{
			Vector3 lastPosition = Vector3.zero;
			lastPosition.y = CoinsManager.DefaultHeight;
			
			// Each call replaces any positions still queued.
			coinsToGenerate.Clear();
			
			
			for (int i = SpliceFrom; i < SpliceTo; i++)
			{
				float m = 0;
				Vector3 v = currentCoinsPath[i];
				// Points are raised one unit and their z made relative to the first point of the
				// range, so the first point sits at z 0.
				v.y++;
				if (i == SpliceFrom)
				{
					v.z = 0;
				}
				else
				{
					v.z -= currentCoinsPath[SpliceFrom].z;
				}
				
				// A point at the same x and height as the last picked coin needs the full
				// separation; any other point needs separation divided by SidesLanesFactor, so
				// with separation 4 and a factor of 2 a lane change needs only 2 units.
				if (lastPosition.x == v.x && lastPosition.y == v.y)
				{
					m = 1f;
				}
				else
				{
					m = CoinsManager.SidesLanesFactor;
				}
				
				if (i == SpliceFrom || (lastPosition - v).magnitude >= separation / m)
				{
					lastPosition = v;
					coinsToGenerate.Add(lastPosition);
				}
			}
		}
		else {
			Debug.LogError("Coins path is empty!!");
		}
	}
	
	void CreateCoin(Vector3 pos)
	{
		// TransformPoint applies the object's position, rotation and scale to the local path
		// point.
		CoinsManager.Instance.CreateCoin(this.transform.TransformPoint(pos));
	}

	void LateUpdate()
	{
		if (createCoins)
		{
			foreach (Vector3 v in coinsToGenerate)
			{
				CreateCoin(v);
			}
            coinsToGenerate.Clear();
			createCoins = false;
		}
	}


	#region IDrawbleItem implementation

	public void Draw (Matrix4x4 matrix, Material material)
	{
		if (currentCoinsPath != null && currentCoinsPath.Count > 0)
		{
			Color prev = Gizmos.color;
			Gizmos.color = Color.red;
			

			Gizmos.matrix = matrix;
			if (SpliceFrom < 0)
				SpliceFrom = 0;
			if (SpliceFrom >= currentCoinsPath.Count)
				SpliceFrom = currentCoinsPath.Count - 1;
			if (SpliceTo <= 0)
				SpliceTo = currentCoinsPath.Count;

			// Each segment is offset by transform.position only, with z relative to the range's
			// first point.
			for (int i = SpliceFrom; i < Mathf.Min(SpliceTo, currentCoinsPath.Count) - 2; i++)
			{
				Vector3 first = currentCoinsPath[i];
				first.z -= currentCoinsPath[SpliceFrom].z;
				Vector3 last = currentCoinsPath[i + 1];
				last.z -= currentCoinsPath[SpliceFrom].z;
				Gizmos.DrawLine(first + this.transform.position, last + this.transform.position);
			}
			Gizmos.color = prev;
		}
	}

	#endregion
	/// <summary>
	/// Editor callback that draws the same path as Draw but leaves Gizmos.matrix as it is.
	/// </summary>
	void OnDrawGizmos()
    {
        if (currentCoinsPath != null)
        {
            if (currentCoinsPath != null && currentCoinsPath.Count>0)
            {
                Color prev = Gizmos.color;
                Gizmos.color = Color.red;

                if (SpliceFrom < 0)
                    SpliceFrom = 0;
                if (SpliceFrom >= currentCoinsPath.Count)
                    SpliceFrom = currentCoinsPath.Count - 1;
                if (SpliceTo <= 0)
                    SpliceTo = currentCoinsPath.Count;
                for (int i = SpliceFrom; i < Mathf.Min(SpliceTo, currentCoinsPath.Count) - 2; i++)
                {
                    Vector3 first = currentCoinsPath[i];
                    first.z -= currentCoinsPath[SpliceFrom].z;
                    Vector3 last = currentCoinsPath[i + 1];
                    last.z -= currentCoinsPath[SpliceFrom].z;
                    Gizmos.DrawLine(first+this.transform.position, last+this.transform.position);
				}
                Gizmos.color = prev;
            }
        }
    }
}
