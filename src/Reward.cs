/*
 * Serializable reward of a type and count; the copy constructor copies both.
 */
using UnityEngine;
using System;

[Serializable]
public class Reward
{
    public RewardType Type;
    public int Count;
    
    public Reward()
    {

    }

    public Reward(Reward other)
    {
        Type = other.Type;
        Count = other.Count;
    }

}
