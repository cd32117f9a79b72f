/*
 * Holds one achievement's progress and its list of targets. In Single mode progress is a set of
 * distinct values whose size is the score; otherwise the values are summed. UpdateProgress records
 * new progress and calls CheckUnlock, which marks a reached target done and hands it to
 * AchievementManager for display.
 */
using System;
using System.Collections.Generic;

public class Achievment
{
    private List<int> progress = new List<int>();

    public Achievment(string shortName, List<AchievmentTarget> targets, List<int> progress, bool single)
    {
        ShortName = shortName;
        Targets = targets;
        Single = single;
        // Assigned after Single because the setter's compaction reads Single.
        Progress = progress;
    }

    public string ShortName { get; set; }
    public List<int> Progress
    {
        get { return progress; }
        set
        {
            progress = value;
            OptimizationProgress();
        }
    }
    public List<AchievmentTarget> Targets { get; set; }

    public bool Single { get; set; }

    // Только для Vector & String - List<*>.Count > 1 <=> !Single
    private void OptimizationProgress()
    {
        // Non-single progress collapses to one entry, e.g. [3, 4, 5] becomes [12], and the sum
        // stays the same. The list passed in is changed in place.
        if (!Single && Progress.Count > 1)
        {
            int count = Progress.Count;
            int sum = 0;

            for (int i = 0; i < count; i++)
            {
                sum += Progress[i];
            }

            Progress.Clear();
            Progress.Add(sum);
        }
    }

    /// <summary>
    /// Picks the last undone, reached target in list order, so each call marks at most one. With
    /// targets 10 and 50 and a jump to 60, target 50 is marked now and target 10 on the next
    /// update.
    /// </summary>
    public void CheckUnlock()
    {
        AchievmentTarget target = null;
        foreach (AchievmentTarget t in Targets)
        {
            if (!t.Done && GetSumProgress() >= t.Value)
            {
                target = t;
            }
        }

        if (target != null)
        {
            target.Done = true;
            AchievementManager.Instance.ShowUnlockAchivement(target);
        }
    }


    public int GetSumProgress()
    {
        int count = Progress.Count;
        int result = 0;

        if (!Single)
        {
            for (int i = 0; i < count; i++)
            {
                result += Progress[i];
            }
        }
        else
            result = count;

        return result;
    }

    public void UpdateProgress(int value, int count = 1)
    {
        // In Single mode a value already recorded is ignored. Otherwise value is appended count
        // times; without Single, value 2 with count 3 raises the sum by 6.
        if (Single && Progress.Contains(value))
        {
            return;
        }

        for (int i = 0; i < count; i++)
        {
            Progress.Add(value);
        }

        CheckUnlock();
    }

    /// <summary>
    /// Returns one more than the index of the last reached target, or 0 if none; with targets 10,
    /// 50, 100 and a sum of 60 this gives 2.
    /// </summary>
    public int GetProggressValue()
    {
        int index = 0;
        for (int j = 0; j < Targets.Count; j++)
        {
            if (GetSumProgress() >= Targets[j].Value)
            {
                index = j + 1;
            }
        }
        return index;
    }

    /// <summary>
    /// Value of the last reached target in list order, or 0 if none.
    /// </summary>
    public int GetTargetValue()
    {
        int maxValue = 0;

        for (int j = 0; j < Targets.Count; j++)
        {
            if (GetSumProgress() >= Targets[j].Value)
            {
                maxValue = Targets[j].Value;
            }
        }

        return maxValue;
    }
}
