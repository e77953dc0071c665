/*
 * Reports game achievements to the shared Achievement service, using the enum value's integer to
 * look up each achievement's id through GameNetworkingBehaviour. AchievedAchievement first skips
 * anything already unlocked. Six achievements unlock on the first call, while the four stepped
 * ones report progress against their own totals. Either way, listeners on onAchievementReported
 * hear about the result.
 */
using System;
using GameNetworking;
using UnityEngine;

public static class AchManager
{
    /// <summary>
    /// The integer value of each member is passed to GetAchievementId, so reordering these members
    /// changes which id each one maps to.
    /// </summary>
    public enum Achs
    {
        Conjoined,
        Bipolar,
        Pointer,
        Pairing,
        FarAway,
        LastFortune,
        NoLove,
        LuckyJumper,
        KeepItSimple,
        Caveman,
    }

    public const float gConjoinedPoints = 800f;
    public const int gBipolarTimes = 50;
    public const float gFarAway = 2000f;
    public const int gNoLoveTimes = 5;
    public const float gLuckyJumperTime = 10f;
    /// <summary>
    /// These m-prefixed totals are passed to ReportProgress for the stepped achievements; for
    /// example, Pointer is measured against 500 steps.
    /// </summary>
    public const int mPointerSteps = 500;
    public const int mPairingSteps = 75;
    public const int mKeepItSimpleSteps = 10;
    public const int mCavemanSteps = 10;
    public static Action<string> onAchievementReported = null;

    /// <summary>
    /// The static constructor runs before AchManager is first used, so debug builds reset
    /// achievements once, before any report.
    /// </summary>
    static AchManager()
    {
        if (CommonApp.isDebugEnabled)
        {
            Achievement.Instance.ResetAchievements();
        }
    }

    public static void AchievedAchievement(Achs ach, int steps=1)
    {
        string m_achID = GameNetworkingBehaviour.Instance.GetAchievementId((int)ach);
        if (CommonApp.isDebugEnabled)
        {
            Debug.Log("Achievement unloked: " + ach.ToString() + "  steps: "+steps+ 
                "     Was unlocked:" + Achievement.Instance.GetAchievementUnlocked(m_achID));
        }

        // Returning early here means an unlocked achievement is never unlocked again and never
        // raises the callback again.
        if (Achievement.Instance.GetAchievementUnlocked(m_achID)) return;

        // Each stepped achievement below sets its own total.
        int steps_total=100000;
        switch (ach)
        {
            // For these one-shot achievements the steps argument is ignored; they unlock at once
            // and report their completed percent.
            case Achs.Conjoined:
            case Achs.Bipolar:
            case Achs.FarAway:
            case Achs.LastFortune:
            case Achs.NoLove:
            case Achs.LuckyJumper:
                Achievement.Instance.Unlock(m_achID);
                if (onAchievementReported != null) 
                {
                    onAchievementReported(ach.ToString()+"  "+Achievement.Instance.GetAchievementCompletedPercent(m_achID));
                }
                return;
            case Achs.Pointer:
                steps_total = mPointerSteps;
                break;
            case Achs.Pairing:
                steps_total = mPairingSteps;
                break;
            case Achs.KeepItSimple:
                steps_total = mKeepItSimpleSteps;
                break;
            case Achs.Caveman:
                steps_total = mCavemanSteps;
                break;
        }
        Achievement.Instance.ReportProgress(m_achID, steps, steps_total);
        // For stepped achievements the callback fires only if the achievement is unlocked after
        // this report, and it omits the percent.
        if (onAchievementReported != null && Achievement.Instance.GetAchievementUnlocked(m_achID))
        {
            onAchievementReported(ach.ToString());
        }
    }
}
