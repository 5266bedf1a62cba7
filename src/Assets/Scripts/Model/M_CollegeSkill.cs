/*
 * Plain data holder for one skill entry, with default collection, count and parameter.
 */
using System;
using UnityEngine;

public class M_CollegeSkill
{
    public M_CollegeSkillIndex Index;
    public Collections Collections = Collections.Item_Bless;
    public int NeedCount = 10;
    public int PrivateParameter = 1;
}
