/*
 * Hands out candy prefabs picked by a SemiRandom randomizer over candiePrefabs and counts each
 * hand-out in given. Awake must run before getElement.
 */
using UnityEngine;
using EduUtils.GameUtil;
using EduUtils.GameUtil.RandomizerRules;

[System.Serializable]
public class BrarilinCandyGenerator : ICandyGenerator
{
    public CrushCandyElement[] candiePrefabs;

    public int given = 0;
    Randomizer candyRandom;

    public void Awake()
    {
        candyRandom = Randomizer.CreateRandomizer<SemiRandom>(candiePrefabs);
    }

    public override CrushCandyElement getElement()
    {
        given++;
        return candiePrefabs[candyRandom.getRandom()];
    }
}
