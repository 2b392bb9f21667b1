/*
 * Checks the opening flow: the splash hides and locks the cursor, fades after a delay or a skip
 * key, and loads BeginningPoem. A poem scene types its text gradually, shows it in full on Space,
 * and moves on when Return is pressed.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SplashAndPoemTests : Play
{
    [Fact]
    public void SplashHidesCursorAndFadesIntoThePoemAfterItsDelay()
    {
        Start();
        Assert.False(Cursor.visible);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        // The fade must not trigger by 2.9 seconds but must by 3.1, which pins the splash delay
        // between them.
        Type("wait 2.9");
        Assert.Equal(0, Count("trigger BlackOut"));
        Type("wait 0.2");
        Assert.Equal(1, Count("trigger BlackOut"));
        Type("wait 1");
        Assert.Equal("BeginningPoem", Scene);
    }

    [Fact]
    public void SkipKeysFadeOnlyOnce()
    {
        Start();
        // Several skip keys, one of them pressed after the fade began, still give one fade and one
        // scene load.
        Type("Escape", "Space", "wait 0.5", "Return");
        Assert.Equal(1, Count("trigger BlackOut"));
        Type("wait 0.6");
        Assert.Equal("BeginningPoem", Scene);
        Assert.Equal(1, Count("scene BeginningPoem loaded"));
    }

    [Fact]
    public void PoemTypesCompletesAndMovesOnToTheNextScene()
    {
        Start("AfterSpringPoem");
        Text poem = Find<Text>("PoemText");
        Type("wait 0.3");
        Assert.StartsWith("Bloss", poem.text);
        Assert.NotEqual("Blossoms fall in time.", poem.text);
        Type("Space");
        Assert.Equal("Blossoms fall in time.", poem.text);
        Type("wait 1");
        Assert.Equal("Blossoms fall in time.", poem.text);
        Type("Return", "wait 0.2");
        Assert.StartsWith("Sum", poem.text);
        Type("wait 2", "Space", "wait 1.1");
        Assert.Equal("Summer", Scene);
    }
}
