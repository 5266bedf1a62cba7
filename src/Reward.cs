/*
 * Serializable pairing of an activity reward type with its amount.
 */
using UnityEngine;

[System.Serializable]
public class Reward 
{
	public ActivityRewardType type;
	public int number;
}
