/*
 * Builds a rhythm level. One GameManager object carries the GameController and the song's
 * AudioSource, which it shares with the Notespawner, and it receives the countdown and credit
 * animation events. Four lanes, indexed alike in LaneX, LaneKeys and the spawner's positions, each
 * get a spawn point, a piano key and a paddle, while the four trigger zones span all lanes. Most
 * other GameController fields get named empty objects or prefabs. Panels, overlays and most arrows
 * are created inactive, so only the starting state shows.
 */
using UnityEngine;
using UnityEngine.UI;
using Season = GameController.SeasonRhythm;

public static partial class Layouts
{
    /// <summary>Lanes 0..3 (keys Q, W, O, P) stand at these x; notes spawn at y 5 and fall to y -3.3.</summary>
    public static readonly float[] LaneX = { -3f, -1f, 1f, 3f };
    /// <summary>
    /// Indexed like LaneX, so lane 2 is O at x 1. Object names are built from these key names, so
    /// the later lookups of PaddleW and PaddleO work only while W and O stay at indexes 1 and 2.
    /// </summary>
    static readonly KeyCode[] LaneKeys = { KeyCode.Q, KeyCode.W, KeyCode.O, KeyCode.P };

    /// <summary>The trigger zones a falling note meets in this order: HitBar, the great zone just above the
    /// perfect zone, then DestroyTile.</summary>
    public const float HitBarY = -1.6f, GreatY = -1.3f, PerfectY = -1.9f, DestroyY = -3.2f;

    static GameObject Zone(string tag, float y, float height)
    {
        // Name and tag are the same, and the box is 10 wide, so one zone covers every lane from x
        // -3 to 3. With the heights Level passes, HitBar spans y -2.6 to -0.6, great -1.6 to -1.0,
        // perfect -2.2 to -1.6 and DestroyTile -3.4 to -3.0, so a note falling from 5 reaches
        // their top edges in that order.
        GameObject zone = Obj(tag, 0f, y);
        zone.tag = tag;
        Box(zone, 10f, height);
        return zone;
    }

    static GameObject NotePrefab()
    {
        // One prefab serves as the left note, the right note and the tutorial note. It has a 0.5
        // by 0.5 trigger box and a Rigidbody2D, so its trigger contacts with the zones are
        // reported.
        GameObject prefab = Prefab("Note");
        prefab.tag = "Tiles";
        Box(prefab, 0.5f, 0.5f);
        prefab.AddComponent<Rigidbody2D>();
        Note note = prefab.AddComponent<Note>();
        note.smallBurstParticle = Prefab("SmallBurst");
        note.bigBurstParticle = Prefab("BigBurst");
        note.rippleParticle = Prefab("Ripple");
        note.shiningParticle = Prefab("Shining");
        note.explodeParticle = Prefab("Explode");
        return prefab;
    }

    static void Level(Season season, NoteSheet sheet, AudioClip song)
    {
        Common();
        Quitting();
        Obj("Main Camera", 0f, 0f).tag = "MainCamera";
        GameObject.Find("Main Camera").AddComponent<CameraShake>();
        Obj("Particles");
        Speaker(Obj("SoundManager"));
        // These two sit over lanes 1 and 2 (W and O) on the hit bar and become GameController's
        // positionOne and positionTwo.
        GameObject highlightL = Obj("HitNoteHighlightL", LaneX[1], HitBarY), highlightR = Obj("HitNoteHighlightR", LaneX[2], HitBarY);
        Obj("HeartEffectParent");
        Speaker(Obj("AmbientMusic"), Assets.AmbientSong, playOnAwake: true).gameObject.AddComponent<AmbientMusic>();

        GameObject manager = Obj("GameManager");
        manager.tag = "GameController";
        // The song goes on the GameManager's AudioSource, and the spawner is handed that same
        // source, so the controller object and the spawner hold one player.
        AudioSource music = Speaker(manager, song);
        GameController gc = manager.AddComponent<GameController>();
        gc.seasonRhythm = season;
        gc.numberOfHearts = 10;

        GameObject notePrefab = NotePrefab();
        Notespawner spawner = Add<Notespawner>("NoteSpawner");
        spawner.noteSheet = sheet;
        spawner.audioSource = music;
        spawner.rightNotePrefab = spawner.leftNotePrefab = notePrefab;
        // Filled by lane index in the loop below, so a sheet's lane number picks LaneX and
        // LaneKeys at the same index. The first note of an Assets.Sheet chart is on lane 2 and
        // spawns at SpawnPointO, x 1.
        spawner.noteSpawningPositions = new Transform[4];
        gc.noteSpawner = spawner;

        Zone("HitBar", HitBarY, 2f);
        Zone("HitSpaceGreat", GreatY, 0.6f);
        Zone("HitSpacePerfect", PerfectY, 0.6f);
        Zone("DestroyTile", DestroyY, 0.4f);

        var highlights = new Animator[4];
        for (int lane = 0; lane < 4; lane++)
        {
            string key = LaneKeys[lane].ToString();
            spawner.noteSpawningPositions[lane] = Obj("SpawnPoint" + key, LaneX[lane], 5f).transform;

            PianoKeyBehaviour pianoKey = Obj("PianoKey" + key, LaneX[lane], -4f).AddComponent<PianoKeyBehaviour>();
            Speaker(pianoKey.gameObject, Assets.KeySound);
            pianoKey.gameObject.AddComponent<Animator>();
            pianoKey.keyToPress = LaneKeys[lane];
            // Only the concert level uses the concert highlight; the four seasons share the home
            // one.
            pianoKey.pianoHighLight = season == Season.CONCERT ? PianoKeyBehaviour.PianoHighLight.CONCERT : PianoKeyBehaviour.PianoHighLight.HOME;
            // Kept per lane so that, after the loop, lanes 1 and 2 can become GameController's
            // left and right piano keys.
            pianoKey.highLight = highlights[lane] = Anim("KeyHighlight" + key);
            pianoKey.hitAnimator = Anim("KeyHit" + key);
            pianoKey.particleSpawnPoint = pianoKey.transform;

            GameObject paddle = Obj("Paddle" + key, LaneX[lane], HitBarY);
            // It has the same y and height as HitBar, so each paddle covers the hit bar band 1
            // unit wide around its own lane's x.
            Box(paddle, 1f, 2f);
            PianoPaddleBehaviour paddleScript = paddle.AddComponent<PianoPaddleBehaviour>();
            paddleScript.keyToPress = LaneKeys[lane];
            paddleScript.rippleParticle = Prefab("PaddleRipple");
            paddleScript.flowingParticle = Prefab("PaddleFlow");
            paddleScript.particleSpawnPoint = paddle.transform;
        }

        gc.heartsParentObject = Obj("Hearts", -6f, 4f);
        gc.fullHeart = new Sprite { name = "FullHeart" };
        // Twenty heart images sit under Hearts, all with the full sprite. With numberOfHearts 10,
        // Heart1 to Heart10 (i 0 to 9) are enabled and Heart11 to Heart20 start disabled.
        for (int i = 0; i < 20; i++) Picture("Heart" + (i + 1), i < gc.numberOfHearts, gc.heartsParentObject).sprite = gc.fullHeart;
        gc.emptyHeart = new Sprite { name = "EmptyHeart" };
        gc.effectTransformMid = Obj("EffectMid").transform;
        gc.effectTransformBottom = Obj("EffectBottom", 0f, -3f).transform;
        gc.effectTransformLeft = Obj("EffectLeft", -4f, 0f).transform;
        gc.effectTransformRight = Obj("EffectRight", 4f, 0f).transform;
        gc.comboTransform = Obj("ComboPoint", 5f, 3f).transform;
        // These look up, by name, paddles made in the loop above, so they must stay after it.
        gc.paddleTransformOne = GameObject.Find("PaddleW").transform;
        gc.paddleTransformTwo = GameObject.Find("PaddleO").transform;
        gc.heartRippleEffect01 = Prefab("HeartRipple");
        gc.greyHeartRippleEffect01 = Prefab("GreyHeartRipple");
        gc.heartEffect02 = Prefab("HeartEffect");
        gc.greyHeartEffect02 = Prefab("GreyHeartEffect");
        gc.explodeEffect01 = Prefab("BigExplosion");
        gc.explodeEffect02 = Prefab("Explosion");
        gc.redHeartBurst = Prefab("RedHeartBurst");
        gc.greyHeartBurst = Prefab("GreyHeartBurst");
        gc.brokenHeartBurst = Prefab("BrokenHeartBurst");
        gc.comboParticle = Prefab("ComboParticle");
        gc.rippleHighLight = Prefab("RippleHighlight");
        gc.heartHighLight = Prefab("HeartHighlight");
        gc.subtleVolumeParticle01 = Obj("SubtleVolume01", active: false);
        gc.subtleVolumeParticle02 = Obj("SubtleVolume02", active: false);
        gc.comboHighLight = Anim("ComboHighlight");
        gc.heartUi = Picture("HeartMeter");
        gc.heartFiller = Picture("HeartFiller");
        gc.heartFiller.fillAmount = 0f;
        gc.heartAni = Anim("HeartMeterAnim");
        gc.rhythmProgressBar = Picture("ProgressBar");
        gc.rhythmProgressBar.fillAmount = 0f;

        // Panels start hidden. Within each, the one active arrow is the entry shown as chosen
        // first: Resume on the pause panel, No Thanks on the lose panel.
        gc.pausePanel = Obj("PausePanel", active: false);
        gc.resumeArrowIcon = Obj("ResumeArrow", parent: gc.pausePanel);
        gc.restartArrowIcon = Obj("RestartArrow", parent: gc.pausePanel, active: false);
        gc.exitArrowIcon = Obj("MainMenuArrow", parent: gc.pausePanel, active: false);
        gc.creditsArrowIcon = Obj("CreditsArrow", parent: gc.pausePanel, active: false);
        gc.quitArrowIcon = Obj("QuitArrow", parent: gc.pausePanel, active: false);
        gc.losePanel = Obj("LosePanel", active: false);
        gc.tryAgainButton = Picture("TryAgainButton", parent: gc.losePanel);
        gc.noThanksButton = Picture("NoThanksButton", parent: gc.losePanel);
        gc.tryAgainArrowIcon = Obj("TryAgainArrow", parent: gc.losePanel, active: false);
        gc.noThanksArrowIcon = Obj("NoThanksArrow", parent: gc.losePanel);
        gc.winPanel = Obj("WinPanel", active: false);
        gc.replayButton = Picture("ReplayButton", parent: gc.winPanel);
        gc.creditsOverlay = Obj("CreditsOverlay", active: false);
        // Both clips end in an animation event on the GameManager.
        var scrolling = new AnimationClip("Scrolling", 4f);
        scrolling.AddEvent(new AnimationEvent { time = 4f, functionName = "EndCreditScroller", receiver = manager });
        var countDown = new AnimationClip("CountDownAnim", 3f);
        countDown.AddEvent(new AnimationEvent { time = 3f, functionName = "ResumeTime", receiver = manager });
        gc.creditScroller = Anim("CreditScroller", gc.creditsOverlay, scrolling);
        // Unscaled time, used here and for the countdown below, lets these animations run while
        // Time.timeScale is 0.
        gc.creditScroller.updateMode = AnimatorUpdateMode.UnscaledTime;

        gc.comboTextAnimator = Anim("ComboText");
        gc.comboText = gc.comboTextAnimator.gameObject.AddComponent<Text>();
        gc.comboText.text = " ";
        gc.blackOverlay = Obj("BlackOverlay", active: false);
        gc.whiteOverlay = Obj("WhiteOverlay", active: false);
        gc.noteToSpawnR = gc.noteToSpawnL = notePrefab;
        gc.countDownText = Anim("CountDown", null, countDown, Assets.FadeAway).gameObject;
        gc.countDownText.GetComponent<Animator>().updateMode = AnimatorUpdateMode.UnscaledTime;
        (gc.buttonSelectSFX, gc.buttonPressedSFX, gc.buttonBackSFX) = (Assets.Select, Assets.Pressed, Assets.Back);

        gc.tutorialText = Label("TutorialText");
        gc.skipText = Label("SkipText");
        gc.continueText = Label("ContinueText");
        gc.tutorialTextAnimator = gc.tutorialText.gameObject.AddComponent<Animator>();
        gc.rightOverlay = Anim("RightOverlay").gameObject;
        gc.leftOverlay = Anim("LeftOverlay").gameObject;
        gc.rightOverlayTwo = Anim("RightOverlayTwo").gameObject;
        gc.leftOverlayTwo = Anim("LeftOverlayTwo").gameObject;
        gc.arrowAnimator = Anim("Arrows");
        gc.arrows = gc.arrowAnimator.gameObject;
        // W and O, lanes 1 and 2, are the left and right keys.
        gc.leftPianoKey = highlights[1];
        gc.rightPianoKey = highlights[2];
        gc.positionOne = highlightL.transform;
        gc.positionTwo = highlightR.transform;

        // Only spring builds the tutorial note; the other seasons leave tutorialNote unset.
        if (season == Season.SPRING)
        {
            gc.tutorialNote = Add<TutorialNote>("TutorialNote");
            gc.tutorialNote.notePrefab = notePrefab;
            gc.tutorialNote.rightSpawnPosition = spawner.noteSpawningPositions[2];
            gc.tutorialNote.leftSpawnPosition = spawner.noteSpawningPositions[1];
            // Beats per second come from the sheet's bpm: 120 / 60 gives 2 for an Assets.Sheet
            // chart.
            gc.tutorialNote.beatsPerSecond = sheet.bpm / 60f;
        }
    }
}
