using System.Linq;
using UnityEngine;
using Xunit;

public class HomeAndMusicTests : Play
{

    /// <summary>
    /// Counts only direct children with exactly this name. Spawned copies carry the "(Clone)"
    /// suffix.
    /// </summary>
    static int Children(string parent, string name) =>
        GameObject.Find(parent).transform.Cast<Transform>().Count(t => t.gameObject.name == name);

    [Fact]
    public void ChapterKeysLoadOncePerPressWithOneListener()
    {
        Start();
        Type("F1");
        Assert.Equal("Spring", Scene);
        Type("F2", "F3", "F4", "F5");
        Assert.Equal("Concert", Scene);
        Type("F12", "Alpha9");
        Assert.Equal("MainMenu", Scene);
        Assert.Equal(1, Count("scene ConcertPoem loaded"));
        Assert.Equal(1, Count("scene Winter loaded"));
        // After all these loads, the static instance must still be the scene's own LoadNextScene,
        // so no second listener survived a reload.
        Assert.Same(LoadNextScene.loadNextScene, Find<LoadNextScene>("LoadNextScene"));
    }

    [Fact]
    public void EachMusicLivesOnThroughItsOwnScenesOnly()
    {
        Start();
        MainMenuMusic menuMusic = MainMenuMusic.mainMenuMusic;
        // Reloading its own scene must keep the same music object without starting a second copy.
        Type("F12", "wait 0.1", "F12", "wait 0.1");
        Assert.Equal("MainMenu", Scene);
        Assert.Same(menuMusic, MainMenuMusic.mainMenuMusic);
        Assert.Equal(1, Count("MainMenuMusic plays"));
        Type("F1", "wait 0.1");
        // Unity's overloaded == reports a destroyed object as null even though the C# reference is
        // still held, so this checks that the menu music was destroyed.
        Assert.True(menuMusic == null);
        AmbientMusic ambient = AmbientMusic.ambientMusic;
        Type("F2", "wait 0.1", "F5", "wait 0.1");
        Assert.Same(ambient, AmbientMusic.ambientMusic);
        Assert.Equal(1, Count("AmbientMusic plays"));
        Type("F12", "wait 0.1");
        Assert.True(ambient == null);
        PoemMusic poem = PoemMusic.poemMusic;
        Assert.NotNull(poem);
        Type("F12", "wait 0.1");
        Assert.True(poem == null);
        Assert.NotNull(MainMenuMusic.mainMenuMusic);
    }

    [Fact]
    public void HomePianoKeySpawnsTilesForTwoSecondsOfTheFirstHoldOnly()
    {
        Start(Layouts.WalkScene);
        Type("hold K 1");
        Assert.Equal(0, Children("GameObjectParent", "Tile(Clone)"));
        Type("wait 1.6", "hold K 3");
        int tiles = Children("GameObjectParent", "Tile(Clone)");
        // This is a range rather than an exact number, so a few frames more or less of spawning
        // still pass.
        Assert.InRange(tiles, 115, 125);
        Assert.Equal(1, Children("GameObjectParent", "BurstParticle(Clone)"));
        Assert.Equal(1, Count("HomePianoKey plays PianoKey"));
        Assert.Equal(1, Count("KeyParticles animator trigger FadeAway"));
        Type("hold K 1");
        // A later hold must add no tiles.
        Assert.Equal(tiles, Children("GameObjectParent", "Tile(Clone)"));
    }

    [Fact]
    public void SceneryScrollsBackAndSpawnsLinesEveryInterval()
    {
        Start(Layouts.WalkScene);
        Transform background = GameObject.Find("Background").transform;
        Type("wait 1");
        // The precision argument compares to one decimal place. The background moves at -2 per
        // second.
        Assert.Equal(-2f, background.position.x, 1);
        Type("wait 4.1");
        // 5.1 s at -2 per second gives -10.2, so 9.8 means it was sent back by 20 once.
        Assert.Equal(9.8f, background.position.x, 1);
        Assert.Equal(1, Count("spawned FallingLine(Clone)"));
        Type("wait 5");
        // Lines come once per interval, so a second line appears about five seconds after the
        // first.
        Assert.Equal(2, Count("spawned FallingLine(Clone)"));
    }

    [Fact]
    public void PlayStartsTheVideo()
    {
        Start();
        Type("send IntroVideo Play");
        Assert.True(Find<UnityEngine.Video.VideoPlayer>("IntroVideo").isPlaying);
    }
}
