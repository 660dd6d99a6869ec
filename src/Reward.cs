using UnityEngine;
using System;

[System.Serializable]
public class Reward
{
    public RewardType Type;
    public int Count;
    
    public Reward()
    {

    }

    /// <summary>
    /// Copy constructor; both fields are value copies, so the new reward is independent.
    /// </summary>
    public Reward(Reward obj)
    {
        Type = obj.Type;
        Count = obj.Count;
    }

}
