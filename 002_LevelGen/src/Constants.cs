/*
 * Holds the game's tunable numbers, feature switches, server addresses, ad unit identifiers and
 * colours as mutable static fields. It also holds the rules that turn a puzzle's grid size,
 * difficulty and solve time into star time limits and a score. getScore adds a base amount per
 * difficulty, a bonus for not using magic, and a time bonus that it works out from the private
 * getTimeForScore. The two getTimeForStar methods pick a time limit by grid size.
 */
using UnityEngine;

public static class Constants 
{
	public static bool SOCIAL_SHARE_ACTIVE = true;
	public static bool CLOUD_SAVE_ACTIVE = false;

	public static bool DEBUG_ALL_LEVELS_VISIBLE = false;
	public static bool DEBUG_ALL_GALLERIES_UNLOCKED = false;

	public static short NUMBER_OF_GALLERY_PER_DIFFICULTY  = 4;
	public static short NUMBER_OF_LEVEL_PER_GALLERY = 20;
	
	public static short NUMBER_OF_DIFFICULTY  = 5;
	public static short NUMBER_OF_STARS_PER_LEVEL  = 3;
	
	/// <summary>
	/// Static initializers run in textual order, so the three factors above must stay declared
	/// before this line. With the current values, 20 * 4 * 5 gives 400 levels; multiplying the
	/// short fields produces an int.
	/// </summary>
	public static int NUMBER_OF_LEVELS = NUMBER_OF_LEVEL_PER_GALLERY * NUMBER_OF_GALLERY_PER_DIFFICULTY * NUMBER_OF_DIFFICULTY;
	public static short NUMBER_OF_LEVEL_PER_DIFFICULTY = 100;
	/// <summary>
	/// Counts save slots as 100 per difficulty times 5 difficulties, which gives 500. This is kept
	/// separately from NUMBER_OF_LEVELS, which is 400.
	/// </summary>
	public static int NUMBER_OF_LEVELS_FOR_SAVE = NUMBER_OF_LEVEL_PER_DIFFICULTY * NUMBER_OF_DIFFICULTY;

	public static int ACHIEVEMENTS_NUMBER = 10;

	public static int NUMBER_OF_TUESDAY_SEASONS = 1;
	public static Color COLOR_OLD_SEASON = new Color(0.46F, 0.37F, 0.26F);

	public static string URL_TUESDAY = "http://picross-host.example/picross/tuesdaycrossOly.php";
	public static string URL_TUESDAY_BY_WEEK = "http://picross-host.example/picross/tuesdaycrossbyweekOly.php";
	public static string URL_NEXT_TUESDAY = "http://picross-host.example/nextTuesday.php";
	public static string URL_TUESDAY_GAMES_ANDROID= "http://picross-host.example/games/getAndroidGames.php";
	public static string URL_TUESDAY_GAMES_IOS= "http://picross-host.example/games/getIOSGames.php";
	public static string URL_TUESDAY_WEEK = "http://picross-host.example/getTuesdayWeek.php";

	public static string GAME_NAME = "Hungry Cat Picross";
	
	private static short TIME_FOR_5X5_3 = 60;
	private static short TIME_FOR_10X5_3 = 120;
	private static short TIME_FOR_10X10_3 = 240;
	private static short TIME_FOR_15X10_3 = 360;
	
	private static short TIME_FOR_5X5_2 = 120;
	private static short TIME_FOR_10X5_2 = 180;
	private static short TIME_FOR_10X10_2 = 300;
	private static short TIME_FOR_15X10_2 = 600;

	/// <summary>
	/// Holds one colour per difficulty index from 0 to 4, matching the five of
	/// NUMBER_OF_DIFFICULTY.
	/// </summary>
	public static Color[] DIFFICULTY_COLOR = new Color[] {
		new Color(0.42F, 0.76F, 0.33F),
		new Color(0.3F, 0.67F, 0.86F),
		new Color(0.87F, 0.42F, 0.42F),
		new Color(0.63F, 0.41F, 0.72F),
		new Color(1F, 0.72F, 0.0F)
	};


	//MOPUB 

	public static string MOPUB_banner_Android_phone_AdUnitId = "YOUR_MOPUB_ANDROID_PHONE_AD_UNIT_ID";
	public static string MOPUB_banner_Android_tablet_AdUnitId = "YOUR_MOPUB_ANDROID_TABLET_AD_UNIT_ID";
	
	public static string MOPUB_banner_iOS_phone_AdUnitId = "YOUR_MOPUB_IOS_PHONE_AD_UNIT_ID";
	public static string MOPUB_banner_iOS_tablet_AdUnitId = "YOUR_MOPUB_IOS_TABLET_AD_UNIT_ID";
	   
	   
	//ADMOB
	public static string ADMOB_BANNER_UNIT_ID = "YOUR_ADMOB_BANNER_UNIT_ID";
	public static string ADMOB_BANNER_UNIT_ID_IOS = "YOUR_ADMOB_BANNER_UNIT_ID_IOS";





	/// <summary>
	/// Only 5x5, 10x5 and 10x10 are matched exactly. Any other line and column pair falls through
	/// to the 15x10 limit, including 5x10 with the arguments swapped.
	/// </summary>
	public static short getTimeForStar2(int pLine, int pColumn)
	{
		if (pLine == 5 && pColumn == 5)
			return TIME_FOR_5X5_2;
		if (pLine == 10 && pColumn == 5)
			return TIME_FOR_10X5_2;
		if (pLine == 10 && pColumn == 10)
			return TIME_FOR_10X10_2;
		
		return TIME_FOR_15X10_2;
	}
	
	/// <summary>
	/// Matches grid sizes the same way as getTimeForStar2, but each limit is tighter, for example
	/// 60 instead of 120 for a 5x5 grid.
	/// </summary>
	public static short getTimeForStar3(int pLine, int pColumn)
	{
		if (pLine == 5 && pColumn == 5)
			return TIME_FOR_5X5_3;
		if (pLine == 10 && pColumn == 5)
			return TIME_FOR_10X5_3;
		if (pLine == 10 && pColumn == 10)
			return TIME_FOR_10X10_3;
		
		return TIME_FOR_15X10_3;
	}

	/// <summary>
	/// Example: difficulty 1, first clear, time 400, no magic gives a base of 200, plus 100, plus a
	/// time bonus of 600 - 400 = 200, for a total of 500. Replays earn only the smaller base.
	/// Difficulties outside 0 to 4 get no base at all.
	/// </summary>
	public static int getScore(int pDifficulty, bool pFirstTime, int pTime, bool pUseMagic)
	{
		int score = 0;
		
		if (pFirstTime == true)
		{
			switch(pDifficulty)
			{
			case 0:
				score = score + 100;
				break;
			case 1:
				score = score + 200;
				break;
			case 2:
				score = score + 500;
				break;
			case 3:
				score = score + 1000;
				break;
			case 4:
				score = score + 1000;
				break;
			default:
				break;
			}

			if (pUseMagic == false)
			{
				score = score + 100; 
			}

			// getTimeForScore returns 0 for difficulty 4 and for any unmatched value, so with a
			// non-negative time the bonus is never positive and nothing is added. Times over the
			// budget also add nothing rather than taking points away.
			int bonusTime =  getTimeForScore(pDifficulty) - pTime;
			if (bonusTime > 0)
			{
				score = score + bonusTime; 
			}
			
		}else{
			switch(pDifficulty)
			{
			case 0:
				score = score + 50;
				break;
			case 1:
				score = score + 100;
				break;
			case 2:
				score = score + 200;
				break;
			case 3:
				score= score + 300;
				break;
			case 4:  
				score= score + 300;
				break;
			default:
				break;
			}
		}
		return score;
		
	}
	
	/// <summary>
	/// Returns the time budget in seconds for difficulty indexes 0 to 3; getScore subtracts the
	/// solve time from this value.
	/// </summary>
	private static int getTimeForScore(int pDifficulty)
	{
		switch(pDifficulty)
		{
		case 0:
			return 5*60; //5min
		case 1:
			return 10*60; // 10 min
		case 2:
			return 20*60; // 20 min
		case 3:
			return 40*60; // 40 min
		default:
			return 0;
		}
	}
}
