using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LevelTests : Play
{
    static GameController Controller => Find<GameController>("GameManager");

    /// <summary>
    /// Returns whichever Tiles-tagged object the search finds first, or null once none is left.
    /// </summary>
    static Transform FallingNote() => GameObject.FindGameObjectWithTag("Tiles")?.transform;

    /// <summary>Runs frames until the lowest falling note is inside [low, high], then types its lane key.</summary>
    void HitNoteBetween(float low, float high)
    {
        // The 600-frame bound makes a note that never arrives fail the test instead of hanging it.
        for (int frame = 0; frame < 600; frame++)
        {
            Transform note = FallingNote();
            if (note != null && note.position.y <= high && note.position.y >= low)
            {
                // The lanes in Layouts.LaneX map to Q, W, O, P in that order. A note x that
                // matches no lane exactly gives index -1, and the lookup throws.
                Type(new[] { "Q", "W", "O", "P" }[Array.IndexOf(Layouts.LaneX, note.position.x)]);
                return;
            }
            Host.Frame();
        }
        throw new Exception("no note reached the zone");
    }

    /// <summary>
    /// The perfect zone is y in [-2.2, -1.6]. The great zone used below is [-1.3, -0.8].
    /// </summary>
    void HitPerfect() => HitNoteBetween(-2.2f, -1.6f);

    [Fact]
    public void CountdownStartsTheSongAndHittingEveryNoteWinsTheLevel()
    {
        Start("Summer");
        Type("wait 0.1");
        Assert.Equal("PRESS 'SPACE' TO START", Find<Text>("ContinueText").text);
        Type("Space", "wait 2.8");
        // The countdown lasts three seconds: the song is still silent at 2.8 s and playing by 3.0
        // s.
        Assert.False(Controller.GetAudioSource().isPlaying);
        Type("wait 0.2");
        Assert.True(Controller.GetAudioSource().isPlaying);
        for (int i = 0; i < 11; i++)
        {
            HitPerfect();
            // The level starts at 10 hearts, so four perfect hits fill the meter and turn it into
            // an eleventh heart.
            if (i == 3) Assert.Equal(11, Controller.numberOfHearts);
            // The combo text stays a single space until the fifth consecutive hit.
            if (i == 3) Assert.Equal(" ", Find<Text>("ComboText").text);
            if (i == 4) Assert.Equal("5", Find<Text>("ComboText").text);
        }
        Assert.True(Find<Image>("ProgressBar").fillAmount > 0.5f);
        Type("wait 4");
        Assert.Equal("AfterSummerPoem", Scene);
    }

    [Fact]
    public void GreatZoneFillsTheMeterWithoutCountingCombo()
    {
        Start("Fall");
        Type("Space", "wait 3");
        // Great hits fill the meter, as the heart count shows, but never start a combo.
        for (int i = 0; i < 5; i++) HitNoteBetween(-1.3f, -0.8f);
        Assert.Equal(" ", Find<Text>("ComboText").text);
        Assert.Equal(11, Controller.numberOfHearts);
    }

    [Fact]
    public void AFullMeterRestoresNoHeartInWinterAtTen()
    {
        Start("Winter");
        Type("Space", "wait 3");
        for (int i = 0; i < 4; i++) HitPerfect();
        // In Winter a full meter leaves the hearts at 10.
        Assert.Equal(10, Controller.numberOfHearts);
    }

    [Fact]
    public void MissCostsAHeartResetsMeterAndComboAndShakesTheCamera()
    {
        Start("Concert");
        Type("Space", "wait 3");
        for (int i = 0; i < 5; i++) HitPerfect();
        Assert.Equal("5", Find<Text>("ComboText").text);
        // Waits for the next note to pass unhit.
        Until(() => Controller.numberOfHearts < 11);
        Assert.Equal(10, Controller.numberOfHearts);
        // After a miss the meter holds 0.05, not 0. The comparison uses three decimals.
        Assert.Equal(0.05f, Find<Image>("HeartFiller").fillAmount, 3);
        Assert.Equal(" ", Find<Text>("ComboText").text);
        Assert.NotEqual(Vector3.zero, GameObject.Find("Main Camera").transform.position);
        Type("wait 0.3");
        // The camera shake ends within 0.3 s.
        Assert.Equal(Vector3.zero, GameObject.Find("Main Camera").transform.position);
    }

    [Fact]
    public void FiveEmptyPaddlePressesCostAHeartOnlyAfterTheCountdown()
    {
        Start("Summer");
        Type("wait 1.5", "Space", "Q", "Q", "Q", "Q", "Q");
        // Empty presses during the countdown cost nothing. After it, only the fifth one costs a
        // heart.
        Assert.Equal(10, Controller.numberOfHearts);
        Type("wait 3", "Q", "Q", "Q", "Q");
        Assert.Equal(10, Controller.numberOfHearts);
        Type("Q");
        Assert.Equal(9, Controller.numberOfHearts);
    }

    [Fact]
    public void LosingOpensThePanelWhereLeftRetriesAndRightLeaves()
    {
        Start("Summer");
        Type("Space");
        Until(() => GameObject.Find("LosePanel") != null);
        // The lose panel opens with one heart left, and it stops both time and the song.
        Assert.Equal(1, Controller.numberOfHearts);
        Assert.Equal(0f, Time.timeScale);
        Assert.False(Controller.GetAudioSource().isPlaying);
        Type("LeftArrow");
        Assert.NotNull(GameObject.Find("TryAgainArrow"));
        Type("Space", "wait 1.1");
        // This counts the first load from Start plus the retry.
        Assert.Equal(2, Count("scene Summer loaded"));
        Type("Space");
        Until(() => GameObject.Find("LosePanel") != null);
        Type("RightArrow", "Return", "wait 1.1");
        Assert.Equal("MainMenu", Scene);
    }

    [Fact]
    public void EndButtonsReplayMoveOnOrLeave()
    {
        Start("Fall");
        Type("send GameManager Button_Replay", "wait 1.1");
        Assert.Equal("Fall", Scene);
        Type("send GameManager Button_Next", "wait 1.1");
        Assert.Equal("AfterFallPoem", Scene);
        // The loads of Fall are Start, Button_Replay, this Open and Button_TryAgain, which makes
        // four.
        Host.Open("Fall");
        Type("send GameManager Button_TryAgain", "wait 1.1");
        Assert.Equal(4, Count("scene Fall loaded"));
        Type("send GameManager Button_DontTryAgain", "wait 1.1");
        Assert.Equal("MainMenu", Scene);
    }

    [Fact]
    public void ASheetWithNoStartBeatSpawnsOneBeatAheadAfterALevelThatSetOne()
    {
        Start("Summer");
        Type("wait 0.1");
        Assert.Equal(4, Notespawner.beatsSpawnedInAdvance);
        // This edits a shared sheet asset. The static advance count must fall back to 1 rather
        // than keep Summer's 4.
        Assets.Sheets[(int)NOTESHEET.WinterNoteSheet].startBeatPosition = 0;
        Type("F4", "wait 0.1");
        Assert.Equal("Winter", Scene);
        Assert.Equal(1, Notespawner.beatsSpawnedInAdvance);
    }

    [Fact]
    public void PauseStopsTheSongAndResumingReplaysTheCountdown()
    {
        Start("Summer");
        Type("Space", "wait 4", "Escape");
        AudioSource song = Controller.GetAudioSource();
        float at = song.time;
        Assert.Equal(0f, Time.timeScale);
        Assert.NotNull(GameObject.Find("PausePanel"));
        Type("wait 1", "Escape");
        Assert.Null(GameObject.Find("PausePanel"));
        // Resuming replays the three-second countdown, and the song must not advance before it
        // ends.
        Type("wait 2.9");
        Assert.Equal(at, song.time);
        Type("wait 0.2");
        Assert.True(song.isPlaying);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void PauseOptionsGoThroughTheQuitDialog()
    {
        Start("Summer");
        // Each "wait 0.6" lets the half-second input delay pass after a panel or dialog opens.
        Type("send GameManager PauseApplication true", "wait 0.6", "W");
        Assert.NotNull(GameObject.Find("RestartArrow"));
        Type("Space", "wait 0.6", "S", "Space");
        Assert.Equal(2, Count("QuitMenu animator trigger Show"));
        Type("wait 0.6", "S", "S", "S");
        Assert.NotNull(GameObject.Find("CreditsArrow"));
        Type("Space");
        Assert.NotNull(GameObject.Find("CreditsOverlay"));
        Type("Escape");
        Assert.Null(GameObject.Find("CreditsOverlay"));
        Type("wait 0.6", "W", "W", "W", "Space", "wait 0.6", "W", "Space", "wait 1.1");
        Assert.Equal(2, Count("scene Summer loaded"));
        Type("Escape", "wait 0.6", "S", "Space", "wait 0.6", "W", "Space", "wait 1.1");
        Assert.Equal("MainMenu", Scene);
    }

    [Fact]
    public void SpringTutorialStepsThroughTextsAndNotesThenPlays()
    {
        Start("Spring");
        Type("wait 0.1");
        Text tutorial = Find<Text>("TutorialText");
        Assert.Equal("SEE THE HIT BARS ?", tutorial.text);
        Assert.Null(GameObject.Find("Hearts"));
        Type("Space");
        Assert.Equal("NOTES MAY APPEAR ON THE RIGHT OR LEFT.", tutorial.text);
        Type("Space");
        // The first tutorial note always falls in lane 2.
        Assert.Equal(Layouts.LaneX[2], FallingNote().position.x);
        HitPerfect();
        Assert.Equal(1, Count("spawned Ripple(Clone), Shining(Clone), BigBurst(Clone)"));
        Type("wait 4.6");
        Assert.Equal(Layouts.LaneX[1], FallingNote().position.x);
        // This note is left unhit, so it costs a heart and shakes the camera.
        Until(() => FallingNote() == null);
        Assert.Equal(10, Controller.numberOfHearts);
        Assert.NotEqual(Vector3.zero, GameObject.Find("Main Camera").transform.position);
        Until(() => tutorial.text == "SEE THE BLINKING HEARTS ?");
        Assert.NotNull(GameObject.Find("Hearts"));
        Type("Space", "Space", "Space", "Space", "Space", "Space");
        Assert.Equal("PRESS 'SPACE' TO START", Find<Text>("ContinueText").text);
        Type("Space", "wait 3.1");
        Assert.True(Controller.GetAudioSource().isPlaying);
    }

    [Fact]
    public void BackQuoteTwiceSkipsTheTutorial()
    {
        Start("Spring");
        Type("wait 0.1", "BackQuote");
        Assert.Equal("PRESS 'BACKQUOTE' AGAIN TO SKIP . . .", Find<Text>("SkipText").text);
        Assert.True(Controller.isTutorial);
        Type("BackQuote");
        Assert.False(Controller.isTutorial);
        Assert.NotNull(GameObject.Find("Hearts"));
        Type("Space", "wait 3.1");
        Assert.True(Controller.GetAudioSource().isPlaying);
    }
}
