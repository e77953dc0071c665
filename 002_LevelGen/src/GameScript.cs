/*
 * Runs one play session. It builds a level from a random seed, moves the scene forward each frame
 * by speed scaled by timeScale and extraSpeedApplied, and turns that distance into points. Finish
 * saves the score, starts loading the end menu with activation held back, and tweens time to zero.
 * ReadyToLoadNextScene must come after Finish, because nextSceneLoad is only assigned there.
 */
using UnityEngine;
using DG.Tweening;

public class GameScript : MonoBehaviour
{

	public LevelGen.Level currentLevel;

	private SceneScript scene;

	public bool paused;
	public float timeScale = 1f;
	private float pointsMultiplier;


	private float points = 0f;
	private float pointsMeterRatio = 0.4f;
	public float gameAdvance;

	public float extraSpeedMult = 2f;
	private bool prevExtraSpeed;
	private float extraSpeedApplied = 1;
	public float extraSpeedTransitionTime = 1f;

	private float speed = 8.5f;
	private AsyncOperation nextSceneLoad;

	void Awake()
	{
		scene = GetComponent<SceneScript>();
	}

	void Start()
	{
        timeScale = 1.2f;
		StartNewGame();
	}

    public void UpdatePlayerDuplicated(bool isDuplicated)
    {
        currentLevel.SetModifier(LevelGen.Level.LevelModifier.TwinMode, isDuplicated);
    }

    public void StartNewGame()
    {
        // Each new game draws its level seed from the full int range.
        currentLevel = new LevelGen.Level(Random.Range(int.MinValue, int.MaxValue), 25, scene.GetPlayerSide);
        paused = false;
        scene.Initialize();
    }
	void Update()
	{
		if (!paused)
		{
			// Example: 8.5 speed × 0.02 s × 1.2 timeScale × 1 = 0.204 units, which adds 0.0816
			// points at the 0.4 ratio, or 0.1632 in twin mode.
			float advance = speed * Time.deltaTime * timeScale * extraSpeedApplied;
			gameAdvance += advance;
			points += (advance)*((currentLevel.GetModifier(LevelGen.Level.LevelModifier.TwinMode)==true)?2f:1f) * pointsMeterRatio;
			scene.MoveBy(advance);
			
		}
	}


	public int GetPoints()
	{
		// Points accumulate as a float, so GetPoints floors them; 12.9 reports as 12.
		return Mathf.FloorToInt(points);
	}

	public void AddPoints(int addedPoints)
	{
		points += addedPoints;
	}

	public void Finish()
	{
		SaveBestScore();
		
		nextSceneLoad = Application.LoadLevelAsync("EndGameMenu");
		// Holding activation lets the finish animation play; ReadyToLoadNextScene releases the
		// scene.
		nextSceneLoad.allowSceneActivation = false;
		// Update keeps running because paused stays false, but advance shrinks to zero as
		// timeScale drops.
		DOTween.To(()=>timeScale, x=>timeScale=x, 0f, 0.5f);
		scene.AnimateGameFinished();
	}

	private void SaveBestScore()
	{
		DataManager.m_score = GetPoints();
	}

	public void ReadyToLoadNextScene()
	{
		nextSceneLoad.allowSceneActivation = true;
	}
}
