using System;
using UnityEngine;
using SimpleJSON;

using ex2D;

using GoogleMobileAds;
using GoogleMobileAds.Api;
using Soomla.Store;


public class PlayerInfo {

	//Level info
	static readonly PlayerInfo instance = new PlayerInfo();
	private int currentSeason = -1; 
	public short currentLevel = -1;
	public short currentDifficulty = 0;
	public short currentGallery = 0;
	public Color galleryColor;
	public Color activeBgColor = Color.black;
	public bool isCurrentLevelIsTuesday = false;
	public bool loadSelectionLevelFromGameScene = false;

	private string[] tuesdayLevels;
	public bool CONNECTING_TO_CLOUD = false;

	private int currentTuesdayWeek;
	private int currentTuesdayScore = 0;

	private int [] scoreLevels;

	private bool[] tuesdayLevelFinished;
	private int numberOfTuesdayLevelCompleted;

	private int sardines;

	private string[] tuesdayLevelSeasonCompletedString;
	private int currentSeasonWeek = 0;

	private bool[] levelFinishedForCurrentSeason;

	//Magic paint info
	private int magicPaintBrushNumber;

	//Tutorial
	private short tutoState;

	//lastAdTimer
	private int lastAdTimer;

	//playTime
	private int playTime;

	//ads activated
	public bool haveBoughtRemoveAds = false;

	//game option
	private bool hasShownTutoMagic;
	private bool hasShownTutoHelp;

	private bool musicOn;
	private bool soundOn;

	//If the player want to throw the rainbow recolor
	private bool recolorOn;

	//continue button
	public bool isContinueLevel = false;

	private int continueLevelId = -1;
	private int continueLevelTime = -1;
	private string continueLevelSlots = string.Empty;

	public bool isContinueTuesdayLevel = false;
	private int continueTuesdayLevelId = -1;
	private int continueTuesdayLevelTime = -1;
	private string continueTuesdayLevelSlots = string.Empty;

	public bool isContinueTuesdaySeasonLevel = false;
	private int continueTuesdaySeasonLevelId = -1;
	private int continueTuesdaySeasonWeek = -1;
	private int continueTuesdaySeasonSeason = -1;
	private int continueTuesdaySeasonLevelTime = -1;
	private string continueTuesdaySeasonLevelSlots = string.Empty;

	//reveal level anim
	public bool revealLevel = false;

	//achievements
	private int[] achievementsValue;

	//return to tuesday season level or tuesday level
	public bool comeFromTuesdayGameScene = false;

	//save tmp sardines in level, not save to score yet, session not finished
	public int sardineToAddTmp = 0;

	public bool isDuringRedoneSeasonLevel = false;


	private GoogleMobileAds.Api.BannerView bannerView = null;


	private PlayerInfo(){
		
		scoreLevels = new int[Constants.NUMBER_OF_LEVELS_FOR_SAVE];
		tuesdayLevelSeasonCompletedString = new string[Constants.NUMBER_OF_TUESDAY_SEASONS];
		
		for (int i = 0; i < Constants.NUMBER_OF_LEVELS_FOR_SAVE; i++) {
			scoreLevels[i] = PlayerPrefs.GetInt("scoreLevels_" + i.ToString(), 0);
		}



		continueLevelId = PlayerPrefs.GetInt("continueLevelId", -1);
			continueLevelTime = PlayerPrefs.GetInt("continueLevelTime", -1);
			continueLevelSlots = PlayerPrefs.GetString("continueLevelSlots", string.Empty);
			continueTuesdayLevelId = PlayerPrefs.GetInt("continueTuesdayLevelId", -1);
			continueTuesdayLevelTime = PlayerPrefs.GetInt("continueTuesdayLevelTime", -1);
			continueTuesdayLevelSlots = PlayerPrefs.GetString("continueTuesdayLevelSlots", string.Empty);

		
		
		tuesdayLevels = new string[9];
		tuesdayLevelFinished = new bool[9];
		for (int i = 0; i < 9; i++) {
			tuesdayLevels[i] = PlayerPrefs.GetString("tuesdayLevels_" + i.ToString(), string.Empty); 
			tuesdayLevelFinished[i] = PlayerPrefs.GetInt("tuesdayLevelFinished_" + i.ToString(), 0) == 1 ? true : false ;
		}
		
		continueTuesdaySeasonLevelId = PlayerPrefs.GetInt("continueTuesdaySeasonLevelId", -1);
		continueTuesdaySeasonLevelTime = PlayerPrefs.GetInt("continueTuesdaySeasonLevelTime", -1);
		continueTuesdaySeasonLevelSlots = PlayerPrefs.GetString("continueTuesdaySeasonLevelSlots", string.Empty);
		continueTuesdaySeasonSeason = PlayerPrefs.GetInt("continueTuesdaySeasonSeason", -1);
		continueTuesdaySeasonWeek = PlayerPrefs.GetInt("continueTuesdaySeasonWeek", -1);
		
		for (int i = 0; i < Constants.NUMBER_OF_TUESDAY_SEASONS; i++) {
			tuesdayLevelSeasonCompletedString[i] = PlayerPrefs.GetString("tuesdaySeasonLevels_" + i.ToString(), string.Empty);
		}

		currentTuesdayWeek = PlayerPrefs.GetInt("currentTuesdayWeek", 0);
		currentTuesdayScore = PlayerPrefs.GetInt("currentTuesdayScore", 0);
		
		numberOfTuesdayLevelCompleted = PlayerPrefs.GetInt("numberOfTuesdayLevelCompleted", 0);
		
		sardines = PlayerPrefs.GetInt("sardines", 0);
		
		tutoState = (short)PlayerPrefs.GetInt("tutoState", 1);
		
		lastAdTimer = PlayerPrefs.GetInt("lastAdTimer", 0);
		
		playTime = PlayerPrefs.GetInt("playTime", 0);
		
		//Load game options 
		musicOn = PlayerPrefs.GetInt("music_on", 1) == 1 ? true : false ;
		soundOn = PlayerPrefs.GetInt("sound_on", 1) == 1 ? true : false ;
		recolorOn = PlayerPrefs.GetInt("recolor_on", 0) == 1 ? true : false ;
		hasShownTutoHelp = PlayerPrefs.GetInt("hasShownTutoHelp", 0) == 1 ? true : false ;
		hasShownTutoMagic = PlayerPrefs.GetInt("hasShownTutoMagic", 0) == 1 ? true : false ;
		
		magicPaintBrushNumber = PlayerPrefs.GetInt("magicPaintBrushNumber", 3);

		//Achievements
		achievementsValue = new int[Constants.ACHIEVEMENTS_NUMBER];
		
	

		for (int i=0; i<Constants.ACHIEVEMENTS_NUMBER; i++) {
			achievementsValue[i] = PlayerPrefs.GetInt("achievementsValue_" + i.ToString (), 0);
		}
	}

	public void saveInTheCloud(){
		if(CONNECTING_TO_CLOUD){
			
			string dataString = string.Empty;
			
			JSONNode node = JSON.Parse("{}" );
			
			//int
			for (int i = 0; i < Constants.NUMBER_OF_LEVELS_FOR_SAVE; i++) {
				node["data"]["scoreLevels"][i].AsInt = PlayerInfo.Instance.scoreLevels[i];
			}
			node["data"]["sardines"].AsInt = PlayerInfo.Instance.sardines;
			node["data"]["tutoState"].AsInt = PlayerInfo.Instance.tutoState;
			node["data"]["lastAdTimer"].AsInt = PlayerInfo.Instance.lastAdTimer;
			node["data"]["playTime"].AsInt = PlayerInfo.Instance.playTime;
			
			//Bool
			node["data"]["recolorOn"].AsBool = PlayerInfo.Instance.recolorOn;
			
			node["data"]["hasShownTutoHelp"].AsBool = PlayerInfo.Instance.hasShownTutoHelp;
			node["data"]["hasShownTutoMagic"].AsBool = PlayerInfo.Instance.hasShownTutoMagic;
			
			//Magic paint
			node["data"]["magicPaintBrushNumber"].AsInt = magicPaintBrushNumber;
			
			//Achievements
			for (int i=0; i<Constants.ACHIEVEMENTS_NUMBER; i++) {
				node["data"]["achievements"][i].AsInt = PlayerInfo.Instance.achievementsValue[i];
			}
			
			string dataToSave = node.ToString();
		}
	}	
	

	//Call only at the launch of the game, to keep the most high value of each save score of the player
	public void mergeLocalAndCloudData(){
		string cloudData = string.Empty;
		bool OSX_PB = false;
		if(cloudData != null && cloudData != string.Empty){
			
			JSONNode node = JSON.Parse(cloudData);

			if(node != null){
				
				//Save the cloud data on the currents saves if there is better mark in the cloud
				PlayerInfo.Instance.sardines = Mathf.Max(PlayerInfo.Instance.sardines, node["data"]["sardines"].AsInt);
				PlayerInfo.Instance.tutoState = (short)Mathf.Max(PlayerInfo.Instance.tutoState, node["data"]["tutoState"].AsInt);
				
				for (int i = 0; i < Constants.NUMBER_OF_LEVELS; i++) {
					PlayerInfo.Instance.scoreLevels[i] = Mathf.Max(PlayerInfo.Instance.scoreLevels[i], node["data"]["scoreLevels"][i].AsInt);
				}
				PlayerInfo.Instance.playTime = Mathf.Max(PlayerInfo.Instance.playTime, node["data"]["playTime"].AsInt);
				
				//choose choice that are OK
				if(!node["data"]["recolorOn"].AsBool){
					PlayerInfo.Instance.recolorOn = node["data"]["recolorOn"].AsBool;
				}
				
				
				
				PlayerInfo.Instance.magicPaintBrushNumber = Mathf.Max(magicPaintBrushNumber, node["data"]["magicPaintBrushNumber"].AsInt);
				
				
				for(int i=0; i<Constants.ACHIEVEMENTS_NUMBER; i++){
					PlayerInfo.Instance.achievementsValue[i] = Mathf.Max(PlayerInfo.Instance.achievementsValue[i], node["data"]["achievements"][i].AsInt);
				}
				

				if(node["data"]["hasShownTutoHelp"].AsBool){
					PlayerInfo.Instance.hasShownTutoHelp = node["data"]["hasShownTutoHelp"].AsBool;
				}
				if(node["data"]["hasShownTutoMagic"].AsBool){
					PlayerInfo.Instance.hasShownTutoMagic = node["data"]["hasShownTutoMagic"].AsBool;
				}

				saveAllLocalDataAfterMerge();
				
				
				saveInTheCloud();
				
			}
		}
	}
	
	public static PlayerInfo Instance {
		get {
			return instance;
		}
	}

	public int getSardines() {
		return sardines;
	}

	public void addSardines(int pSardinesToAdd) {

		if (sardines + pSardinesToAdd < 999999999){
			sardines += pSardinesToAdd;
		} else {
			sardines = 999999999;
		}
		
		PlayerPrefs.SetInt("sardines", sardines);
		PlayerPrefs.Save();
		
		//AchievementSend
		AchievementManager.Instance.checkAndReplaceAchievement(9, sardines);

#if UNITY_EDITOR
		
#else
		if(Social.Active.localUser.authenticated){
			Social.Active.ReportScore(sardines, "YOUR_SARDINES_LEADERBOARD_ID", success => {return;});
		}	
#endif
	}


	private void saveAllLocalDataAfterMerge() {
		//magic paint brush
		PlayerPrefs.SetInt("magicPaintBrushNumber", magicPaintBrushNumber);
		
		//score player
		PlayerPrefs.SetInt("sardines", sardines);
		
		PlayerPrefs.SetInt("playTime", playTime);
		PlayerPrefs.SetInt("lastAdTimer", lastAdTimer);
		
		PlayerPrefs.SetInt("tutoState", tutoState);
		
		//stars
		for (int i = 0; i < Constants.NUMBER_OF_LEVELS; i++) {
			PlayerPrefs.SetInt("scoreLevels_" + i.ToString(), PlayerInfo.Instance.scoreLevels[i]);
		}
		
		//achievements
		for (int i = 0; i < Constants.ACHIEVEMENTS_NUMBER; i++) {
			PlayerPrefs.SetInt("achievementsValue_" + i.ToString(), PlayerInfo.Instance.achievementsValue[i]);
		}
		

		
		//options
		if(recolorOn) PlayerPrefs.SetInt("recolor_on", 1);
		else PlayerPrefs.SetInt("recolor_on", 0);
		
		
		if(hasShownTutoHelp) PlayerPrefs.SetInt("hasShownTutoHelp", 1);
		else PlayerPrefs.SetInt("hasShownTutoHelp", 0);
		
		if(hasShownTutoMagic) PlayerPrefs.SetInt("hasShownTutoMagic", 1);
		else PlayerPrefs.SetInt("hasShownTutoMagic", 0);

		PlayerPrefs.Save();
	}

	public void addMagicPaintBrush(int pNumber) {
		magicPaintBrushNumber += pNumber;
		PlayerPrefs.SetInt("magicPaintBrushNumber", magicPaintBrushNumber);
		PlayerPrefs.Save();
	}

	public void addMagicPaintBrush() {
		addMagicPaintBrush(1);
	}

	public int getMagicPaintBrushNumber() {
		return magicPaintBrushNumber;
	}

	public void useOneMagicPaintBrushNumber() {
		magicPaintBrushNumber--;
		PlayerPrefs.SetInt("magicPaintBrushNumber", magicPaintBrushNumber);
		PlayerPrefs.Save();
	}

	public void setContinueLevel(int pId ,	string pSlotsValue , int pTime) {
		continueLevelId = pId;
		continueLevelSlots = pSlotsValue;
		continueLevelTime = pTime;
		
		PlayerPrefs.SetInt("continueLevelId", continueLevelId);
		PlayerPrefs.SetInt("continueLevelTime", continueLevelTime);
		PlayerPrefs.SetString("continueLevelSlots", continueLevelSlots);
		
		PlayerPrefs.Save();
	}

	public void setContinueTuesdayLevel(int pId ,	string pSlotsValue , int pTime) {
		continueTuesdayLevelId = pId;
		continueTuesdayLevelSlots = pSlotsValue;
		continueTuesdayLevelTime = pTime;
		
		PlayerPrefs.SetInt("continueTuesdayLevelId", continueTuesdayLevelId);
		PlayerPrefs.SetInt("continueTuesdayLevelTime", continueTuesdayLevelTime);
		PlayerPrefs.SetString("continueTuesdayLevelSlots", continueTuesdayLevelSlots);
		
		PlayerPrefs.Save();
	}

	public void setContinueTuesdaySeasonLevel(int pId ,	string pSlotsValue , int pTime, int pSeason, int pWeek) {
		continueTuesdaySeasonLevelId = pId;
		continueTuesdaySeasonSeason = pSeason;
		continueTuesdaySeasonWeek = pWeek;
		continueTuesdaySeasonLevelSlots = pSlotsValue;
		continueTuesdaySeasonLevelTime = pTime;
		
		PlayerPrefs.SetInt("continueTuesdaySeasonLevelId", continueTuesdaySeasonLevelId);
		PlayerPrefs.SetInt("continueTuesdaySeasonSeason", continueTuesdaySeasonSeason);
		PlayerPrefs.SetInt("continueTuesdaySeasonWeek", continueTuesdaySeasonWeek);
		PlayerPrefs.SetInt("continueTuesdaySeasonLevelTime", continueTuesdaySeasonLevelTime);
		PlayerPrefs.SetString("continueTuesdaySeasonLevelSlots", continueTuesdaySeasonLevelSlots);
		
		PlayerPrefs.Save();
	}

	public void resetContinueLevel() {
		setContinueLevel(-1, string.Empty, 0);
		isContinueLevel = false;
	}

	public void resetContinueTuesdaysLevel() {
		setContinueTuesdayLevel(-1, string.Empty, 0);
		isContinueTuesdayLevel = false;
	}

	public void resetContinueTuesdaySeasonLevel() {
		setContinueTuesdaySeasonLevel(-1, string.Empty, 0, -1, -1);
		isContinueTuesdaySeasonLevel = false;
	}

	public int getContinueLevelId() {
		return continueLevelId;
	}

	public string getContinueLevelSlots() {
		return continueLevelSlots;
	}

	public int getContinueLevelTime() {
		return continueLevelTime;
	}
	
	public int getContinueTuesdayLevelId() {
		return continueTuesdayLevelId;
	}
	
	public string getContinueTuesdayLevelSlots() {
		return continueTuesdayLevelSlots;
	}
	
	public int getContinueTuesdayLevelTime() {
		return continueTuesdayLevelTime;
	}

	public bool isTuesdayLevelFinished(int pIndex) {
		return tuesdayLevelFinished[pIndex];
	}	

	public int getContinueTuesdaySeasonLevelId() {
		return continueTuesdaySeasonLevelId;
	}

	public string getContinueTuesdaySeasonLevelSlots() {
		return continueTuesdaySeasonLevelSlots;
	}

	public void setContinueTuesdaySeasonLevelSlots(string pValue) {
		continueTuesdaySeasonLevelSlots = pValue;
	}
	
	public int getContinueTuesdaySeasonLevelTime() {
		return continueTuesdaySeasonLevelTime;
	}

	public int getContinueTuesdaySeasonSeason() {
		return continueTuesdaySeasonSeason;
	}
	
	public int getContinueTuesdaySeasonWeek() {
		return continueTuesdaySeasonWeek;
	}

	public void setTuesdayLevelFinished(int pIndex, bool pValue) {
		
		
		tuesdayLevelFinished[pIndex] = pValue;
		
		bool anyUnfinished = false;
		
		
		revealLevel = true;
		
		for(int i = 0 ; i < 9 && !anyUnfinished; i++){
			anyUnfinished = !tuesdayLevelFinished[i];
		}
		
		if(!anyUnfinished){
			numberOfTuesdayLevelCompleted ++;
			PlayerPrefs.SetInt("numberOfTuesdayLevelCompleted", numberOfTuesdayLevelCompleted);
			
			AchievementManager.Instance.checkAndReplaceAchievement(7, 1);
		
			AchievementManager.Instance.checkAndReplaceAchievement(8, numberOfTuesdayLevelCompleted);
		}
		
		
		PlayerPrefs.SetInt("tuesdayLevelFinished_" + pIndex, pValue ? 1 : 0);
		PlayerPrefs.Save();
	}

	public bool allTuesdayLevelFinished () {
		for(int i = 0 ; i < 9 ; i++){
			if(!tuesdayLevelFinished[i]){
				return false;
			}
		}
		return true;
	}

	public bool isLevelFinished(int pIndex) {
		if (pIndex > 0) {
			return scoreLevels[pIndex - 1 ] > 0 ;
		}else {
			Debug.LogError("pIndex = " + pIndex);
		}
		
		return false;
	}

	public int getNumberOfStarsForThisLevel(int pIndex) {
		if (pIndex > 0) {
			return scoreLevels[pIndex - 1];
		}else {
			Debug.LogError("pIndex = " + pIndex);
		}
		
		return 0;
	}
	
	public void setLevelScore(int pIndex, int pValue) {
		if (pIndex > 0) {
			if(scoreLevels[pIndex - 1 ] <= 0){
				revealLevel = true;
			}		

			if (pValue > scoreLevels[pIndex - 1 ]) {
				scoreLevels[pIndex - 1 ] = pValue;
				PlayerPrefs.SetInt("scoreLevels_" + (pIndex-1), pValue);
				PlayerPrefs.Save();
			}
		}
	}
	
	public bool isLevelFirstAchieved(int pIndex) {
		if (pIndex > 0) {
			return scoreLevels[pIndex - 1 ] <= 0;
		}
		return false;
	}

	public int getNumberOfLevelForThisGallery(int pDifficulty, int pGallery) {
		int firstLevel = Constants.NUMBER_OF_LEVEL_PER_DIFFICULTY * pDifficulty + (pGallery - 1) * Constants.NUMBER_OF_LEVEL_PER_GALLERY;
		int lastLevel = firstLevel + Constants.NUMBER_OF_LEVEL_PER_GALLERY;
		
		int numberOfCompletedLevel = 0;
		
		for (int i = firstLevel; i < lastLevel; i++) {
			if (scoreLevels[i] > 0) {
				numberOfCompletedLevel++;
			}
		}

		AchievementManager.Instance.checkAndReplaceAchievement(1, numberOfCompletedLevel);
		
		return numberOfCompletedLevel;
	}

	public int getNumberOfStarsForThisGallery(int pDifficulty, int pGallery) {
		int firstLevel = Constants.NUMBER_OF_LEVEL_PER_DIFFICULTY * pDifficulty + (pGallery - 1) * Constants.NUMBER_OF_LEVEL_PER_GALLERY;
		int lastLevel = firstLevel + Constants.NUMBER_OF_LEVEL_PER_GALLERY;
		
		int numberOfStars = 0;

		for (int i = firstLevel; i < lastLevel; i++) {
			if (scoreLevels[i] > 0) {
				numberOfStars += scoreLevels[i];
			}
		}
		return numberOfStars;
	}
	

	public int getNumberOfLevelForThisDifficulty(int pDifficulty) {
		int firstLevel = Constants.NUMBER_OF_LEVEL_PER_DIFFICULTY * pDifficulty ;
		int lastLevel = firstLevel + Constants.NUMBER_OF_LEVEL_PER_DIFFICULTY;
		
		int numberOfCompletedLevel = 0;
		
		for (int i = firstLevel; i < lastLevel; i++) {
			if (scoreLevels[i] > 0) {
				numberOfCompletedLevel++;
			}
		}

		AchievementManager.Instance.checkAndReplaceAchievement(2, numberOfCompletedLevel);	
		return numberOfCompletedLevel;
	}

	public int getNumberOfStarsForThisDifficulty(int pDifficulty) {
		int firstLevel = Constants.NUMBER_OF_LEVEL_PER_DIFFICULTY * pDifficulty;
		int lastLevel = firstLevel + Constants.NUMBER_OF_LEVEL_PER_DIFFICULTY;
		
		int numberOfStars = 0;
		
		for (int i = firstLevel; i < lastLevel; i++) {
			if (scoreLevels[i] > 0) {
				numberOfStars += scoreLevels[i];
			}
		}
		return numberOfStars;
	}

	//Get the number of stars the current player has
	public int getNumberOfStars() {
		int result = 0;
		
		for (int i = 0; i < Constants.NUMBER_OF_LEVELS_FOR_SAVE; i++) {
		 	if (scoreLevels[i] > 0) {
				result += scoreLevels[i] ;
			}
		}
		
		AchievementManager.Instance.checkAndReplaceAchievement(4, result);
	
		return result ;
	}

	//Get the number of levels the current player has found
	public int getNumberOfLevels() {
		int result = 0;
		
		for (int i = 0; i < Constants.NUMBER_OF_LEVELS_FOR_SAVE; i++) {
			if (scoreLevels[i] > 0) {
				result ++;
			}
		}
		
		AchievementManager.Instance.checkAndReplaceAchievement(3, result);
		
		return result ;
	}

	public int getDifficultyFromLevelId(int pLevelId) {
		return (int) Mathf.Floor(pLevelId /Constants.NUMBER_OF_LEVEL_PER_DIFFICULTY) ;
	}

	public int getGalleryFromLevelId(int pLevelId) {
			
		int result = 0;
		
		if (pLevelId == -1) {
			return result;
		}

		result = (pLevelId - (getDifficultyFromLevelId(pLevelId) * Constants.NUMBER_OF_LEVEL_PER_DIFFICULTY)) / Constants.NUMBER_OF_LEVEL_PER_GALLERY + 1;
		
		if (pLevelId % Constants.NUMBER_OF_LEVEL_PER_GALLERY == 0 && pLevelId % Constants.NUMBER_OF_LEVEL_PER_DIFFICULTY != 0) {
			result --;
		}

		return result;
	}

	//local week tuesday level
	public string getTuesdayXml(int pIndex) {
		return tuesdayLevels[pIndex];
	}

	public void setTuesdayXml(int pIndex, string pXml) {
		tuesdayLevels[pIndex] = pXml;
		PlayerPrefs.SetString("tuesdayLevels_" + pIndex, pXml);
		PlayerPrefs.Save();
	}

	public int getCurrentTuesdayScore() {
		return currentTuesdayScore;
	}

	public void addCurrentTuesdayScore(int pAddToScore) {
		currentTuesdayScore += pAddToScore;
		
		PlayerPrefs.SetInt("currentTuesdayScore", currentTuesdayScore);
		PlayerPrefs.Save();
		
	}

	public void reinitCurrentTuesdayScore() {
		currentTuesdayScore = 0;
		PlayerPrefs.SetInt("currentTuesdayScore", currentTuesdayScore);

		for(int i = 0 ; i < 9 ; i++){
			tuesdayLevelFinished[i] = false;
			PlayerPrefs.SetInt("tuesdayLevelFinished_" + i, 0);
		}
		PlayerPrefs.Save();
		
		resetContinueTuesdaysLevel();
	}

	public int getCurrentWeek() {
		return currentTuesdayWeek;
	}
	
	public void setCurrentWeek(int pWeek) {
		currentTuesdayWeek = pWeek;
		PlayerPrefs.SetInt("currentTuesdayWeek", currentTuesdayWeek);
		PlayerPrefs.Save();
	}
	
	public void addPlayingTime(int pTime) {
		playTime += pTime;
		lastAdTimer += pTime;
		PlayerPrefs.SetInt("playTime", playTime);
		PlayerPrefs.SetInt("lastAdTimer", lastAdTimer);
		
		PlayerPrefs.Save();
		
#if UNITY_EDITOR
		
#else
		if(Social.Active.localUser.authenticated){
			Social.Active.ReportScore(playTime, "YOUR_PLAYING_TIME_LEADERBOARD_ID", success => {return;});
		}	
#endif
	
	}
	
	public void reinitAdTimer() {
		lastAdTimer = 0;
		PlayerPrefs.SetInt("lastAdTimer", lastAdTimer);
		PlayerPrefs.Save();
	}

	public short getTutorialState() {
		return tutoState;
	}
	
	public string[] getCurrentTutorialString() {
		string[] result;
		
		if (getTutorialState() == 1) {
			result = new string[2];
			result[0] = LanguageManager.Instance.getString("tuto1");
			result[1] = LanguageManager.Instance.getString("tuto2");
		} else {
			result = new string[1];
			result[0] = LanguageManager.Instance.getString("tuto" + (getTutorialState() + 1));
		}
		
		return result;
	}
	
	public string[] getAllTutorialString()
	{
		string[] result = new string[3];
		for (int i = 0; i < 3; i++) {
			result[i] = LanguageManager.Instance.getString("tuto" + (i + 1));
		}
		return result;
	}

	public void incrementeTutorialState() {
		tutoState ++;
		PlayerPrefs.SetInt("tutoState", tutoState);
		PlayerPrefs.Save();
	}
	
	public bool mustShowTutoHelp() {
		if (!hasShownTutoHelp) {
			hasShownTutoHelp = true;
			PlayerPrefs.SetInt("hasShownTutoHelp", 1);
			PlayerPrefs.Save();
			return true;
		}
		return false;
	}
	
	public bool mustShowTutoMagic() {
		if (!hasShownTutoMagic) {
			hasShownTutoMagic = true;
			PlayerPrefs.SetInt("hasShownTutoMagic", 1);
			PlayerPrefs.Save();
			return true;
		}
		return false;
	}


	public bool isMusicOn() {
		return musicOn;
	}

	public void setMusicOn(bool pMusicOn) {
		musicOn = pMusicOn;
		
		if (pMusicOn) {
			PlayerPrefs.SetInt("music_on", 1);
		} else {
			PlayerPrefs.SetInt("music_on", 0);
		}

		PlayerPrefs.Save();
	}

	public void setSoundOn(bool pSoundOn) {
		soundOn = pSoundOn;
		
		if (pSoundOn) {
			PlayerPrefs.SetInt("sound_on", 1);
		} else {
			PlayerPrefs.SetInt("sound_on", 0);
		}

		PlayerPrefs.Save();
	}
	
	public bool isSoundOn() {
		return soundOn;
	}
	
	public void setRecolorOn(bool pRecolorOn) {
		recolorOn = pRecolorOn;
		if (pRecolorOn) {
			PlayerPrefs.SetInt("recolor_on", 1);
		} else {
			PlayerPrefs.SetInt("recolor_on", 0);
		}
		PlayerPrefs.Save();
	}
	
	public bool isRecolorOn() {
		return recolorOn;
	}

	public void mustDisableSound(){
		if(Instance.isSoundOn()){
			AudioListener.volume = 1;
		} else {
			AudioListener.volume = 0;
		}
	}
	
	public int getAchievementValue(int pIndex) {
		return achievementsValue[pIndex];
	}
	
	public void setAchievementValue(int pIndex, int pValue) {
		achievementsValue[pIndex] = pValue;
		PlayerPrefs.SetInt("achievementsValue_" + pIndex, pValue);
		PlayerPrefs.Save();
	}
	
	public bool shouldDisplayAds() {
		return StoreInventory.GetItemBalance(PicrossAssets.NO_ADDS.ID) < 1;
	}

	public void disableAds(){
		haveBoughtRemoveAds = true;
		
		if(bannerView != null){
			bannerView.Destroy();
		}
	}

	public void loadAd()
	{
		bannerView = new BannerView(Constants.ADMOB_BANNER_UNIT_ID, AdSize.SmartBanner, AdPosition.Bottom);
		AdRequest request = new AdRequest.Builder().Build();
		bannerView.LoadAd(request);
	}
	
	public bool shouldDisplayInterstitielAds() {
		return shouldDisplayAds() && lastAdTimer > 300;
	}

	//Tuesday seasons

	public int getCurrentSeason() {
		return currentSeason;
	}
	
	public void setCurrentSeason(int pSeason) {
		if (currentSeason != pSeason && pSeason != -1) {
			levelFinishedForCurrentSeason = getSeasonLevelsForYear ((short)pSeason);
		}
		currentSeason = pSeason;
	}
	
	public bool[] getSeasonLevelFinishForWeek (short pWeek) {
		bool[] result = new bool[9];
		for (int i = 0; i < 9; i++) {
			result [i] = levelFinishedForCurrentSeason [(pWeek - 1) * 9 + i];
		}
		return result;
	}
	
	public void setCurrentSeasonWeek (int pWeek) {
		currentSeasonWeek = pWeek;
	}
	
	public int getCurrentSeasonWeek() {
		return currentSeasonWeek;
	}

	public bool isDuringTuesdaySeason() {
		return currentSeason >= 0;
	}

	public bool[] getSeasonLevelsForYear(short pYear) {
		string resultString = tuesdayLevelSeasonCompletedString[pYear - 1];
		
		int arraySize = 468;
		bool[] result = new bool[arraySize];
		
		for (int i = 0; i < arraySize; i++) {
			result[i] = false;
		}
		
		string[] individualLevels = resultString.Split('-');


		foreach (string individualLevel in individualLevels) {
			string[] weekAndLevel = individualLevel.Split('_');
			if (weekAndLevel.Length >= 2) {
				int index = (int.Parse(weekAndLevel[0]) - 1) * 9 + int.Parse(weekAndLevel[1]) - 1;
				result[index] = true;
			}
		}
		
		return result;
	}
	
	public void setSeasonLevelFinish(int pWeek , int pLevel) {
		setSeasonLevelFinish(pWeek, pLevel, true);
	}
	
	public void setSeasonLevelFinish(int pWeek , int pLevel, bool pValue) {
		int index =(pWeek - 1) * 9 + pLevel - 1;
		levelFinishedForCurrentSeason[index] = pValue;
		
		if(!isDuringRedoneSeasonLevel){
			saveSeasonLevelForCurrentYear();
		}
		
		revealLevel = pValue;
	}
	
	public void activeDuringRedoneSeason(){
		isDuringRedoneSeasonLevel = true;
		
		for(int i = 0; i < 9 ; i++){
			PlayerInfo.Instance.setSeasonLevelFinish(PlayerInfo.Instance.getCurrentSeasonWeek(), i+1, false);
		}
	}
	
	public void reinitDuringRedoneSeason(){
		if(isDuringRedoneSeasonLevel){
			isDuringRedoneSeasonLevel = false;
			
			for(int i = 0; i < 9 ; i++){
				PlayerInfo.Instance.setSeasonLevelFinish(PlayerInfo.Instance.getCurrentSeasonWeek(), i+1);
			}
		}
	}
	
	
	
	private void saveSeasonLevelForCurrentYear() {
		int arraySize = 468;
		string result = string.Empty;
		
		for (int i = 0; i < arraySize; i++) {
			if(levelFinishedForCurrentSeason[i]){
				result += (i/9+1) + "_" + (i%9+1) + "-";
			}
		}

		tuesdayLevelSeasonCompletedString[currentSeason - 1] = result;
		PlayerPrefs.SetString("tuesdaySeasonLevels_" + (currentSeason - 1), PlayerInfo.Instance.tuesdayLevelSeasonCompletedString[currentSeason - 1]);
		PlayerPrefs.Save();
	}

}
