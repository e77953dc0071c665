/*
 * Runs the play scene, in which the camera scrolls upward and one or two player bodies are pushed
 * between a left and a right wall. It builds floor, spike, block, doubler and coin objects from
 * the current level's tile rows and reacts to the players' collisions. Awake publishes the
 * instance as Current and caches GameScript, the background and the camera. Initialize must run
 * next: it builds the pools, sizes the tiles and spawns the first rows. MoveBy then moves the
 * camera and calls CreateTiles whenever a whole row is crossed. FixedUpdate steps each present
 * player, and twin mode keeps the spare PlayerScript in pObjectBackup, swapping it in and out of
 * the two player slots.
 */
using UnityEngine;
using DG.Tweening;
using System;
using UnityEngine.UI;
using LevelGen;

public partial class SceneScript : MonoBehaviour {


    /// <summary>
    /// When false, PlayerTouchedSpike returns at once, so spikes remove no player.
    /// </summary>
    public static bool playerDeadOnSpike = true;
    /// <summary>
    /// When true, FixedUpdate uses the airborne hover branch that tweens a player across; when
    /// false it only pushes each player toward its nearer wall.
    /// </summary>
    public static bool devDisableOscilation = true;
    /// <summary>
    /// When set, CreateTile places no spike or block objects, only the shared floor column.
    /// </summary>
    public static bool devDisableSpikes;
    /// <summary>
    /// Set in Awake, so the last SceneScript to wake replaces any earlier one.
    /// </summary>
    private static SceneScript current;
    public static SceneScript Current
    {
        get
        {
            return current;
        }
    }

    /// <summary>
    /// World height of the visible scene; rows per screen, spawn heights and the scene top all
    /// derive from it through GetSceneHeight.
    /// </summary>
    private float sceneHeight = 2f;
    /// <summary>
    /// Returned by GetTilesPerScene, which sizes the quick-loss window in DestroySecondPlayer.
    /// </summary>
    private float sceneTileNum = 30;

    /// <summary>
    /// Vertical offset from the camera base at which PlayerJump pins every player on each physics
    /// step.
    /// </summary>
    public float playerPositionFromMid;
    /// <summary>
    /// pObjectBackup holds the inactive spare body that DuplicatePlayer activates and
    /// DestroySecondPlayer stores back.
    /// </summary>
    public PlayerScript playerObject, playerCloneObject, pObjectBackup;

    public GameObject panelSpikes, panelFloor, panelDynamic,
                      floorPrefab, objectSpikePrefab,
                      objectDoublerPrefab, coinPrefab;
    /// <summary>
    /// Local scale given to each doubler spawned by CreateTiles.
    /// </summary>
    public Vector3 duplicatorScale = new Vector3(0.25f, 0.25f, 0.25f);
    /// <summary>
    /// Set once in Initialize from the floor prefab scale; every row position is a multiple of
    /// tileHeight.
    /// </summary>
    private float tileWidth = 0, tileHeight = 0;
    private GameScript game;
    private Background bg;

    public Text tutoLeft, tutoRight, tutoTwins;


    /// <summary>
    /// Index of the last spawned row. GetSpawningPosY turns it into a Y coordinate, so it is
    /// incremented before CreateTile is called for that row.
    /// </summary>
    private int tilesGenerated = 0;


    public Text metersLabel;
    private Vector3 metersLabelPos;
    private float startingMeters = 0f;

    private SimpleStaticPool poolSquare, poolTriangle, poolCoins;

    public ExplosionObj explosion1, explosion2;
    public GameObject wave;
    private bool achKeepItSimpleProcessed = true;

    /// <summary>
    /// achTwinModePoints stores the points at duplication, achSideSwitches counts wall changes for
    /// Bipolar, and achCoinBuffer counts coins between Pointer reports.
    /// </summary>
    private int achTwinModePoints, achSideSwitches, achCoinBuffer;
    private bool achFarAway;
    /// <summary>
    /// achTwinDestroyed counts consecutive twins lost soon after appearing, achPlayerDupedAt is the
    /// level length at duplication, and achLastFortuneCoins counts coins caught in the air since
    /// the last change in ground contact.
    /// </summary>
    private int achTwinDestroyed, achPlayerDupedAt, achLastFortuneCoins;
    public RectTransform achievementBadge;
    public Text achievementName;
    private bool animatedTapTap;
    /// <summary>
    /// Player that ended the run; FinishGame detaches it from its parent and TakeScreenshot shows
    /// its sprite.
    /// </summary>
    private PlayerScript lastPlayerOnScreen;

    /// <summary>
    /// The debug handler is subscribed here and removed again in OnDestroy, so a destroyed scene
    /// gets no more achievement callbacks.
    /// </summary>
    void Awake()
    {
        bg = GameObject.FindGameObjectWithTag("Background").GetComponent<Background>();

        gameStarted = true;
        current = this;
        game = GetComponent<GameScript>();
        game.paused = false;
        mainCamera = Camera.main.transform;
        mainCameraBase = mainCamera.transform.root;

        if (CommonApp.isDebugEnabled)
        {
            AchManager.onAchievementReported += DisplayDebugAchievement;
        }
    }

    void Start()
    {
        metersLabelPos = metersLabel.rectTransform.localPosition;
    }

    void OnDestroy()
    {
        if (CommonApp.isDebugEnabled)
        {
            AchManager.onAchievementReported -= DisplayDebugAchievement;
        }
    }

    /// <summary>
    /// Opens the badge in 0.4 s, holds it for 4 s, closes it in 0.4 s, then hides it. DOKill first
    /// stops any sequence still running on the badge, so a new report restarts the animation
    /// instead of stacking on the old one.
    /// </summary>
    void DisplayDebugAchievement(string name)
    {
        achievementName.text = "Unloked: " + name;
        achievementBadge.DOKill();
        achievementBadge.gameObject.SetActive(true);
        Sequence s = DOTween.Sequence().SetTarget(achievementBadge);
        s.Append(achievementBadge.DOScaleY(1f, 0.4f));
        s.AppendInterval(4f);
        s.Append(achievementBadge.DOScaleY(0f, 0.4f));
        s.AppendCallback(() => { achievementBadge.gameObject.SetActive(false); });
    }


    /// <summary>
    /// Draws GetCount objects from the pool and parks each one 20 units below the origin, so new
    /// instances start out of view; with deactivate set, each is also switched off through
    /// GetLastReturned.
    /// </summary>
    void FillPool(SimpleStaticPool p, bool deactivate = false)
    {
        for (int i = 0; i < p.GetCount(); i++)
        {
            p.GetFromPool().trans.position = Vector3.down * 20f;


            if (deactivate)
            {
                p.GetLastReturned().gameObject.SetActive(false);
            }
        }
    }



    /// <summary>
    /// Order matters: the pools must exist before any tile is built, and tileWidth and tileHeight
    /// must be set before any Y position is computed. startingMeters is read while it is still 0,
    /// so it becomes the player's starting Y divided by 4.
    /// </summary>
    public void Initialize()
    {
        Application.targetFrameRate = 60;
        playerObject.scene = this;
        int trianglesSpawned = 40;
        int bricksSpawned = 8;
        int coinsSpawned = 35;
        poolSquare = new SimpleStaticPool(bricksSpawned, floorPrefab, panelFloor);
        poolTriangle = new SimpleStaticPool(trianglesSpawned, objectSpikePrefab, panelSpikes);
        poolCoins = new SimpleStaticPool(coinsSpawned, coinPrefab, panelDynamic);

        FillPool(poolSquare);
        FillPool(poolTriangle);
        FillPool(poolCoins);

        float overlapperScale = 1.14f;
        // A tile is the prefab scale times 1.14 times 0.999; for example, a scale of 0.1 gives
        // about 0.1139.
        tileWidth = floorPrefab.transform.localScale.x * overlapperScale * 0.999f;
        tileHeight = floorPrefab.transform.localScale.y * overlapperScale * 0.999f;


        CreateInitialTiles();
        CreateTiles();

        startingMeters = GetMetersFromPos();

        // Initial upward kick of 3.9 times playerVel, which is 0.702.
        playerObject.rb2d.velocity = (Vector2.up * playerVel * 3.9f);
        AudioManager.Instance.PlayOne(AudioClips.Clip.WaveEffectOnStart);
        AnimateTuto(0);
    }

    /// <summary>
    /// Starts at 1 and adds 1 for each active modifier, so TwinMode together with SuperSpeed gives
    /// 3.
    /// </summary>
    private float GetScoreMultiplier()
    {
        float multiplier = 1f;
        if (game.currentLevel.GetModifier(LevelGen.Level.LevelModifier.TwinMode))
            multiplier+= 1f;
        if (game.currentLevel.GetModifier(LevelGen.Level.LevelModifier.SuperSpeed))
            multiplier += 1f;

        return multiplier;
    }

    /// <summary>
    /// Shows the text in black and pulses it toward grey 8 times in yoyo, 0.4 s per leg. It then
    /// fades the text to transparent over 1 s and hides it.
    /// </summary>
    void AnimateTextColor(Text t)
    {
        t.gameObject.SetActive(true);
        t.color = Color.black;
        float pulseDuration = 0.4f;
        Color pulseColor = new Color(0.3f, 0.3f, 0.3f, 0.8f);
        Color endColor = new Color(0.5f, 0.5f, 0.5f, 0f);
        t.DOColor(pulseColor, pulseDuration).SetEase(Ease.OutSine).SetLoops(8, LoopType.Yoyo)
            .OnComplete(() => { t.DOColor(endColor, 1f).OnComplete(() => { t.gameObject.SetActive(false); }); });
    }

    bool gameStarted;

    Transform mainCameraBase;
    Transform mainCamera;

    /// <summary>
    /// Clearing gameStarted stops Update from refreshing the score and FixedUpdate from stepping
    /// the players. lastPlayerOnScreen must already be set by the caller.
    /// </summary>
    private void FinishGame()
    {
        gameStarted = false;
        lastPlayerOnScreen.transform.parent = null;

        game.Finish();
    }


    /// <summary>
    /// Rows covered by the current floor strip, and the pooled object that draws it; CreateTile
    /// stretches this strip rather than taking a new square.
    /// </summary>
    int lastFloorStarted, lastFloorGoesTo;
    ObjBaked lastFloorSprite;
    /// <summary>
    /// Fills the first screen with plain floor, without reading the level. tilesGenerated starts at
    /// -2 and is incremented before each tile, so rows -1 through E are drawn, where E is the
    /// screen row count plus 3. With tileHeight 0.1139, E is 17 + 3 = 20, giving 22 rows. Every row
    /// after the first extends the same strip, which then grows in sideways.
    /// </summary>
    void CreateInitialTiles()
    {
        tilesGenerated = -2;
        for (int end = (int)(GetSceneHeight() / tileHeight) + 3, i = tilesGenerated; i < end; i++)
        {
            tilesGenerated++;
            CreateTile(LevelSegment.Type.Floor, LevelSegment.Side.Left);
        }
        AddFloorAnim(lastFloorSprite);
    }

    /// <summary>
    /// Spawns every level row not yet spawned, up to the level's current length, so a repeated call
    /// adds only new rows. Level row i is drawn at spawned row i + 1, because tilesGenerated is
    /// incremented first. Each row gets a left tile and a right tile, possibly a doubler, and then
    /// the level's coin queue is drained.
    /// </summary>
    public void CreateTiles()
    {
        int fullLevelLength = game.currentLevel.GetLevelCurrentLenght();
        var tile = game.currentLevel.GetTileAt((int)(game.gameAdvance + GetSceneHeight() / tileHeight) - 1, LevelSegment.Side.Left);


        for (int i = tilesGenerated; i < fullLevelLength; i++)
        {

            tilesGenerated++;
            CreateTile(game.currentLevel.GetTileAt(i, LevelSegment.Side.Left), LevelSegment.Side.Left);

            CreateTile(game.currentLevel.GetTileAt(i, LevelSegment.Side.Right), LevelSegment.Side.Right);



            // No doublers appear while TwinMode is on. The doubler goes on the side opposite the
            // player: 3.5 tile widths out if that side's tile is a spike, otherwise 1.5. For
            // example, a player on the left with a right spike gives x = 3.5 * tileWidth.
            if (!(game.currentLevel.GetModifier(LevelGen.Level.LevelModifier.TwinMode))
                && game.currentLevel.ShouldSpawnDuplicatorOnPos(i))
            {
                // Whichever player still exists decides the side.
                var player = playerObject == null ? playerCloneObject : playerObject;
                var onLeft = PlayerIsOnTheLeft(player);
                float mult = game.currentLevel.GetTileAt(i, onLeft ? LevelSegment.Side.Right : LevelSegment.Side.Left)
                    == LevelSegment.Type.Spike ?
                    3.5f : 1.5f;


                var dupl = CommonApp.CreateObject(panelDynamic, objectDoublerPrefab.gameObject).GetComponent<ObjBaked>();
                dupl.trans.localScale = duplicatorScale;
                dupl.rb2d.position = new Vector2((onLeft ? tileWidth : -tileWidth) * mult, GetSpawningPosY() + tileHeight * 0.5f);
            }

            LevelGen.Level.CoinEnqueued p = null;
            // GetNextCoin returns null when no queued coin is left. Each coin's X is its height
            // times tileWidth, and its Y is 1.5 tiles above the base of its Priority row.
            while ((p = game.currentLevel.GetNextCoin(fullLevelLength)) != null)
            {
                var coin = poolCoins.GetFromPool();
                // Kills tweens on the reused coin and turns back on the sprite that CatchCoin
                // switched off.
                coin.DOKill();

                coin.GetComponent<InteractiveObject>().spr.enabled = true;
                coin.rb2d.position = new Vector2(p.height * tileWidth, GetSpawningPosY(p.Priority) + tileHeight * 1.5f);
            }
        }
    }

    /// <summary>
    /// Switches off active pooled objects whose Y is below the scene top minus one scene height,
    /// the bottom edge of the view.
    /// </summary>
    void DisableBehindObject(SimpleStaticPool fromPool)
    {
        for (int i = 0; i < fromPool.GetCount(); i++)
        {
            var o = fromPool.GetNextReturned(i);
            if (o != null && o.gameObject.activeSelf)
            {
                if (o.rb2d.position.y < GetSceneTop() - GetSceneHeight())
                {
                    o.gameObject.SetActive(false);
                }
            }
        }
    }


    /// <summary>
    /// Places the objects for one row at the tilesGenerated height and returns the last object
    /// taken from a pool, or null. Holes place nothing. Only the left tile drives the floor column
    /// at x = 0. If the strip ended on the row below and spans at most 50 rows, it is stretched;
    /// otherwise a new square starts a new strip. For example, a strip started at 10 and reaching
    /// 60 (span 50) extends to 61, and the next row starts a new one. Spike and block types add a
    /// wall object.
    /// </summary>
    ObjBaked CreateTile(LevelSegment.Type t, LevelSegment.Side s)
    {
        ObjBaked o = null;

        if (t != LevelSegment.Type.Hole)
        {
            if (s == LevelSegment.Side.Left)
            {
                if (lastFloorGoesTo == tilesGenerated - 1 && lastFloorGoesTo - lastFloorStarted <= 50)
                {
                    //unite tiles
                    PlaceFloorPortion(lastFloorStarted, tilesGenerated, lastFloorSprite);
                    lastFloorGoesTo = tilesGenerated;

                }
                else
                {
                    o = GetSquare();
                    o.trans.localScale = floorPrefab.transform.localScale;
                    o.trans.position = new Vector3(0f, GetSpawningPosY() + tileHeight * 0.5f, 0f);
                    lastFloorSprite = o;
                    lastFloorStarted = tilesGenerated;
                    lastFloorGoesTo = tilesGenerated;
                }
            }


            if (t != LevelSegment.Type.Floor
                && !devDisableSpikes)
            {

                o = t == LevelSegment.Type.Spike ?
                    GetTriangle() : GetSquare();

                // Rotation is reset first so a reused object does not keep its old angle; the
                // right side is turned -180.
                o.rb2d.rotation = 0f;

                o.rb2d.MoveRotation((s == LevelSegment.Side.Left ? 0 : -180));
                // Just inside one tile width from centre, on the tile's side.
                o.rb2d.position = new Vector2(tileWidth * (s == LevelSegment.Side.Left ? -0.99f : 0.99f),
                                                        o.trans.position.y);


            }
        }

        // Any returned object is moved to the centre height of this row.
        if (o != null)
        {
            o.rb2d.position = new Vector2(o.rb2d.position.x, GetSpawningPosY() + tileHeight * 0.5f);

        }

        return o;
    }

    /// <summary>
    /// Stretches one sprite over rows from to to, inclusive, and centres it on them. All axes take
    /// the prefab's Y scale, with Y multiplied by the row count. For example, rows 3 to 7 give len
    /// 5 and centre row 7 - 2 = 5, at Y = 5 * tileHeight - height / 2 + 1.5 * tileHeight, which is
    /// row 5's centre.
    /// </summary>
    void PlaceFloorPortion(int from, int to, ObjBaked floorSprite)
    {

        float constScaleY = floorPrefab.transform.localScale.y;

        float len = ((to - from) + 1);

        floorSprite.trans.localScale = new Vector3(constScaleY, constScaleY * len, constScaleY);
        floorSprite.trans.position = new Vector3(floorSprite.rb2d.position.x,
            (to - (len - 1f) / 2f) * (tileHeight) - (GetSceneHeight() / 2f) +
            tileHeight * 1.5f, 0f);
    }

    ObjBaked GetSquare()
    {
        return poolSquare.GetFromPool();
    }

    ObjBaked GetTriangle()
    {
        return poolTriangle.GetFromPool();
    }

    public SpriteRenderer finalInverter, finalBlack;
    public Renderer show;
    public Text finalScore;
    public Text finalScoreDesc;

    /// <summary>
    /// Shows the final score text and the last player's sprite, then requests a capture from
    /// ScreenshotMaker with no callback.
    /// </summary>
    void TakeScreenshot()
    {
        lastPlayerOnScreen.GetComponent<SpriteRenderer>().enabled = true;
        finalScore.text = metersLabel.text;
        finalScoreDesc.text = LanguageManager.Instance.getString("Points");
        finalScore.rectTransform.root.gameObject.SetActive(true);
        finalScoreDesc.rectTransform.root.gameObject.SetActive(true);
        ScreenshotMaker.InstantCapture(null);
    }


    int lastLevelDoublerSpawned = 199;


    /// <summary>
    /// Moves each pooled triangle whose Y lies above the scene top minus 1.2 scene heights to the
    /// origin. This clears the view, a margin below it and every spike already spawned above it.
    /// </summary>
    void RemoveSpikesFromScreen()
    {
        var triangles = poolTriangle.GetObjects();

        float sceneTop = GetSceneTop();
        float varSceneHeight = GetSceneHeight() * 1.2f;

        foreach (var t in triangles)
        {
            if (t != null)
            {
                if (t.rb2d.position.y + varSceneHeight > sceneTop)
                {
                    t.rb2d.position = Vector2.zero;
                }
            }
        }
    }


    /// <summary>
    /// Calls WipeCoins on the level, then moves coins to the origin using the same cut-off as
    /// RemoveSpikesFromScreen.
    /// </summary>
    void RemoveCoinsFromScreen()
    {
        game.currentLevel.WipeCoins();

        float sceneTop = GetSceneTop() - GetSceneHeight() * 1.2f;

        var coins = poolCoins.GetObjects();
        foreach (var t in coins)
        {
            if (t != null)
            {
                if (t.rb2d.position.y > sceneTop)
                {
                    t.rb2d.position = Vector3.zero;
                }
            }
        }
    }

    /// <summary>
    /// Rounded rather than truncated: 2 / 0.1139 ≈ 17.56 gives 18.
    /// </summary>
    int GetHowManyTilesFitOnScreenVertically()
    {
        return Mathf.RoundToInt(GetSceneHeight() / tileHeight);
    }

    /// <summary>
    /// From about one screen below the top, clamped at 0, up to the last spawned row, each run of
    /// left holes gets a new floor strip. from is the first hole and to is the first later index
    /// that is not a hole; the strip spans drawn rows from + 1 to to. For example, holes at level
    /// rows 5 to 7 give from 5 and to 8, so drawn rows 6 to 8 are covered, which are where
    /// CreateTiles drew level rows 5 to 7.
    /// </summary>
    void RemoveHolesFromScreen()
    {
        int posDown = Mathf.RoundToInt(GetSceneTop() / tileHeight) - GetHowManyTilesFitOnScreenVertically();

        int posUp = tilesGenerated;
        int from = 0, to = 0;
        for (int i = posDown < 0 ? 0 : posDown; i < posUp; i++)
        {
            if (game.currentLevel.GetTileAt(i, LevelSegment.Side.Left) == LevelSegment.Type.Hole)
            {
                from = to = i;


                int t = i + 1;
                // The inner loop advances i over the run so that the outer loop resumes after it.
                for (; i < posUp; i++)
                {
                    to = t;
                    if (game.currentLevel.GetTileAt(t, LevelSegment.Side.Left) != LevelSegment.Type.Hole)
                    {
                        break;
                    }
                    else
                    {
                        t++;
                    }

                }


                if (to != from)
                {
                    var floorSprite = GetSquare();
                    floorSprite.trans.localPosition = Vector3.zero;
                    PlaceFloorPortion(from + 1, to, floorSprite);
                    AddFloorAnim(floorSprite);
                }

                to = from = 0;
            }
        }
    }

    /// <summary>
    /// Grows the X scale from 0 to its current value over 0.5 s with an overshoot ease.
    /// </summary>
    void AddFloorAnim(ObjBaked newObj)
    {
        newObj.trans.DOScaleX(0f, 0.5f).From().SetEase(Ease.OutBack);
    }

    /// <summary>
    /// Base Y of row ForPos. Rows are tileHeight apart, and row 0 sits one tile above the bottom
    /// edge at -height / 2; for example, row 10 at 0.1139 gives 1.139 - 1 + 0.1139 ≈ 0.253.
    /// </summary>
    float GetSpawningPosY(float ForPos)
    {
        return (ForPos * tileHeight) - GetSceneHeight() / 2f + tileHeight;
    }
    /// <summary>
    /// Same formula applied to the tilesGenerated row.
    /// </summary>
    float GetSpawningPosY()
    {
        return (tilesGenerated * tileHeight) - GetSceneHeight() / 2f + tileHeight;
    }

    float GetSceneHeight()
    {
        return sceneHeight;
    }

    /// <summary>
    /// Camera Y, which is gameAdvance rows up as in GetCameraPosY, plus half the scene height.
    /// </summary>
    float GetSceneTop()
    {
        return game.gameAdvance * tileHeight + (GetSceneHeight() / 2f);
    }

    float GetCameraPosY()
    {
        return tileHeight * game.gameAdvance;
    }

    float GetTilesPerScene()
    {
        return sceneTileNum;
    }

    float lastAdvance;
    float lastCameraPos;
    /// <summary>
    /// Snaps the camera base to gameAdvance rows up. CreateTiles runs only when the integer part of
    /// gameAdvance changes, for example from 4.9 to 5.1, so new rows are added once per row
    /// crossed.
    /// </summary>
    public void MoveBy(float amount)
    {
        lastCameraPos = mainCameraBase.localPosition.y;

        mainCameraBase.localPosition = (Vector3.up * GetCameraPosY());

        if (Mathf.FloorToInt(lastAdvance) != Mathf.FloorToInt(game.gameAdvance))
        {
            CreateTiles();
        }
        lastAdvance = game.gameAdvance;
    }

    /// <summary>
    /// With both players alive, the touched one is removed and play goes on. With one player left,
    /// the run ends: LastFortune is reported if coins were caught in the air since the last ground
    /// change, the body turns kinematic and it is stored for FinishGame. The explosion for that
    /// slot is placed at the player and told its side.
    /// </summary>
    public void PlayerTouchedSpike(PlayerScript p)
    {
        if (!playerDeadOnSpike)
            return;


        AudioManager.Instance.PlayOne(AudioClips.Clip.PlayerDie);
        if (p == playerObject)
        {
            explosion1.transform.position = p.transform.position;
            explosion1.Explode(PlayerIsOnTheLeft(p));
        }
        else if (p == playerCloneObject)
        {
            explosion2.transform.position = p.transform.position;
            explosion2.Explode(PlayerIsOnTheLeft(p));
        }
        if (playerObject != null && playerCloneObject != null)
        {
            DestroySecondPlayer(p.gameObject);
        }
        else
        {
            if (achLastFortuneCoins > 0)
            {
                AchManager.AchievedAchievement(AchManager.Achs.LastFortune, 1);
            }

            p.rb2d.isKinematic = true;
            lastPlayerOnScreen = p;
            FinishGame();
        }
    }

    /// <summary>
    /// Acts on the touched object's type; a null object is ignored.
    /// </summary>
    public void PlayerEnteredCollision(PlayerScript p, InteractiveObject obj)
    {
        if (obj != null)
        {
            switch (obj.type)
            {
                case InteractiveObject.ObjectType.Player:
                    var other = obj.GetComponent<PlayerScript>();
                    // Only the call from the player with the lower or equal playerNum acts, and
                    // that player removes itself. The other player's collider count is lowered
                    // first, never below 0.
                    if (p.playerNum <= other.playerNum)
                    {
                        if (other.colliders > 0)
                        {
                            other.colliders--;
                        }
                        DestroySecondPlayer(p.gameObject);
                    }
                    break;
                case InteractiveObject.ObjectType.Doubler:
                    obj.gameObject.AddComponent<Anims.FollowTarget>().SetUp(p.transform, 0.2f);
                    DuplicatePlayer();
                    break;
                case InteractiveObject.ObjectType.Coin:
                    CatchCoin(p, obj);
                    break;
                case InteractiveObject.ObjectType.Speeder:
                    // Turns SuperSpeed on, which also adds 1 to GetScoreMultiplier.
                    game.currentLevel.SetModifier(LevelGen.Level.LevelModifier.SuperSpeed, true);
                    break;
            }
        }
    }

    /// <summary>
    /// Values from the previous FixedUpdate for each player: ground contact, whether the hover has
    /// begun, and last side. The C variants belong to playerCloneObject.
    /// </summary>
    private bool playerOnGroundDelta = false, playerReachedSide = false, playerCOnGroundDelta = false, playerCReachedSide;
    private bool playerIsOnLeftDelta = true;
    private bool playerCIsOnLeftDelta = true;
    private Vector2 playerSpeed, playerCSpeed;
    public static bool applyGravityOnSecondJump = false;

    /// <summary>
    /// Jump state passed by ref into PlayerJump, one set per player, so one routine drives both
    /// bodies.
    /// </summary>
    private float playerJumpStart, playerCJumpStart;
    private bool playerJumpStarted = false, playerSecondJumpStarted = false;
    private int playerJumpedSide = 1;

    private bool playerCJumpStarted = false, playerCSecondJumpStarted = false;
    private int playerCJumpedSide = 1;

    /// <summary>
    /// Distance from centre past which an airborne, armed player starts the hover tween.
    /// </summary>
    private float playerHoverHeight = 0.4f;

    private bool playedJumped = true, playerLeftGroundOnLeft = true;
    private bool playedCJumped = true, playerCLeftGroundOnLeft = true;

    /// <summary>
    /// Sideways acceleration toward the current wall, scaled each step by fixedDeltaTime and
    /// game.timeScale; with a 0.02 s step and scale 1 that is 450 * 0.02 = 9.
    /// </summary>
    private float gravity = 450f;
    private float jumpForce = 3f;
    /// <summary>
    /// playerJumpLen is the steering window after jumpStart; playerJump2Len is how far a second
    /// jump pushes jumpStart forward.
    /// </summary>
    private float playerJumpLen = 0.05f, playerJump2Len = 0.2f;
    private float secondJumpOn = 0.02f;
    /// <summary>
    /// Vertical speed set during a held second jump; times 3.9 it is the start kick.
    /// </summary>
    private float playerVel = 0.18f;


    /// <summary>
    /// Counts side changes of either player; pre-increment with == reports Bipolar once, when the
    /// count reaches gBipolarTimes.
    /// </summary>
    void CheckSwitchSideAchievemetn()
    {
        if (++achSideSwitches == AchManager.gBipolarTimes)
        {
            AchManager.AchievedAchievement(AchManager.Achs.Bipolar, 1);
        }
    }
    /// <summary>
    /// Reads touches every frame and refreshes the score label while the game runs unpaused.
    /// </summary>
    void Update()
    {
        ProcessInput();
        if (gameStarted)
        {
            if (!game.paused)
            {
                metersLabel.text = (game.GetPoints()).ToString();
            }
        }
    }

    /// <summary>
    /// Y divided by 4 minus startingMeters, or a row index in place of Y; for example, Y 10 with
    /// start 0.5 gives 2.
    /// </summary>
    private float GetMetersFromPos(int pos = -1)
    {
        return ((pos < 0 ? playerObject.rb2d.position.y : pos) / 4f) - startingMeters;
    }



    /// <summary>
    /// Steps each present player in turn: a sound and the Bipolar count on a side change, the wall
    /// push or hover, then PlayerJump, then its velocity and side are stored for the next step.
    /// ProcessInput also runs here, shifting the previous-touch flags again before PlayerJump reads
    /// them.
    /// </summary>
    void FixedUpdate()
    {
        if (game.paused || !gameStarted)
            return;


        ProcessInput();
        float acc = gravity;



        if (playerObject != null)
        {



            if (playerIsOnLeftDelta != PlayerIsOnTheLeft(playerObject))
            {
                AudioManager.Instance.PlayOne(AudioClips.Clip.ChangeSide);
                CheckSwitchSideAchievemetn();
            }


            if (devDisableOscilation)
            {
                // On a change in ground contact: leaving the ground without a jump arms the hover;
                // landing kills tweens if the X scale is 1 and zeroes X velocity. The in-air coin
                // count resets either way.
                if (playerObject.IsOnGround() != playerOnGroundDelta)
                {
                    playedJumped = true;
                    playerLeftGroundOnLeft = PlayerIsOnTheLeft(playerObject);
                    if (!playerJumpStarted && !playerObject.IsOnGround())
                    {
                        playedJumped = false; playerReachedSide = false; playerLeftGroundOnLeft = PlayerIsOnTheLeft(playerObject);
                    }
                    if (playerOnGroundDelta == false)
                    {
                        if (playerObject.trans.localScale.x == 1f)
                        {
                            playerObject.trans.DOKill();
                        }
                    }
                    if (playerOnGroundDelta == false)
                    {
                        playerObject.rb2d.velocity = new Vector2(0f, playerObject.rb2d.velocity.y);
                    }

                    achLastFortuneCoins = 0;
                }
                playerOnGroundDelta = playerObject.IsOnGround();

                // When armed, once the player crosses to the other side of centre and is more than
                // 0.4 from it, it tweens to x = ±1 in 0.08 s. It then bobs toward ±0.8 ten times,
                // and X velocity is held at 0 from then on. Otherwise the normal wall push
                // applies.
                if (!playedJumped && !playerObject.IsOnGround() && PlayerIsOnTheLeft(playerObject) == !playerLeftGroundOnLeft)
                {

                    if (!playerReachedSide)
                    {
                        if (Mathf.Abs(playerObject.trans.localPosition.x) > playerHoverHeight)
                        {
                            playerObject.trans.DOLocalMove(new Vector2(playerLeftGroundOnLeft ? 1f : -1f, playerObject.trans.localPosition.y), 0.08f).
                                SetEase(Ease.OutSine).OnComplete(() =>
                                {
                                    playerObject.trans.DOLocalMove(new Vector2(playerHoverHeight * 2f * (playerLeftGroundOnLeft ? 1f : -1f), playerObject.trans.localPosition.y), 0.1f)
                                        .SetEase(Ease.InOutSine).SetLoops(10, LoopType.Yoyo);
                                });
                            playerReachedSide = true;
                        }
                    }
                    if (playerReachedSide)
                    {
                        playerObject.rb2d.velocity = Vector2.up * playerObject.rb2d.velocity.y;
                    }
                }
                else
                {
                    // Push toward the wall on the player's current side of x = 0.
                    playerObject.rb2d.AddForce(Vector2.right
                   * (PlayerIsOnTheLeft(playerObject) ? 1f : -1f)
                   * acc * Time.fixedDeltaTime * game.timeScale, ForceMode2D.Force);
                }
            }
            else
            {
                playerObject.rb2d.AddForce(Vector2.right
                   * (PlayerIsOnTheLeft(playerObject) ? 1f : -1f)
                   * acc * Time.fixedDeltaTime * game.timeScale, ForceMode2D.Force);
            }


            PlayerJump(playerObject, ref playerJumpStarted, ref playerSecondJumpStarted, ref playerJumpedSide, ref playerJumpStart, ref endJumpVelPlayer);
            playerSpeed = playerObject.rb2d.velocity;

            playerIsOnLeftDelta = PlayerIsOnTheLeft(playerObject);
        }
        // Same sequence for the clone, using its own C state fields.
        if (playerCloneObject != null)
        {


            if (playerCIsOnLeftDelta != PlayerIsOnTheLeft(playerCloneObject))
            {
                AudioManager.Instance.PlayOne(AudioClips.Clip.ChangeSide);
                CheckSwitchSideAchievemetn();
            }

            if (devDisableOscilation)
            {
                if (playerCloneObject.IsOnGround() != playerCOnGroundDelta)
                {
                    playedCJumped = true;
                    playerCLeftGroundOnLeft = PlayerIsOnTheLeft(playerCloneObject);
                    if (!playerCJumpStarted && !playerCloneObject.IsOnGround())
                    {
                        playedCJumped = false; playerCReachedSide = false;
                        playerCLeftGroundOnLeft = PlayerIsOnTheLeft(playerCloneObject);
                    }

                    if (playerCOnGroundDelta == false)
                    {
                        if (playerCloneObject.trans.localScale.x == 1f)
                        {
                            playerCloneObject.trans.DOKill();
                        }
                    }
                    if (playerCOnGroundDelta == false)
                    {
                        playerCloneObject.rb2d.velocity = new Vector2(0f, playerCloneObject.rb2d.velocity.y);
                    }

                    achLastFortuneCoins = 0;
                }
                playerCOnGroundDelta = playerCloneObject.IsOnGround();

                if (!playedCJumped && !playerCloneObject.IsOnGround() && PlayerIsOnTheLeft(playerCloneObject) == !playerCLeftGroundOnLeft)
                {

                    if (!playerCReachedSide)
                    {
                        if (Mathf.Abs(playerCloneObject.trans.localPosition.x) > playerHoverHeight)
                        {
                            playerCloneObject.trans.DOLocalMove(new Vector2(playerCLeftGroundOnLeft ? 1f : -1f, playerCloneObject.trans.localPosition.y), 0.08f)
                                .SetEase(Ease.OutSine).OnComplete(() =>
                                {
                                    playerCloneObject.trans.DOLocalMove(new Vector2(playerHoverHeight * 2f * (playerCLeftGroundOnLeft ? 1f : -1f), playerCloneObject.trans.localPosition.y), 0.1f)
                                        .SetEase(Ease.InOutSine).SetLoops(10, LoopType.Yoyo);
                                });
                            playerCReachedSide = true;
                        }
                    }
                    if (playerCReachedSide)
                    {
                        playerCloneObject.rb2d.velocity = Vector2.up * playerCloneObject.rb2d.velocity.y;
                    }
                }
                else
                {
                    playerCloneObject.rb2d.AddForce(Vector2.right * (PlayerIsOnTheLeft(playerCloneObject) ? 1f : -1f)
                  * acc * Time.fixedDeltaTime * game.timeScale, ForceMode2D.Force);
                }
            }
            else
            {
                playerCloneObject.rb2d.AddForce(Vector2.right * (PlayerIsOnTheLeft(playerCloneObject) ? 1f : -1f)
                * acc * Time.fixedDeltaTime * game.timeScale, ForceMode2D.Force);
            }

            PlayerJump(playerCloneObject, ref playerCJumpStarted, ref playerCSecondJumpStarted, ref playerCJumpedSide, ref playerCJumpStart, ref endJumpVelCPlayer);
            playerCSpeed = playerCloneObject.rb2d.velocity;

            playerCIsOnLeftDelta = PlayerIsOnTheLeft(playerCloneObject);
        }
    }


    private float endJumpVelPlayer, endJumpVelCPlayer;

    private bool fixPlayer = false;

    /// <summary>
    /// Pins Y to the camera, then runs a jump state machine. On the ground with its side held, it
    /// starts a jump: jumpStart becomes now, and it adds an impulse of 1.8 times jumpedSide (-1
    /// left, 1 right). Within playerJumpLen, a second jump keeps X at endJumpVel while held and
    /// ends on release. Past the window, a hold starts the second jump once; otherwise the jump
    /// ends. For example, a jump at 1.00 s with the hold kept at 1.06 s sets jumpStart to 1.20,
    /// reopening the window until 1.25.
    /// </summary>
    public void PlayerJump(PlayerScript s, ref bool jumpStarted, ref bool secondJumpStarted, ref int jumpedSide, ref float jumpStart, ref float endJumpVel)
    {



        s.rb2d.position = new Vector2(s.rb2d.position.x, mainCameraBase.position.y + playerPositionFromMid);
        var playerLen = playerJumpLen;
        var playerLen2 = playerJump2Len;
        var jumpForceNorm = jumpForce;


        if (jumpStarted)
        {
            if (Time.time - playerLen < jumpStart)
            {
                jumpedSide = PlayerIsOnTheLeft(s) ? -1 : 1;
                if (secondJumpStarted)
                {
                    // Key 0 is the left half and key 1 the right half; with one player both follow
                    // any touch.
                    if ((IsKeyPressed(0) && PlayerIsOnTheLeft(s)) || (IsKeyPressed(1) && !PlayerIsOnTheLeft(s)))
                    {
                        // endJumpVel drops by 2 * fixedDeltaTime per step only when
                        // applyGravityOnSecondJump is set.
                        s.rb2d.velocity = new Vector2(endJumpVel -= applyGravityOnSecondJump ? Time.fixedDeltaTime * 2f : 0f, playerVel);
                    }
                    else
                    {
                        jumpStarted = false;
                    }
                }
            }
            else if (!secondJumpStarted)
            {
                if ((IsKeyPressed(0) && PlayerIsOnTheLeft(s)) || (IsKeyPressed(1) && !PlayerIsOnTheLeft(s)))
                {
                    // The second jump keeps 1.3 times the current X velocity.
                    endJumpVel = s.rb2d.velocity.x * 1.3f;
                    jumpStart += playerLen2;
                    secondJumpStarted = true;
                }
            }
            else
            {
                jumpStarted = false;
            }
        }
        else
        {
            if (PlayerIsOnGround(s))
            {
                if ((IsKeyPressed(0) && PlayerIsOnTheLeft(s)) || (IsKeyPressed(1) && !PlayerIsOnTheLeft(s)))
                {

                    // With one player the twin-tap clip plays; with two players the clip depends
                    // on the side.
                    if (playerObject == null || playerCloneObject == null)
                    {
                        AudioManager.Instance.PlayOne(AudioClips.Clip.TwinJumpTap);
                    }
                    else
                    {
                        AudioManager.Instance.PlayOne(PlayerIsOnTheLeft(s) ? AudioClips.Clip.LeftJumpTap : AudioClips.Clip.RightJumpTap);
                    }

                    jumpedSide = PlayerIsOnTheLeft(s) ? -1 : 1;
                    jumpStart = Time.time;
                    jumpStarted = true;
                    secondJumpStarted = false;
                    s.rb2d.AddForce(Vector2.right * (jumpForceNorm * 0.6f) * jumpedSide, ForceMode2D.Impulse);
                }
            }
        }
    }

    /// <summary>
    /// Exactly 0 counts as the right side.
    /// </summary>
    public bool PlayerIsOnTheLeft(PlayerScript s)
    {
        return s.rb2d.position.x < 0;
    }

    /// <summary>
    /// -1 for left and 1 for right, using whichever player exists.
    /// </summary>
    public float GetPlayerSide()
    {
        return PlayerIsOnTheLeft(playerObject != null ? playerObject : playerCloneObject) ? -1f : 1f;
    }

    public bool PlayerIsOnGround(PlayerScript s)
    {
        return s.IsOnGround();
    }

    /// <summary>
    /// Plays the pickup sound panned by the coin's X / 0.6 (x 0.3 gives 0.5) and adds 10 points.
    /// The sprite follows the player while shrinking to zero in 0.15 s, then is hidden at scale
    /// 0.03 so CreateTiles can show it again.
    /// </summary>
    void CatchCoin(PlayerScript player, InteractiveObject coin)
    {
        var am = AudioManager.Instance;
        var coinPos = coin.transform.position;
        float panVal = GetAudioPanForScenePos(coinPos.x);
        am.PlayOne(AudioClips.Clip.CollectOrb, 1f, 1f, panVal);
        game.AddPoints(10);

        coin.spr.gameObject.AddComponent<Anims.FollowTarget>().
            SetUp(player.trans, 0.15f);

        coin.spr.transform.DOScale(Vector3.zero, 0.15f).SetEase(Ease.InBack).OnComplete(() => {
            coin.spr.transform.localScale = Vector3.one * 0.03f;
            coin.spr.enabled = false;
        });

        achCoinBuffer++;
        // The float comparison first passes at 34, so Pointer is reported with 34 and the buffer
        // restarts.
        if (achCoinBuffer >= 33.333332f)
        {
            AchManager.AchievedAchievement(AchManager.Achs.Pointer, achCoinBuffer);
            achCoinBuffer = 0;
        }

        // Coins caught in the air count toward LastFortune.
        if (!player.IsOnGround())
            achLastFortuneCoins++;
    }

    float GetAudioPanForScenePos(float sceneXpos)
    {
        return sceneXpos / 0.6f;
    }

    /// <summary>
    /// True when both references are set or both are null.
    /// </summary>
    bool IsPlayerDuplicated()
    {
        return (playerCloneObject != null) == (playerObject != null);
    }

    /// <summary>
    /// Runs only while exactly one player exists. The spare becomes a mirror of the live player: X
    /// position and X velocity negated, playerNum plus 1, scaling in from 0 over 0.4 s. It fills
    /// the empty slot and copies the jump state, with endJumpVel negated for the mirrored side.
    /// Spikes, coins and holes near the view are then cleared, and the wave plays at the new
    /// player.
    /// </summary>
    public void DuplicatePlayer()
    {

        if (!IsPlayerDuplicated())
        {
            achTwinModePoints = game.GetPoints();
            AchManager.AchievedAchievement(AchManager.Achs.Pairing, 1);

            AudioManager.Instance.PlayOne(AudioClips.Clip.PowerUp);
            game.UpdatePlayerDuplicated(true);


            var ownPlayer = playerObject == null ? playerCloneObject : playerObject;
            var pl = pObjectBackup;
            pl.trans.localScale = Vector3.one;
            pl.playerNum = ownPlayer.playerNum + 1;
            pl.trans.position = new Vector2(-ownPlayer.trans.position.x, ownPlayer.trans.position.y);

            pl.scene = this;
            pl.colliders = 0;
            pl.rb2d.velocity = new Vector2(-ownPlayer.rb2d.velocity.x, ownPlayer.rb2d.velocity.y);
            pl.Activate(true);
            pl.trans.DOScale(Vector3.zero, 0.4f).From();
            if (playerObject == null)
            {
                playerObject = pl;
                playerIsOnLeftDelta = PlayerIsOnTheLeft(playerObject);
                if (playerCJumpStarted)
                {
                    endJumpVelPlayer = -endJumpVelCPlayer;
                    playerSecondJumpStarted = playerCSecondJumpStarted;
                    playerJumpStart = playerCJumpStart;
                }
            }
            else
            {
                playerCloneObject = pl;
                playerCIsOnLeftDelta = PlayerIsOnTheLeft(playerCloneObject);
                if (playerJumpStarted)
                {
                    endJumpVelCPlayer = -endJumpVelPlayer;
                    playerCSecondJumpStarted = playerSecondJumpStarted;
                    playerCJumpStart = playerJumpStart;
                }
            }

            // Level length at duplication, which DestroySecondPlayer compares against.
            achPlayerDupedAt = game.currentLevel.CurrentLevelLength;

            RemoveSpikesFromScreen();
            RemoveCoinsFromScreen();
            wave.transform.position = pl.trans.position;
            wave.animation.Play();
            RemoveHolesFromScreen();

            AnimateTuto(1);
            AnimateTuto(2);
        }
    }

    /// <summary>
    /// With two players the clone is removed; with one, a survivor in the clone slot is moved into
    /// playerObject.
    /// </summary>
    public void EndTwinMode()
    {
        if (playerCloneObject != null && playerObject != null)
        {
            DestroySecondPlayer(playerCloneObject.gameObject);
        }
        else
        {
            if (playerObject  == null)
            {
                playerObject = playerCloneObject;
                playerCloneObject = null;
            }
        }
    }

    /// <summary>
    /// Scores first: Conjoined if points since duplication exceed gConjoinedPoints. NoLove counts
    /// consecutive twins lost within 1.5 scenes of level length (45 with 30 rows) and is reported
    /// when the count equals gNoLoveTimes. The given player is then switched off and stored as the
    /// spare.
    /// </summary>
    void DestroySecondPlayer(GameObject player)
    {

        if (game.GetPoints() - achTwinModePoints > AchManager.gConjoinedPoints)
        {
            AchManager.AchievedAchievement(AchManager.Achs.Conjoined, 1);
        }

        if (game.currentLevel.CurrentLevelLength - achPlayerDupedAt < Mathf.RoundToInt(GetTilesPerScene() * 1.5f))
        {
            achTwinDestroyed++;
        }
        else
        {
            achTwinDestroyed = 0;
        }

        if (achTwinDestroyed == AchManager.gNoLoveTimes)
            AchManager.AchievedAchievement(AchManager.Achs.NoLove, 1);


        game.UpdatePlayerDuplicated(false);
        AnimateTuto(3);


        if (playerCloneObject.gameObject == player)
        {
            playerCloneObject.Activate(false);
            pObjectBackup = playerCloneObject;
            playerCloneObject = null;
            // The survivor gets back its velocity from the last physics step.
            playerObject.rb2d.velocity = playerSpeed;
        }
        else if (playerObject.gameObject == player)
        {
            playerObject.Activate(false);
            pObjectBackup = playerObject;
            playerObject = null;
            playerCloneObject.rb2d.velocity = playerCSpeed;
        }
    }

    /// <summary>
    /// Current and previous touch flags for the left (0) and right (1) halves.
    /// </summary>
    private bool touch0, touch1, touch0d, touch1d;

    /// <summary>
    /// Saves the last flags. With one player, any touch sets both flags. With two, each touch sets
    /// the flag for its half, and x &lt; Screen.width / 2 (integer division) counts as left.
    /// </summary>
    void ProcessInput()
    {

        touch0d = touch0;
        touch1d = touch1;

        if (playerObject == null || playerCloneObject == null)
        {
            touch0 = touch1 = Input.touchCount > 0;
        }
        else
        {
            touch0 = touch1 = false;

            if (Input.touches.Length > 0)
            {
                foreach (var t in Input.touches)
                {
                    if (t.position.x < Screen.width / 2)
                    {
                        touch0 = true;
                    }
                    if (t.position.x >= Screen.width / 2)
                    {
                        touch1 = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Released: no touches now, flag off, flag on at the previous ProcessInput.
    /// </summary>
    bool IsKeyUp(int key)
    {
        bool touch = key == 0 ? touch0 : touch1;
        bool touchd = key == 0 ? touch0d : touch1d;
        return Input.touches.Length == 0 && !touch && touchd;
    }
    /// <summary>
    /// Pressed now but not at the previous ProcessInput.
    /// </summary>
    bool IsKeyDown(int key)
    {
        bool touch = key == 0 ? touch0 : touch1;
        bool touchd = key == 0 ? touch0d : touch1d;
        return Input.touches.Length > 0 && touch && !touchd;
    }
    /// <summary>
    /// Held: any touch exists and the flag is set; PlayerJump reads only this check.
    /// </summary>
    bool IsKeyPressed(int key)
    {
        bool touch = key == 0 ? touch0 : touch1;
        bool touchd = key == 0 ? touch0d : touch1d;



        return Input.touches.Length > 0 && touch;
    }
}
