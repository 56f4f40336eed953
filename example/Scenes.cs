/*
 * Builds the objects of the game's three scenes and prints a text view of what is on screen.
 * Register hands BuildHome, BuildMap and BuildLevel to EngineHost under scene indexes 0, 1 and 2,
 * and Start loads index 0. The builders make objects with Part, position UI pieces with Place and
 * wire by hand the fields that point at specific objects. Only after that do they call
 * EngineHost.Fill, directly or through Filled, for the rest. ScreenText walks every object
 * EngineHost knows and keeps the active ones in view, printing map stops through StopText and
 * level ducts by grid place, shape and angle.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// The host's part of the game: the objects of its three scenes (0 home, 1 map, 2 level) made with
/// the game's own classes, as the editor's scene files would hold them. Fields a generic rule can
/// fill are left to EngineHost.Fill; only what it cannot know is set here.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// The index given with each builder is the one SceneManager.LoadSceneAsync is later called
    /// with.
    /// </summary>
    public static void Register()
    {
        EngineHost.RegisterScene(0, BuildHome);
        EngineHost.RegisterScene(1, BuildMap);
        EngineHost.RegisterScene(2, BuildLevel);
    }

    /// <summary>
    /// Loads scene 0 and runs its first frames: GameManager.Start then shows the home page.
    /// </summary>
    public static void Start()
    {
        // Main calls Register before this, so index 0 already has BuildHome behind it.
        SceneManager.LoadSceneAsync(0);
        EngineHost.RunFrames(2);
    }

    /// <summary>
    /// Makes a named object, parents it only when a parent is given (otherwise it stays at the
    /// scene root) and returns its single new component of type T, with every field at its default.
    /// </summary>
    static T Part<T>(string name, Transform parent = null) where T : Component
    {
        GameObject go = new GameObject(name);
        if (parent != null)
            go.transform.SetParent(parent);
        return go.AddComponent<T>();
    }

    /// <summary>
    /// Part followed at once by EngineHost.Fill, passing on the field names that must stay empty.
    /// Parts whose fields are wired by hand use Part instead and call Fill themselves after wiring.
    /// </summary>
    static T Filled<T>(string name, Transform parent, params string[] leaveEmpty) where T : Component
    {
        T part = Part<T>(name, parent);
        EngineHost.Fill(part, leaveEmpty);
        return part;
    }

    /// <summary>
    /// Sets anchored position and size in the same pixel units as Screen.width. For example,
    /// Place(part, 2160, 0, 1080, 1920) puts the third map part two widths to the right.
    /// </summary>
    static void Place(Component part, float x, float y, float width, float height)
    {
        RectTransform rect = part.GetComponent<RectTransform>();
        rect.anchoredPosition = new Vector2(x, y);
        rect.sizeDelta = new Vector2(width, height);
    }

    /// <summary>
    /// Each scene gets its own loading screen object, and it starts inactive, so it is hidden until
    /// something turns it on.
    /// </summary>
    static GameObject LoadingScreen()
    {
        GameObject loading = new GameObject("LoadingScreen");
        loading.SetActive(false);
        return loading;
    }

    /// <summary>
    /// A scene's own GameManager: Awake hands its parts to the kept one and destroys this copy.
    /// </summary>
    static GameManager SceneGameManager(GameObject loading, TutorialHUD tutorialHUD)
    {
        GameManager gm = Part<GameManager>("GameManager");
        // The copy brings its own TutorialManager holding the scene's tutorial HUD; BuildMap
        // passes null here, as the map has no tutorial HUD.
        gm.TutorialMGR = gm.gameObject.AddComponent<TutorialManager>();
        gm.TutorialMGR.m_tutorialHUD = tutorialHUD;
        gm.LoadingScreen = loading;
        return gm;
    }

    static void BuildHome()
    {
        // The home scene is the only one that builds a SoundManager and the full GameManager with
        // every manager component on one object.
        Filled<SoundManager>("SoundManager", null);
        HomePageManager home = Filled<HomePageManager>("Home", null);

        GameManager gm = Part<GameManager>("GameManager");
        GameObject go = gm.gameObject;
        go.AddComponent<SaveData>();
        gm.LocalMGR = go.AddComponent<LocalizationManager>();
        gm.GameRules = go.AddComponent<GameRules>();
        gm.AchievementMGR = go.AddComponent<AchievementsManager>();
        gm.IAPManager = go.AddComponent<IAPManager>();
        gm.TutorialMGR = go.AddComponent<TutorialManager>();
        gm.AdsMGR = go.AddComponent<AdsManager>();
        gm.TimedMGR = go.AddComponent<TimedLevelsManager>();
        gm.NotificationMGR = go.AddComponent<NotificationManager>();
        gm.HomePageManager = home;
        gm.LoadingScreen = LoadingScreen();
    }

    static void BuildMap()
    {
        MainMenuManager menu = Part<MainMenuManager>("Map");
        Place(menu, 0, 0, Screen.width, Screen.height);

        // The duct grid is built before the player hat because the hat is parented under the
        // grid's transform.
        menu.m_ductGrid = MapBlock(menu.transform);
        menu.m_playerHat = Filled<MMPlayerIndicator>("m_playerHat", menu.m_ductGrid.transform);

        MMEnvironment environment = Part<MMEnvironment>("m_environmentMgr", menu.transform);
        // Three tiles per layer, 1080 apart on x, at heights 1500, 1000 and 500. The speeds below
        // double from far (10) to middle (20) to front (40).
        environment.m_farEnv = Tiles(environment.transform, "Far", 1500);
        environment.m_middleEnv = Tiles(environment.transform, "Middle", 1000);
        environment.m_frontEnv = Tiles(environment.transform, "Front", 500);
        environment.m_fFarSpeed = 10;
        environment.m_fMiddleSpeed = 20;
        environment.m_fFrontSpeed = 40;
        menu.m_environmentMgr = environment;

        HUDSettings settings = Part<HUDSettings>("m_settings", menu.transform);
        settings.m_menu = Filled<MMSettingsMenu>("m_menu", settings.transform);
        // Fill runs only after m_menu is set, the same order every hand-wired part here keeps.
        EngineHost.Fill(settings);
        menu.m_settings = settings;

        menu.m_dailyWindow = DailyWindow(menu.transform);
        // The menu is filled last, once grid, hat, environment, settings and daily window are
        // attached to it.
        EngineHost.Fill(menu);

        SceneGameManager(LoadingScreen(), null).MMManger = menu;
    }

    /// <summary>
    /// The 25-level block that MMDuctGrid copies: four parts side by side, 25 level stops, two
    /// timed levels and the gate as the last duct of the last part. The gate's right edge is the
    /// block's width, so the copies line up.
    /// </summary>
    static MMDuctGrid MapBlock(Transform parent)
    {
        // One letter per duct: L a level stop, T a timed level, G the gate. Counting gives 7+6+6+6
        // = 25 L, two T and one G. The gate is duct 7 of part 3, at 945 with width 135, so it ends
        // at 3240+1080 = 4320, four part widths.
        string[] parts = { "LLLLLLL", "LTLLLLL", "LLLLLL", "LLLLLTLG" };
        MMDuctGrid grid = Part<MMDuctGrid>("m_ductGrid", parent);
        Place(grid, 0, 0, Screen.width, Screen.height);
        grid.m_ductGrid = new List<MMDuctGridPart>();

        // Both counters run across all parts, so names continue from part to part: Level0 to
        // Level24, and Timed0, Timed1.
        int nLevel = 0;
        int nTimed = 0;
        for (int p = 0; p < parts.Length; p++)
        {
            MMDuctGridPart part = Part<MMDuctGridPart>("Part" + p, grid.transform);
            Place(part, 1080 * p, 0, 1080, 1920);
            MMDuct[] ducts = new MMDuct[parts[p].Length];
            for (int k = 0; k < ducts.Length; k++)
            {
                switch (parts[p][k])
                {
                    case 'L':
                        ducts[k] = LevelDuct(part.transform, "Level" + nLevel++);
                        break;
                    case 'T':
                        ducts[k] = Filled<MMDuctTimedLevel>("Timed" + nTimed++, part.transform);
                        break;
                    default:
                        ducts[k] = Filled<MMGateDuct>("Gate", part.transform);
                        break;
                }
                // Every kind of stop gets an Image as m_duct, added after its own component
                // exists.
                ducts[k].m_duct = ducts[k].gameObject.AddComponent<Image>();
                // The type cycles with the position inside its part, not across the block: k = 0,
                // 3, 6 give type 0, and k = 4 gives type 1.
                ducts[k].m_eType = (MMDuct.eType)(k % 3);
                bool bGate = parts[p][k] == 'G';
                // Stops sit 135 apart; level and timed stops are 120 square, and the gate is 135
                // wide and 240 tall.
                Place(ducts[k], 135 * k, 0, bGate ? 135 : 120, bGate ? 240 : 120);
            }
            part.m_ducts = ducts;
            grid.m_ductGrid.Add(part);
        }
        EngineHost.Fill(grid);
        return grid;
    }

    static MMLevelDuct LevelDuct(Transform parent, string name)
    {
        MMLevelDuct duct = Part<MMLevelDuct>(name, parent);
        GameObject display = new GameObject("m_levelDisplay");
        display.transform.SetParent(duct.transform);
        display.AddComponent<Image>();
        display.AddComponent<Button>();
        // The display carries the Button that StopText names as a level stop's click target; it
        // sits 100 above the duct's anchor.
        Place(display.transform, 0, 100, 100, 100);
        duct.m_levelDisplay = display;
        duct.m_starPlaque = Filled<MMStarPlaque>("m_starPlaque", duct.transform);
        EngineHost.Fill(duct);
        return duct;
    }

    static List<Transform> Tiles(Transform parent, string name, float y)
    {
        List<Transform> tiles = new List<Transform>();
        for (int i = 0; i < 3; i++)
        {
            GameObject tile = new GameObject(name + i);
            tile.transform.SetParent(parent);
            // Tiles use world positions rather than anchored ones, at x = 0, 1080 and 2160.
            tile.transform.position = new Vector3(1080 * i, y, 0);
            tiles.Add(tile.transform);
        }
        return tiles;
    }

    static DailyRewardWindow DailyWindow(Transform parent)
    {
        DailyRewardWindow window = Part<DailyRewardWindow>("m_dailyWindow", parent);
        GameObject rect = new GameObject("m_dailyRect");
        rect.transform.SetParent(window.transform);
        Place(rect.transform, 0, 0, 1000, 400);
        window.m_dailyRect = rect.GetComponent<RectTransform>();

        // The window holds a single day with its gems and coins rewards. The window is deactivated
        // only after Fill, so it starts hidden.
        DRDay day = Part<DRDay>("Day", rect.transform);
        day.gameObject.AddComponent<Animator>();
        Place(day, 0, 0, 200, 300);
        day.m_gems = Filled<DRReward>("m_gems", day.transform);
        day.m_coins = Filled<DRReward>("m_coins", day.transform);
        EngineHost.Fill(day);
        window.m_days = new List<DRDay> { day };
        EngineHost.Fill(window);
        window.gameObject.SetActive(false);
        return window;
    }

    static void BuildLevel()
    {
        GameConfigurator config = Part<GameConfigurator>("GameConfig");
        // For a plain GameDuct, the first turn costs by soil depth: rows 0-1 cost 10, rows 2-3
        // cost 10 and deeper rows 25. Every later turn costs 5, and each turn animates for 0.25
        // seconds.
        config.m_fDuctRotationTime = 0.25f;
        config.m_nDrillCost = 5;
        config.m_nDrillCostFirstLvl = 10;
        config.m_nDrillCostSecondLvl = 10;
        config.m_nDrillCostThirdLvl = 25;
        config.m_nDrillCostForthLvl = 50;
        // One hole sprite slot.
        config.m_holeSprites = new Sprite[1];

        config.m_gameCamera = Part<GameCamera>("Camera");
        config.m_gameCamera.m_fPanXCamera = 8;
        config.m_gameCamera.m_fPanTime = 1;
        config.m_environmentManager = Environment();

        FoamFXManager foam = Part<FoamFXManager>("FoamFX");
        foam.m_foamFX = Part<FoamFX>("m_foamFX", foam.transform);
        foam.m_foamFX.gameObject.AddComponent<Animator>();
        // FX objects are built inactive, like the duct templates below.
        foam.m_foamFX.gameObject.SetActive(false);
        foam.m_bubblesFX = Part<BubblesFX>("m_bubblesFX", foam.transform);
        foam.m_bubblesFX.gameObject.SetActive(false);

        DrillFXManager drill = Part<DrillFXManager>("DrillFX");
        drill.m_drillFX = Part<DrillFX>("m_drillFX", drill.transform);
        // One-slot debris arrays are set before Fill, so the fill works with arrays of known
        // length.
        drill.m_drillFX.m_debrisType1 = new SpriteRenderer[1];
        drill.m_drillFX.m_debrisType2 = new SpriteRenderer[1];
        drill.m_drillFX.m_debrisType3 = new SpriteRenderer[1];
        drill.m_drillFX.m_debrisType4 = new SpriteRenderer[1];
        drill.m_drillFX.m_debrisType5 = new SpriteRenderer[1];
        EngineHost.Fill(drill.m_drillFX);
        drill.m_drillFX.gameObject.SetActive(false);

        DrillCostManager cost = Part<DrillCostManager>("DrillCost");
        cost.m_drillCostFX = Filled<DrillCostFX>("m_drillCostFX", cost.transform);
        cost.m_drillCostFX.gameObject.SetActive(false);

        GameGrid grid = Part<GameGrid>("Grid");
        // GameDuct.Initialize reads m_oil and m_oilMask from these templates, so Fill must supply
        // them.
        grid.m_ductTemplate = DuctTemplate<GameDuct>(grid.transform, "DuctTemplate");
        grid.m_undergroundDuctTemplate = DuctTemplate<GameDuctUnderground>(grid.transform, "UndergroundTemplate");
        grid.m_endingDuctTemplate = Filled<EndingDuct>("EndingTemplate", grid.transform);
        grid.m_endingDuctTemplate.gameObject.SetActive(false);
        grid.m_foamFXManager = foam;
        grid.m_drillFXManager = drill;
        grid.m_drillCostManager = cost;
        config.m_ductGrid = grid;
        // The config is filled only once its grid, camera and environment are attached.
        EngineHost.Fill(config);

        HUDManager hud = Part<HUDManager>("HUD");
        hud.m_scoreWindow = Part<HUDScoreWindow>("m_scoreWindow", hud.transform);
        hud.m_scoreWindow.m_starsPlaque = Part<HUDStarsPlaque>("m_starsPlaque", hud.m_scoreWindow.transform);
        // Three star slots.
        hud.m_scoreWindow.m_starsPlaque.m_star = new HUDStar[3];
        EngineHost.Fill(hud.m_scoreWindow.m_starsPlaque);
        EngineHost.Fill(hud.m_scoreWindow);
        // The fail video's own offer window: left to the fill, it would point to the score
        // window's one, the only one of its type made so far.
        hud.m_watchVideo = Part<HUDWatchVideo>("m_watchVideo", hud.transform);
        hud.m_watchVideo.m_rewardVideoWin = Filled<HUDRewardVideoWindow>("m_rewardVideoWin", hud.m_watchVideo.transform);
        EngineHost.Fill(hud.m_watchVideo);
        EngineHost.Fill(hud);
        TutorialHUD tutorialHUD = Filled<TutorialHUD>("m_tutorialHUD", hud.transform);

        // The HUD's axe timer, blueprint and treasure are not set here; they are read after
        // Fill(hud) has run, so they hold whatever that fill gave.
        PowerUpManager powerUps = Part<PowerUpManager>("PowerUps");
        powerUps.m_gameGrid = grid;
        powerUps.m_axeTimer = hud.m_axeTimer;
        powerUps.m_bluePrint = hud.m_bluePrint;
        Part<TreasureManager>("Treasure").m_hudTreasure = hud.m_treasure;

        // The level's GameManager copy carries the tutorial HUD, the HUD and the power-up manager
        // to the kept one.
        GameManager gm = SceneGameManager(LoadingScreen(), tutorialHUD);
        gm.HudManger = hud;
        gm.PUManager = powerUps;
    }

    /// <summary>
    /// Scenery with three front and three back mountains, as the level files expect.
    /// </summary>
    static EnvironmentManager Environment()
    {
        EnvironmentManager environment = Part<EnvironmentManager>("Environment");
        environment.m_sunObject = Sprite(environment.transform, "m_sunObject");
        environment.m_skyObject = Sprite(environment.transform, "m_skyObject");
        // Each mountain row has three objects, and each of the four day and night sprite arrays
        // has three matching slots.
        environment.m_mountainsFront = new GameObject[3];
        environment.m_mountainsBack = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            environment.m_mountainsFront[i] = Sprite(environment.transform, "m_mountainsFront" + i);
            environment.m_mountainsBack[i] = Sprite(environment.transform, "m_mountainsBack" + i);
        }
        environment.m_nightFrontMountains = new Sprite[3];
        environment.m_nightBackMountains = new Sprite[3];
        environment.m_dayFrontMountains = new Sprite[3];
        environment.m_dayBackMountains = new Sprite[3];
        EngineHost.Fill(environment);
        return environment;
    }

    /// <summary>
    /// Returns the object, not the renderer, because the mountain, sun and sky fields hold
    /// GameObjects.
    /// </summary>
    static GameObject Sprite(Transform parent, string name)
    {
        return Part<SpriteRenderer>(name, parent).gameObject;
    }

    static T DuctTemplate<T>(Transform parent, string name) where T : GameDuct
    {
        T duct = Part<T>(name, parent);
        duct.gameObject.AddComponent<SpriteRenderer>();
        // The 1 by 1 collider takes the tap that GameDuct.OnMouseUpAsButton answers. SetOilMask
        // reads its size.x as the duct width, so the oil mask spans one world unit.
        duct.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(1, 1);
        duct.m_hole = Part<DuctHole>("m_hole", duct.transform);
        duct.m_hole.gameObject.AddComponent<SpriteRenderer>();
        // GameDuct.RestoreHole sets "bHide" on this Animator and turns the hole's m_downLight back
        // on.
        duct.m_hole.gameObject.AddComponent<Animator>();
        EngineHost.Fill(duct.m_hole);
        EngineHost.Fill(duct);
        duct.gameObject.SetActive(false);
        return duct;
    }

    /// <summary>
    /// What the player would see: the shown texts and buttons with their paths, the map stops on
    /// screen with their marks, and the ducts of the level in view with their shape and turn.
    /// </summary>
    public static string ScreenText()
    {
        StringBuilder sb = new StringBuilder();
        foreach (GameObject go in EngineHost.AllObjects())
        {
            if (!go.activeInHierarchy || !InView(go))
                continue;
            string path = EngineHost.PathOf(go);
            // A stop prints one summary line, and the objects under it are skipped through
            // UnderStop, so its own texts and buttons do not appear twice.
            MMDuct stop = go.GetComponent<MMDuct>();
            if (stop)
            {
                sb.AppendLine("stop   " + path + ": " + StopText(stop));
                continue;
            }
            if (UnderStop(go))
                continue;
            Text text = go.GetComponent<Text>();
            if (text && !string.IsNullOrEmpty(text.text))
                sb.AppendLine("text   " + path + ": " + text.text.Replace("\n", " | "));
            if (go.GetComponent<Button>())
                sb.AppendLine("button " + path);
            GameDuct duct = go.GetComponent<GameDuct>();
            if (duct)
                sb.AppendLine("duct   " + path + ": row " + duct.GetID() % 48 / 8 + ", column " + duct.GetID() % 8 + ", "
                    + duct.m_eDuctShape + " " + Mathf.RoundToInt(duct.transform.eulerAngles.z) + "°");
        }
        return sb.ToString();
    }

    /// <summary>
    /// Map stops count when their place on the scrolled map is on screen; ducts when they are in
    /// the camera's level.
    /// </summary>
    static bool InView(GameObject go)
    {
        MMDuct stop = go.GetComponent<MMDuct>();
        if (stop)
        {
            // The on-screen x adds the scrolled grid, the part and the stop. A grid at -2000, part
            // 2 at 2160 and stop 3 at 405 give 565, which is in view on a 1080-wide screen.
            float x = MMDuct.s_grid.GetComponent<RectTransform>().anchoredPosition.x
                + stop.transform.parent.GetComponent<RectTransform>().anchoredPosition.x
                + stop.GetComponent<RectTransform>().anchoredPosition.x;
            return x >= 0 && x < UnityEngine.Screen.width;
        }
        if (go.GetComponent<GameDuct>())
            return Mathf.Abs(go.transform.position.x - GameConfigurator.s_gameConfig.m_gameCamera.transform.position.x) < 4;
        return true;
    }

    static bool UnderStop(GameObject go)
    {
        // Climbs every ancestor, not just the direct parent, so a star deep under a level stop is
        // skipped too.
        for (Transform parent = go.transform.parent; parent != null; parent = parent.parent)
        {
            if (parent.GetComponent<MMDuct>())
                return true;
        }
        return false;
    }

    static string StopText(MMDuct stop)
    {
        if (stop is MMGateDuct)
        {
            MMGateDuct gate = (MMGateDuct)stop;
            // The buy button path is added only while the buy offer is active in the hierarchy.
            return "gate, stars " + gate.m_gatingNo.text + (gate.m_buyGate.gameObject.activeInHierarchy ? ", buy " + EngineHost.PathOf(gate.m_buyGate.m_buyGate.gameObject) : string.Empty);
        }
        if (stop is MMDuctTimedLevel)
        {
            MMDuctTimedLevel timed = (MMDuctTimedLevel)stop;
            // Only the timer element's own active flag decides between open and closed.
            return timed.m_timerElement.gameObject.activeSelf ? "timed level, " + timed.m_timer.text + ", enter " + EngineHost.PathOf(timed.m_levelEnter.gameObject) : "timed level, closed";
        }
        // Any stop that is neither gate nor timed level is cast as a level stop.
        MMLevelDuct level = (MMLevelDuct)stop;
        int nStars = 0;
        // Stars count only while active in the hierarchy, so a hidden plaque gives 0 and adds no
        // stars part.
        foreach (Image star in level.m_starPlaque.m_stars)
            nStars += star.gameObject.activeInHierarchy ? 1 : 0;
        // The stop reads as locked when its sprite is the grid's disabled-level sprite. The budget
        // mark uses activeSelf, so it still prints while a parent of it is hidden.
        return "level " + level.m_LevelNo.text
            + (level.m_levelDuct.sprite == MMDuct.s_grid.m_eLevelDuctDisabled ? " locked" : string.Empty)
            + (nStars > 0 ? ", " + nStars + " stars" : string.Empty)
            + (level.m_starPlaque.m_hardImg.gameObject.activeInHierarchy ? ", hard" : string.Empty)
            + (level.m_budget.gameObject.activeSelf ? ", budget" : string.Empty)
            + ", click " + EngineHost.PathOf(level.m_levelDisplay);
    }
}
