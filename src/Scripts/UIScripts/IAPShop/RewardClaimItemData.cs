/*
 * Serializable reward entry pairing a reward type with a number and an id.
 */
using System;
using UnityEngine;

[Serializable]
public class RewardClaimItemData
{
    public RewardClaimItemType type;
    public int number;
    public int id;
}
