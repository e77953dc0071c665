/*
 * Mirrors Google Play achievement unlocks into PlayerPrefs purchase flags. Start builds two
 * index-aligned 21-entry tables of achievement IDs and PlayerPrefs name prefixes. If the
 * "Registered" pref is positive, it then subscribes AchievementStatus to the manager's
 * "achievements_loaded" event and requests a load. AchievementStatus sets one flag per unlocked
 * achievement and then applies count thresholds, and OnDestroy drops the subscription.
 */
using UnityEngine;

public class AchievementHaistelija : MonoBehaviour
{

    private string[] ACHIEVEMENTS_IDS;
    private string[] nimet;
    private int laskuri;
    private GPAchievementState _state;

	// Use this for initialization
	void Start () {

		// Registered is written by ConnectToPlayService; when it is 0 the arrays stay null, and no
		// listener is added that could read them.
		if(PlayerPrefs.GetInt ("Registered") == 0) {
			return;
		}
        // Index i of nimet is the flag prefix for ACHIEVEMENTS_IDS[i], so both arrays must keep
        // the same length and order.
        nimet = new string[21];
        ACHIEVEMENTS_IDS = new string[21];
        ACHIEVEMENTS_IDS[0] = "YOUR_ACHIEVEMENT_ID_00";
        ACHIEVEMENTS_IDS[1] = "YOUR_ACHIEVEMENT_ID_01";
        ACHIEVEMENTS_IDS[2] = "YOUR_ACHIEVEMENT_ID_02";
        ACHIEVEMENTS_IDS[3] = "YOUR_ACHIEVEMENT_ID_03";
        ACHIEVEMENTS_IDS[4] = "YOUR_ACHIEVEMENT_ID_04";
        ACHIEVEMENTS_IDS[5] = "YOUR_ACHIEVEMENT_ID_05";
        ACHIEVEMENTS_IDS[6] = "YOUR_ACHIEVEMENT_ID_06";
        ACHIEVEMENTS_IDS[7] = "YOUR_ACHIEVEMENT_ID_07";
        ACHIEVEMENTS_IDS[8] = "YOUR_ACHIEVEMENT_ID_08";
        ACHIEVEMENTS_IDS[9] = "YOUR_ACHIEVEMENT_ID_09";
        ACHIEVEMENTS_IDS[10] = "YOUR_ACHIEVEMENT_ID_10";
        ACHIEVEMENTS_IDS[11] = "YOUR_ACHIEVEMENT_ID_11";
        ACHIEVEMENTS_IDS[12] = "YOUR_ACHIEVEMENT_ID_12";
        ACHIEVEMENTS_IDS[13] = "YOUR_ACHIEVEMENT_ID_13";
        ACHIEVEMENTS_IDS[14] = "YOUR_ACHIEVEMENT_ID_14";
        ACHIEVEMENTS_IDS[15] = "YOUR_ACHIEVEMENT_ID_15";
        ACHIEVEMENTS_IDS[16] = "YOUR_ACHIEVEMENT_ID_16";
        ACHIEVEMENTS_IDS[17] = "YOUR_ACHIEVEMENT_ID_17";
        ACHIEVEMENTS_IDS[18] = "YOUR_ACHIEVEMENT_ID_18";
        ACHIEVEMENTS_IDS[19] = "YOUR_ACHIEVEMENT_ID_19";
        ACHIEVEMENTS_IDS[20] = "YOUR_ACHIEVEMENT_ID_20";
        nimet[0] = "VAN";
        nimet[1] = "WAGON";
        nimet[2] = "RV";
        nimet[3] = "SEDAN";
        nimet[4] = "RALLY";
        nimet[5] = "PICKUP";
        nimet[6] = "DUMMY";
        nimet[7] = "TRUCK";
        nimet[8] = "BUS";
        nimet[9] = "TROLLEY";
        nimet[10] = "CLASSIC";
        nimet[11] = "PLANE";
        nimet[12] = "BULLDOZER";
        nimet[13] = "MONSTER";
        nimet[14] = "POLICE";
        nimet[15] = "RGBE";
        nimet[16] = "TURBO_D";
        nimet[17] = "oldtown";
        nimet[18] = "desert";
        nimet[19] = "arena";
        nimet[20] = "airport";
        if (PlayerPrefs.GetInt("Registered") > 0)
        {
            // Subscribing before LoadAchievements puts the handler in place before the load is
            // requested.
            SA_Singleton<GooglePlayManager>.instance.addEventListener("achievements_loaded", AchievementStatus);
            

            SA_Singleton<GooglePlayManager>.instance.LoadAchievements();
        }
    }

	void OnDestroy() {
		// Skipped when the manager singleton is already gone, for example during shutdown.
		if (!SA_Singleton<GooglePlayManager>.IsDestroyed) {
			SA_Singleton<GooglePlayManager>.instance.removeEventListener ("achievements_loaded", AchievementStatus);
		}
	}

    void AchievementStatus()
    {
        laskuri = 0;
        for (int i = 0; i < ACHIEVEMENTS_IDS.Length; i++) {
            GPAchievement ach = SA_Singleton<GooglePlayManager>.instance.GetAchievement(ACHIEVEMENTS_IDS[i]);
            // Achievements the manager does not return are skipped and do not count toward
            // laskuri.
            if (ach != null)
            {
                    string state = ach.state.ToString();
					if (state == "STATE_UNLOCKED") {
					laskuri++;
						// Flags are only ever set to 1 here; a locked achievement leaves any
						// earlier stored value untouched.
						PlayerPrefs.SetInt (nimet [i] + "Purchased", 1);
					} else {
					}
            


            }
			else {
			}
        }
		// These thresholds run after the loop and override its per-index flags: with 12 unlocks,
		// TRUCK and PLANE become 1 and DUMMY becomes 0 even if DUMMY's own achievement at index 6
		// is unlocked.
		if (laskuri >= 7) {
			PlayerPrefs.SetInt ("TRUCKPurchased", 1);
		} else {
			PlayerPrefs.SetInt ("TRUCKPurchased", 0);
		}
		if (laskuri >= 10) {
			PlayerPrefs.SetInt ("PLANEPurchased", 1);
		} else {
			PlayerPrefs.SetInt ("PLANEPurchased", 0);
		}
		if (laskuri >= 15) {
			PlayerPrefs.SetInt ("DUMMYPurchased", 1);
		} else {
			PlayerPrefs.SetInt ("DUMMYPurchased", 0);
		}
    }
}
