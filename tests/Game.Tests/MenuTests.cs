using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : Play
{
    /// <summary>
    /// State 1 marks the highlighted button and 0 the others.
    /// </summary>
    static int State(string button) => Find<Animator>(button).GetInteger("ButtonState");

    [Fact]
    public void HighlightWaitsHalfASecondThenMovesAndClampsAtTheEnds()
    {
        Start("MainMenu");
        // During the first half second input does not move the highlight.
        Type("DownArrow");
        Assert.Equal(1, State("ConcertStartButton"));
        // S and DownArrow both move down, and the highlight stops at Quit.
        Type("wait 0.5", "S", "DownArrow", "DownArrow");
        Assert.Equal(0, State("CreditsButton"));
        Assert.Equal(1, State("QuitButton"));
        Assert.Equal(3, Count("MainMenuManager sounds ButtonSelect"));
        // W and UpArrow move up and stop at the first button.
        Type("W", "UpArrow", "UpArrow");
        Assert.Equal(1, State("ConcertStartButton"));
        Assert.Equal(0, State("QuitButton"));
    }

    [Fact]
    public void CreditsButtonFadesIntoTheCreditsScene()
    {
        Start("MainMenu");
        Type("wait 0.6", "S", "Return", "wait 1.1");
        Assert.Equal("Credits", Scene);
    }

    [Fact]
    public void ConcertStartPlaysTheCutsceneThenLoadsSpring()
    {
        Start("MainMenu");
        Type("wait 0.6", "Space");
        Assert.Equal(1, Count("MainMenuUI animator trigger Fade"));
        Assert.True(Find<Animator>("Lights").GetBool("Dim"));
        Text line = Find<Text>("DialogueText");
        Type("wait 0.2");
        // Dialogue types out letter by letter. Space completes the current line before moving to
        // the next.
        Assert.StartsWith("The", line.text);
        Type("Space");
        Assert.Equal("The hall is empty tonight.", line.text);
        Type("Space", "Space", "Space", "Space");
        Assert.Equal("Let's play, season by season.", line.text);
        // The last line alone does not leave the scene. One more Space starts the fade to Spring.
        Assert.Equal("MainMenu", Scene);
        Type("Space", "wait 1.1");
        Assert.Equal("Spring", Scene);
    }

    [Fact]
    public void QuitDialogNoHandsInputBackAndYesQuits()
    {
        Start("MainMenu");
        Type("wait 0.6", "S", "S", "Space", "wait 0.6", "Space");
        Assert.Equal(2, Count("QuitMenu animator trigger Show"));
        // After No the menu takes input again from Quit, so UpArrow highlights Credits.
        Type("wait 0.6", "UpArrow");
        Assert.Equal(1, State("CreditsButton"));
        Type("S", "Space", "wait 0.6", "W", "Space");
        Assert.True(Host.quit);
    }

    [Fact]
    public void PauseMenuOpensOnlyAfterConcertStart()
    {
        Start("MainMenu");
        // Escape does nothing until the concert start has begun.
        Type("wait 0.6", "Escape");
        Assert.Null(GameObject.Find("PausePanel"));
        Type("Space", "Escape");
        Assert.NotNull(GameObject.Find("PausePanel"));
        Assert.Equal(0f, Time.timeScale);
        Type("wait 0.6", "S");
        Assert.NotNull(GameObject.Find("MainMenuArrow"));
        Assert.Null(GameObject.Find("ResumeArrow"));
        Type("Space", "wait 0.6", "W", "Space", "wait 1.1");
        Assert.Equal("MainMenu", Scene);
        // Going to the main menu reloads it, giving two loads with the one from Start.
        Assert.Equal(2, Count("scene MainMenu loaded"));
    }

    [Fact]
    public void PauseCreditsScrollAndReturnToThePanel()
    {
        Start("MainMenu");
        Type("wait 0.6", "Space", "send GameManager PauseApplication true");
        Assert.Equal(0f, Time.timeScale);
        string line = Find<Text>("DialogueText").text;
        Type("wait 0.6", "S", "S", "Space");
        Assert.NotNull(GameObject.Find("CreditsOverlay"));
        Assert.Null(GameObject.Find("PausePanel"));
        // The hidden panel takes no keys while the credits scroll, nor does the cutscene behind it.
        Type("wait 0.6", "W", "W", "Space");
        Assert.NotNull(GameObject.Find("CreditsOverlay"));
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(line, Find<Text>("DialogueText").text);
        // The credits end on their own after about 3.5 s and give back the pause panel.
        Type("wait 3.5");
        Assert.Null(GameObject.Find("CreditsOverlay"));
        Assert.NotNull(GameObject.Find("PausePanel"));
        // Escape closes the credits early and also returns to the panel.
        Type("wait 0.6", "Space", "Escape");
        Assert.Null(GameObject.Find("CreditsOverlay"));
        Assert.NotNull(GameObject.Find("PausePanel"));
        Type("wait 0.6", "S", "S", "Space");
        Assert.Null(GameObject.Find("PausePanel"));
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void PlayerWalksTalksAndWalksAgainHalfASecondAfterTheTalk()
    {
        Start(Layouts.WalkScene);
        GameObject player = GameObject.Find("Player");
        Type("wait 0.1");
        Assert.Null(GameObject.Find("ButtonInstructions"));
        Type("hold RightArrow 1");
        Assert.True(player.GetComponent<SpriteRenderer>().flipX);
        Assert.True(Find<Animator>("UI").GetBool("Fade"));
        Type("Space", "wait 0.1");
        Assert.False(Find<Animator>("UI").GetBool("Fade"));
        Assert.NotNull(GameObject.Find("DialogueBox"));
        float x = player.transform.position.x;
        Type("hold RightArrow 0.3");
        // The player cannot move while the dialogue is open.
        Assert.Equal(x, player.transform.position.x);
        Type("Space", "Space");
        Assert.Equal("The spring fair needs a pianist.", Find<Text>("DialogueText").text);
        Type("Space");
        Assert.Null(GameObject.Find("DialogueBox"));
        Assert.True(Find<Animator>("UI").GetBool("Fade"));
        Type("Space", "hold LeftArrow 0.3");
        Assert.Null(GameObject.Find("DialogueBox"));
        // Right after a talk, Space does not reopen it and walking stays blocked.
        Assert.Equal(x, player.transform.position.x);
        // 0.3 s plus 0.3 s passes the half-second block, so walking resumes.
        Type("wait 0.3", "hold LeftArrow 0.3");
        Assert.True(player.transform.position.x < x);
        Assert.False(player.GetComponent<SpriteRenderer>().flipX);
    }
}
