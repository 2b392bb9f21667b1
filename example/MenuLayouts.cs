/*
 * Builds the menu and side scenes: the main menu with its pause, credits and quit menus, the
 * credits screen, the walk-and-talk scene and the chart recorder, plus the dialogue box and quit
 * menu that several scenes share. Each scene builder starts with Common, and the main menu's fader
 * lookup relies on that. The pieces meet at run time through static instances and tags:
 * DialogueManager.instance for the cutscene, and the Player tag that DialogueManager looks up when
 * a dialogue ends.
 */
using UnityEngine;

public static partial class Layouts
{
    /// <summary>The walking-and-talking layout: the code names no scene for it, so it stands outside the build list.</summary>
    public const string WalkScene = "WalkAndTalk";

    /// <summary>
    /// One Animator per name, in the order given, so a button's index is its place in the list:
    /// ConcertStartButton is 0 in the main menu, and NoButton is 0 in the quit menu.
    /// </summary>
    static Animator[] Buttons(params string[] names) => System.Array.ConvertAll(names, n => Anim(n));

    static void Dialogues()
    {
        DialogueManager manager = Add<DialogueManager>("DialogueManager");
        // The text is a child of the box, so hiding the box at the end of a dialogue hides the
        // text too. Letters are typed 0.03 seconds apart, faster than the poems' 0.05.
        manager.dialogueBox = Obj("DialogueBox", active: false);
        manager.dialogueText = Label("DialogueText", "", manager.dialogueBox);
        manager.delay = 0.03f;
    }

    static void Quitting()
    {
        QuitManager quit = Add<QuitManager>("QuitManager");
        Speaker(quit.gameObject);
        quit.quitMenuAnim = Anim("QuitMenu");
        quit.quitButtonAnims = Buttons("NoButton", "YesButton");
        (quit.buttonSelectSFX, quit.buttonPressedSFX, quit.buttonBackSFX) = (Assets.Select, Assets.Pressed, Assets.Back);
    }

    static void MainMenuScene()
    {
        Common();
        MainMenuMusicObject();
        MainMenu menu = Add<MainMenu>("MainMenuManager");
        Speaker(menu.gameObject);
        menu.levelFader = GameObject.Find("LevelFader").GetComponent<Animator>();
        menu.mainMenuUIAnim = Anim("MainMenuUI");
        menu.lightsAnim = Anim("Lights");
        menu.menuButtonAnims = Buttons("ConcertStartButton", "CreditsButton", "QuitButton");
        (menu.buttonSelectSFX, menu.buttonPressedSFX, menu.buttonBackSFX) = (Assets.Select, Assets.Pressed, Assets.Back);

        // CutsceneDialogue reaches the dialogue box only through DialogueManager.instance, which
        // is set in the Awake of the manager that Dialogues adds next.
        Add<CutsceneDialogue>("CutScene Manager").cutscene = Assets.IntroCutscene;
        Dialogues();

        // Named GameManager like a level's controller, but it carries only PauseGame and has no
        // tag.
        PauseGame pause = Add<PauseGame>("GameManager");
        Speaker(pause.gameObject);
        pause.pausePanel = Obj("PausePanel", active: false);
        pause.resumeArrowIcon = Obj("ResumeArrow", parent: pause.pausePanel);
        pause.exitArrowIcon = Obj("MainMenuArrow", parent: pause.pausePanel, active: false);
        pause.creditArrowIcon = Obj("CreditsArrow", parent: pause.pausePanel, active: false);
        pause.quitArrowIcon = Obj("QuitArrow", parent: pause.pausePanel, active: false);
        pause.creditsOverlay = Obj("CreditsOverlay", active: false);
        // SeasonCreditScrolling fires EndCreditScroll at 4 seconds, and the SeasonCreditScroll
        // component on the same object receives it. Unscaled time keeps the scroll running while
        // Time.timeScale is 0.
        pause.creditScroller = Anim("CreditScroller", pause.creditsOverlay, Assets.SeasonCreditScrolling);
        pause.creditScroller.updateMode = AnimatorUpdateMode.UnscaledTime;
        pause.creditScroller.gameObject.AddComponent<SeasonCreditScroll>();
        (pause.buttonSelectSFX, pause.buttonPressedSFX, pause.buttonBackSFX) = (Assets.Select, Assets.Pressed, Assets.Back);

        Quitting();
    }

    static void Credits()
    {
        Common();
        MainMenuMusicObject();
        Label("CreditsText", "Thanks for playing");
    }

    static void WalkAndTalk()
    {
        Common();
        Dialogues();

        GameObject player = Obj("Player", -4f, 0f);
        // Tagged Player so that DialogueManager finds it when a dialogue ends and calls its
        // DisplayInteractUI; scenes without a player skip that step.
        player.tag = "Player";
        player.AddComponent<SpriteRenderer>();
        player.AddComponent<Animator>();
        player.AddComponent<Rigidbody2D>();
        Box(player, 1f, 2f);
        Anim("ButtonInstructions", player);
        player.AddComponent<PlayerBehaviour>().speed = 150f;

        GameObject elder = Obj("Elder", 0f, 0f);
        // Tagged Interactable, with a 2 by 2 trigger box, and it carries the ElderTalk dialogue.
        elder.tag = "Interactable";
        Box(elder, 2f, 2f);
        Anim("UI", elder);
        elder.AddComponent<Interactable>().dialogue = Assets.ElderTalk;

        // The home scenery: a looping background, falling lines and the home piano key (on K, as Space talks).
        ScrollingBackground background = Add<ScrollingBackground>("Background");
        (background.speed, background.xLimit, background.xResPosition) = (-2f, -10f, 10f);
        SpawnFallingElements falling = Add<SpawnFallingElements>("FallingElements");
        falling.spawnPoint = Obj("FallingSpawnPoint", 0f, 6f).transform;
        falling.line = Prefab("FallingLine");
        falling.timeBeforeSpawn = 5f;

        Obj("GameObjectParent");
        GameObject homeKey = Obj("HomePianoKey", 6f, -3f);
        homeKey.AddComponent<Animator>();
        MoveTilesUp tiles = homeKey.AddComponent<MoveTilesUp>();
        tiles.pianoTileKey = KeyCode.K;
        tiles.tileSpawnPoint = Obj("TileSpawnPoint", 6f, -2f).transform;
        tiles.particleSpawnPoint = Obj("KeyParticlePoint", 6f, -3f).transform;
        tiles.tilePrefab = Prefab("Tile");
        tiles.flowingParticle = Prefab("FlowingParticle");
        tiles.flowParticle = Prefab("FlowParticle");
        tiles.flowParticle02 = Prefab("FlowParticle02");
        tiles.trailParticle = Prefab("TrailParticle");
        tiles.burstParticle = Prefab("BurstParticle");
        tiles.holdParticle = Prefab("HoldParticle");
        tiles.holdParticle02 = Prefab("HoldParticle02");
        tiles.keyAudio = Speaker(homeKey, Assets.KeySound);
        tiles.keyPartAnimator = Anim("KeyParticles");
    }

    /// <summary>The chart recorder's layout, outside the build list as a tool scene is.</summary>
    public const string RecorderScene = "Recorder";

    static void Recorder()
    {
        Common();
        GameObject recorder = Obj("NoteSheetCreator");
        // The recorder plays against the 12 second RecordingSong on its own object and targets the
        // summer sheet.
        Speaker(recorder, Assets.RecordingSong);
        NoteSheetCreator creator = recorder.AddComponent<NoteSheetCreator>();
        creator.noteSheetType = NOTESHEET.SummerNoteSheet;
        creator.highBeatDetectionLevel = 8f;
        creator.midBeatDetectionLevel = 4f;
        creator.lowBeatDetectionLevel = 1f;
        creator.audioSensitivity = 20f;
    }
}
