/*
 * Builds every scene in code. All maps each scene name to an action that, when run, creates that
 * scene's objects from scratch through the small helpers below. Each helper makes one GameObject
 * or adds one component and returns it so its fields can be set. Scene builders call Common first,
 * so the LevelFader exists before anything looks it up with GameObject.Find. The builders read the
 * static Assets fields, so Assets.Make has to have run before any builder is invoked.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The scenes, built as the editor's scene files would hold them: objects with the names and tags that
/// the scripts look up, and the inspector fields set. Missing art is a blank placeholder object.
/// </summary>
public static partial class Layouts
{
    public static Dictionary<string, Action> All()
    {
        // Most entries are lambdas, so the Assets fields they read are fetched only when the scene
        // is opened, not when the dictionary is made; Game.Start calls All before Assets.Make and
        // still gets the made assets. The keys are the BuildList names plus WalkScene and
        // RecorderScene. Concert takes sheet and song index 0, and Spring to Winter take 1 to 4.
        var all = new Dictionary<string, Action>
        {
            ["Ixnera SplashScreen"] = Splash,
            ["BeginningPoem"] = () => Poem(Assets.BeginningPoem, music: false),
            ["AfterSpringPoem"] = () => Poem(Assets.AfterSpringPoem, music: true),
            ["AfterSummerPoem"] = () => Poem(Assets.AfterSummerPoem, music: true),
            ["AfterFallPoem"] = () => Poem(Assets.AfterFallPoem, music: true),
            ["AfterWinterPoem"] = () => Poem(Assets.AfterWinterPoem, music: true),
            ["ConcertPoem"] = () => Poem(Assets.ConcertPoem, music: true),
            ["MainMenu"] = MainMenuScene,
            ["Credits"] = Credits,
            [WalkScene] = WalkAndTalk,
            [RecorderScene] = Recorder,
            ["Spring"] = () => Level(GameController.SeasonRhythm.SPRING, Assets.Sheets[1], Assets.Songs[1]),
            ["Summer"] = () => Level(GameController.SeasonRhythm.SUMMER, Assets.Sheets[2], Assets.Songs[2]),
            ["Fall"] = () => Level(GameController.SeasonRhythm.FALL, Assets.Sheets[3], Assets.Songs[3]),
            ["Winter"] = () => Level(GameController.SeasonRhythm.WINTER, Assets.Sheets[4], Assets.Songs[4]),
            ["Concert"] = () => Level(GameController.SeasonRhythm.CONCERT, Assets.Sheets[0], Assets.Songs[0]),
        };
        return all;
    }

    // ---- helpers: one object each, as the editor's hierarchy shows them ----

    public static GameObject Obj(string name, float x = 0f, float y = 0f, GameObject parent = null, bool active = true)
    {
        // The position is set before parenting, and SetParent keeps the world position by default,
        // so x and y stay world coordinates even under a parent.
        var go = new GameObject(name);
        go.transform.position = new Vector3(x, y, 0f);
        if (parent != null) go.transform.SetParent(parent.transform);
        // Deactivation comes last, so Add<T> still adds its component to an inactive object, and
        // that component's Awake then waits until the object is activated.
        go.SetActive(active);
        return go;
    }

    public static T Add<T>(string name, GameObject parent = null, bool active = true) where T : Component =>
        Obj(name, 0f, 0f, parent, active).AddComponent<T>();

    /// <summary>A blank placeholder asset that Instantiate clones (particles, effects).</summary>
    public static GameObject Prefab(string name) => Host.Asset(new GameObject(name));

    public static Animator Anim(string name, GameObject parent = null, params AnimationClip[] clips)
    {
        Animator animator = Add<Animator>(name, parent);
        animator.clips.AddRange(clips);
        return animator;
    }

    public static Text Label(string name, string text = "", GameObject parent = null)
    {
        Text label = Add<Text>(name, parent);
        label.text = text;
        return label;
    }

    public static Image Picture(string name, bool enabled = true, GameObject parent = null)
    {
        Image image = Add<Image>(name, parent);
        // Level uses this flag to show only the first numberOfHearts heart images.
        image.enabled = enabled;
        return image;
    }

    public static AudioSource Speaker(GameObject go, AudioClip clip = null, bool playOnAwake = false)
    {
        AudioSource source = go.AddComponent<AudioSource>();
        source.clip = clip;
        source.playOnAwake = playOnAwake;
        return source;
    }

    public static BoxCollider2D Box(GameObject go, float width, float height, bool trigger = true)
    {
        BoxCollider2D box = go.AddComponent<BoxCollider2D>();
        box.size = new Vector2(width, height);
        box.isTrigger = trigger;
        return box;
    }

    /// <summary>The screen fader every scene has: BlackOut fades to black in one second.</summary>
    public static Animator Fader() => Anim("LevelFader", null, Assets.BlackOut);

    /// <summary>What every scene holds: the fader and the debug chapter keys.</summary>
    static void Common()
    {
        Fader();
        Add<LoadNextScene>("LoadNextScene");
    }

    static void MainMenuMusicObject() =>
        Speaker(Obj("MainMenuMusic"), Assets.MenuSong, playOnAwake: true).gameObject.AddComponent<MainMenuMusic>();

    // ---- the splash and the poems ----

    static void Splash()
    {
        Common();
        Label("SplashLogo", "a studio logo");
        SplashScreen splash = Add<SplashScreen>("SplashScreen");
        // Common ran first, so the fader exists for this lookup.
        splash.anim = GameObject.Find("LevelFader").GetComponent<Animator>();
        splash.delayTime = 3f;
        MainMenuMusicObject();
        PlayVideo video = Add<PlayVideo>("IntroVideo");
        video.movie = video.gameObject.AddComponent<UnityEngine.Video.VideoPlayer>();
    }

    static void Poem(DialogueBase poem, bool music)
    {
        Common();
        PoemManager manager = Add<PoemManager>("PoemManager");
        manager.poem = poem;
        manager.poemText = Label("PoemText");
        manager.delay = 0.05f;
        // BeginningPoem, the only poem built with music false, gets the menu theme object instead
        // of the poem theme.
        if (music) Speaker(Obj("PoemMusic"), Assets.PoemSong, playOnAwake: true).gameObject.AddComponent<PoemMusic>();
        else MainMenuMusicObject();
    }
}
