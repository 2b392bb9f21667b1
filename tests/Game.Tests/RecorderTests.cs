/*
 * Drives the recorder scene with typed commands and checks the Summer note sheet it fills, then
 * the level that plays that sheet. Both tests start recording by sending RecordMusic and read the
 * shared sheet from Assets.Sheets.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RecorderTests : Play
{
    static NoteSheet Summer => Assets.Sheets[(int)NOTESHEET.SummerNoteSheet];

    [Fact]
    public void RecordingWritesNotesByLoudnessAndTheLevelPlaysThem()
    {
        Start(Layouts.RecorderScene);
        Type("send NoteSheetCreator RecordMusic", "wait 12.5");
        // Beats that share a timing form one group, so 23 groups means 23 distinct moments in the
        // 12.5 seconds of recording.
        var byBeat = Summer.beats.GroupBy(b => b.beatTiming).ToList();
        Assert.Equal(23, byBeat.Count);
        foreach (var beat in byBeat)
        {
            int[] lanes = beat.Select(b => b.beatPosition).OrderBy(l => l).ToArray();
            // Timings below 8 pair the middle lanes, timings from 8 to below 16 pair the outer
            // lanes, and later timings hold exactly one note in lanes 0 to 3.
            if (beat.Key < 8) Assert.Equal(new[] { 1, 2 }, lanes);
            else if (beat.Key < 16) Assert.Equal(new[] { 0, 3 }, lanes);
            else Assert.InRange(Assert.Single(lanes), 0, 3);
        }
        Type("F2", "Space", "wait 3.1");
        Assert.Equal("Summer", Scene);
        Assert.Same(Summer, Find<Notespawner>("NoteSpawner").noteSheet);
        // A tile found by tag sits over lane 1 or 2, matching the middle-lane pairs that open the
        // sheet.
        Assert.Contains(GameObject.FindGameObjectWithTag("Tiles").transform.position.x, new[] { Layouts.LaneX[1], Layouts.LaneX[2] });
    }

    [Fact]
    public void StopRecordingEndsEarlyAndUnknownSheetThrowsKeyNotFound()
    {
        Start(Layouts.RecorderScene);
        Type("send NoteSheetCreator RecordMusic", "wait 2", "send NoteSheetCreator StopRecordingMusic");
        int notes = Summer.TotalBeats();
        Assert.Equal(6, notes);
        Type("wait 2");
        Assert.Equal(notes, Summer.TotalBeats());
        Assert.False(Find<AudioSource>("NoteSheetCreator").isPlaying);

        // With an unknown sheet type, recording must log one KeyNotFoundException and leave the
        // Summer sheet unchanged.
        Find<NoteSheetCreator>("NoteSheetCreator").noteSheetType = (NOTESHEET)99;
        Type("send NoteSheetCreator RecordMusic");
        Assert.Equal(1, Count("exception: KeyNotFoundException"));
        Assert.Equal(notes, Summer.TotalBeats());
    }
}
