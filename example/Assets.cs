using System;
using UnityEngine;

/// <summary>
/// The project's assets, made once a start as the editor's asset folder holds them: clips with real
/// samples, the dialogues and poems, the note sheets (registered under Resources "NoteSheets").
/// </summary>
public static class Assets
{
    public const int Frequency = 8000;

    public static AnimationClip BlackOut, SeasonCreditScrolling, FadeAway;
    /// <summary>By NOTESHEET: Concert, Spring, Summer, Autumn, Winter.</summary>
    public static NoteSheet[] Sheets;
    public static AudioClip[] Songs;
    public static AudioClip RecordingSong, MenuSong, PoemSong, AmbientSong, KeySound, Select, Pressed, Back;
    public static DialogueBase IntroCutscene, ElderTalk, BeginningPoem, AfterSpringPoem, AfterSummerPoem, AfterFallPoem, AfterWinterPoem, ConcertPoem;

    public static void Make()
    {
        BlackOut = new AnimationClip("BlackOut", 1f);
        SeasonCreditScrolling = new AnimationClip("SeasonCreditScrolling", 4f);
        SeasonCreditScrolling.AddEvent(new AnimationEvent { time = 4f, functionName = "EndCreditScroll" });
        FadeAway = new AnimationClip("FadeAway", 0.3f);
        Sheets = new NoteSheet[5];
        Songs = new AudioClip[5];
        for (int i = 0; i < 5; i++)
        {
            Sheets[i] = Sheet(((NOTESHEET)i).ToString());
            Songs[i] = Tone(((NOTESHEET)i).ToString().Replace("NoteSheet", "Song"), 16f, 0.4f);
            Host.AddResource("NoteSheets", Sheets[i]);
        }
        // Loud for the first 4 seconds, middling for the next 4, quiet for the last 4.
        RecordingSong = Tone("RecordingSong", 12f, 0.8f, 0.4f, 0.15f);
        MenuSong = Tone("MenuTheme", 60f, 0.3f);
        PoemSong = Tone("PoemTheme", 60f, 0.3f);
        AmbientSong = Tone("AmbientRain", 60f, 0.2f);
        KeySound = Tone("PianoKey", 0.5f, 0.5f);
        Select = Tone("ButtonSelect", 0.1f, 0.5f);
        Pressed = Tone("ButtonPressed", 0.1f, 0.5f);
        Back = Tone("ButtonBack", 0.1f, 0.5f);

        IntroCutscene = Dialogue("IntroCutscene", "The hall is empty tonight.", "Grandma's piano still waits.", "Let's play, season by season.");
        ElderTalk = Dialogue("ElderTalk", "Good morning!", "The spring fair needs a pianist.");
        BeginningPoem = Dialogue("BeginningPoem", "Snow melts on the keys.", "A song waits for spring.");
        AfterSpringPoem = Dialogue("AfterSpringPoem", "Blossoms fall in time.", "Summer hums along.");
        AfterSummerPoem = Dialogue("AfterSummerPoem", "The heat gives way.", "Leaves learn the tune.");
        AfterFallPoem = Dialogue("AfterFallPoem", "Bare branches keep the beat.", "Winter listens.");
        AfterWinterPoem = Dialogue("AfterWinterPoem", "The cold hall is full.", "One more song.");
        ConcertPoem = Dialogue("ConcertPoem", "The last chord rings.", "Thank you for playing.");
    }

    /// <summary>120 bpm, notes falling for 4 beats; one note every 2 beats from beat 8 to 28, over all four
    /// lanes, starting on the right lane (key O).</summary>
    public static NoteSheet Sheet(string name)
    {
        NoteSheet sheet = ScriptableObject.CreateInstance<NoteSheet>();
        sheet.name = name;
        sheet.bpm = 120;
        sheet.startBeatPosition = 4;
        int[] lanes = { 2, 1, 0, 3 };
        for (int beat = 8, i = 0; beat <= 28; beat += 2, i++) sheet.AddNote(beat, lanes[i % 4]);
        return sheet;
    }

    /// <summary>A sine tone; each loudness holds for an equal part of the clip.</summary>
    public static AudioClip Tone(string name, float seconds, params float[] amplitudes)
    {
        int count = (int)(seconds * Frequency);
        var samples = new float[count];
        for (int i = 0; i < count; i++)
            samples[i] = amplitudes[i * amplitudes.Length / count] * (float)Math.Sin(2 * Math.PI * 220 * i / Frequency);
        AudioClip clip = AudioClip.Create(name, count, 1, Frequency, false);
        clip.SetData(samples, 0);
        return clip;
    }

    public static DialogueBase Dialogue(string name, params string[] lines)
    {
        DialogueBase dialogue = ScriptableObject.CreateInstance<DialogueBase>();
        dialogue.name = name;
        dialogue.dialogueInfo = Array.ConvertAll(lines, line => new DialogueBase.Info { textBox = line });
        return dialogue;
    }
}
