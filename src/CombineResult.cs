/*
 * Describes one classified play: the OUT_MODE pattern it matched, its index there and its base
 * pid, as filled by PKTool.CalcCombineResult.
 */
using UnityEngine;

public class CombineResult
{
    public int modeIndex;
    public int basePid;
    public string modelString;

    public CombineResult() { }

    public bool isValid()
    {
        return basePid > 0;
    }

    public override string ToString()
    {
        return string.Format("[CombineResult] mode:{0}  basePid:{1}", modelString, basePid);
    }

    public bool isBomb()
    {
        return modelString == "AAAA";
    }

    /// <summary>
    /// A null cr counts as beaten; the same pattern compares base pids, and a different pattern
    /// wins only when this one is AAAA.
    /// </summary>
    public bool isBiggerThan(CombineResult cr)
    {
        if (cr == null)
            return true;

        if (modelString == cr.modelString)
        {
            return PKTool.CardCompare(basePid, cr.basePid) > 0;
        }
        else
        {
            if (isBomb())
                return true;
            return false;
        }
    }

    /// <summary>
    /// Adds basePid plus each uppercase letter's offset from A, then 2 to the power of the
    /// uppercase count: AAAx with basePid 5 gives 15 + 8 = 23.
    /// </summary>
    public int GetScore()
    {
        int v = 0;
        int baseScore = 0;
        int ii = 0;
        foreach (char c in modelString)
        {
            if (PKTool.isLowerChar(c))
                continue;
            baseScore = basePid + (c - 'A');
            v += baseScore;
            ii++;
        }
        v += (int)Mathf.Pow(2, ii);

        return v;
    }
}
