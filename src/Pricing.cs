/*
 * Turns stage and level into the game's numbers: income, military, upgrade prices, capture
 * thresholds, timers, transporter counts and capacities, and governor prices. Most of these come
 * from Exp curves. Exp.Evaluate gives multiplier times stageBase to the stage power times
 * levelBase to the level power, plus offset, optionally scaled by a Cosine wave over the stage.
 * Money and military curves shift the level by a per-stage offset taken from the inspector arrays.
 */
using UnityEngine;

public class Pricing : MonoBehaviour {
    public double militaryAtStart;
    public Exp income = new Exp { stageBase = 3, levelBase = 1.1d };
    public Exp military = new Exp { stageBase = 3, levelBase = 1.1d };
    public Exp incomeUpgrade = new Exp { stageBase = 3, levelBase = 1.1d };
    public Exp militaryUpgrade = new Exp { stageBase = 3, levelBase = 1.1d };
    public Exp minMilitary;
    public Exp maxMilitary;

    public Exp transporterCapacity = new Exp { stageBase = 3, levelBase = 1.1d };
    public Exp hireGovernor = new Exp { stageBase = 3, levelBase = 0 };
    public double moneyAtStart = 10;
    public double[] moneyStageOffsets;
    public double[] militaryStageOffsets;

    private double GetMoneyStageOffset(int stage) {
        // Stages past the end of the array reuse the last entry: with 3 entries, stage 5 reads
        // index 2.
        return stage < moneyStageOffsets.Length ? moneyStageOffsets[stage] : moneyStageOffsets[moneyStageOffsets.Length - 1];
    }

    private double GetMilitaryStageOffset(int stage) {
        return stage < militaryStageOffsets.Length ? militaryStageOffsets[stage] : militaryStageOffsets[militaryStageOffsets.Length - 1];
    }

    public double GetIncome(int stage, int level) {
        // Level 0 earns nothing, although the curve itself would still give a positive value.
        if (level == 0) return 0;
        return income.Evaluate(stage, level + GetMoneyStageOffset(stage));
    }

    public double GetMilitary(int stage, int level) {
        return military.Evaluate(stage, level + GetMilitaryStageOffset(stage));
    }

    /// <summary>
    /// When useCosine is off, the offsets added by the two Evaluate calls cancel, and offset is
    /// then added once per level step. With multiplier 1, levelBase 1.1, stage 0 and zero offsets,
    /// going from level 1 to 2 costs 1.21 - 1.1 = 0.11.
    /// </summary>
    public double GetMoneyUpgradePrice(int stage, int fromLevel, int toLevel) {
        return incomeUpgrade.Evaluate(stage, toLevel + GetMoneyStageOffset(stage)) 
            - incomeUpgrade.Evaluate(stage, fromLevel + GetMoneyStageOffset(stage))
            + ((toLevel - fromLevel) * incomeUpgrade.offset);
    }

    public double GetMilitaryUpgradePrice(int stage, int fromLevel, int toLevel) {
        return militaryUpgrade.Evaluate(stage, toLevel + GetMilitaryStageOffset(stage)) 
            - militaryUpgrade.Evaluate(stage, fromLevel + GetMilitaryStageOffset(stage))
            + ((toLevel - fromLevel) * militaryUpgrade.offset);
    }

    public double GetMinCaptureMilitary(int stage) {
        return minMilitary.Evaluate(stage, 0);
    }

    public double GetMaxCaptureMilitary(int stage) {
        return maxMilitary.Evaluate(stage, 0);
    }

    /// <summary>
    /// Linear between the two thresholds: min 100, max 300 and military 200 give 0.5. Below min the
    /// result is 0, and above max it is 1.
    /// </summary>
    public float GetCaptureProbability(int stage, double military) {
        double min = GetMinCaptureMilitary(stage);
        double max = GetMaxCaptureMilitary(stage);
        if (military < min) {
            return 0;
        }
        if (military > max) {
            return 1;
        }
        return (float)((military - min) / (max - min));
    }

    public double GetMinObstacleUnlockMilitary(int poiIndex, int obstacleIndex) {
        return GetMinCaptureMilitary(poiIndex);
    }

    public double GetMaxObstacleUnlockMilitary(int poiIndex, int obstacleIndex) {
        return GetMaxCaptureMilitary(poiIndex);
    }

    public double GetMilitaryCooldownTime(int cityIndex) {
        return 60 * cityIndex;
    }

    public double ObstacleUnlockTime(int obstacleIndex, int nextCityIndex, int poiIndex) {
        // Grows by 7200 per obstacle index: index 0 gives 7200 and index 1 gives 14400.
        return 2 * 60 * 60 * (obstacleIndex + 1);
    }

    public int GetNumberOfTransporters(int cityIndex, int level) {
        // Counts the level's decimal digits: levels 1 to 9 give 1, and levels 10 to 99 give 2.
        return (int)Mathf.Log10(level) + 1;
    }

    public float GetRecruitionTime(int cityIndex, int poiIndex, int level, int moneyLevel, int militaryLevel) {
        return 2 + poiIndex;
    }
    
    public double TransporterCapacity(int stage, int level) {
        if (level == 0) return 0;
        return transporterCapacity.Evaluate(stage, level + GetMoneyStageOffset(stage));
    }

    /// <summary>
    /// levelBase is 0, but the level passed is also 0, and Math.Pow(0, 0) is 1. So the price is
    /// multiplier * 3^n + offset.
    /// </summary>
    public double GetGovernorPrice(int n) {
        return hireGovernor.Evaluate(n, 0);
    }
}

[System.Serializable]
public class Exp {
    public double multiplier = 1;
    public double stageBase = 3;
    public double levelBase = 1.3d;
    public double offset = 0;

    public bool useCosine = false;
    public Cosine cosine = null;


    public double Evaluate(double stage, double level) {
        double val = multiplier * System.Math.Pow(stageBase, stage) * System.Math.Pow(levelBase, level);
        val += offset;
        if (useCosine) {
            val *= cosine.Evaluate(stage);
        }
        return val;
    }   
}

[System.Serializable]
public class Cosine {
    public double min = 0;
    public double max = 1;

    public double length = 1;
    public double lengthOffset = 0;

    /// <summary>
    /// Peaks at max when input equals lengthOffset, falls to min half a length later, and repeats
    /// every length.
    /// </summary>
    public double Evaluate(double input) {
        return min + (max - min) * (0.5 + 0.5 * System.Math.Cos((2 * System.Math.PI) * (input - lengthOffset) / length));
    }
}
