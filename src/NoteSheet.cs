using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Beat
{
    public string name;
    public float beatTiming;
    public string beatname;
    public int beatPosition;

    public Beat(float _spawnTime, int _pos)
    {
        beatTiming = _spawnTime;
        beatPosition = _pos;
    }
}

/* ChordSheet Scriptable Object
 * To be used with the Note Spawner.
 * Attach this script to a scriptable object by right clicking in the project panel
 * to create the chordsheet. ChordSheet values needs to be switched before building.
 */

[CreateAssetMenu(fileName = "NoteSheet", menuName = "NoteSheet")]
public class NoteSheet : ScriptableObject
{
    [Header("ChordSheet values")]
    [Tooltip("This will set the beats-per-minute for the song")]
    public int bpm;
    /// <summary>
    /// A non-zero value replaces Notespawner.beatsSpawnedInAdvance. A larger value gives notes more
    /// beats to fall, so they move slower.
    /// </summary>
    [Tooltip("What is the starting beat position?\n" +
             "This will also set the speed of the notes -\n" +
             "the later the starting beat, the slower the notes will be.")]
    public int startBeatPosition;
    /// <summary>
    /// Seconds subtracted from the song position before it is turned into beats.
    /// </summary>
    public float noteDelayTime;

    [Header("Beats Timings & Positions")]
    public List<Beat> beats = new List<Beat>();

    /// <summary>
    /// Edits the asset itself, so in the editor the cleared data stays cleared.
    /// </summary>
    public void ClearData()  // Method to clear finalized data.
    {
        beats.Clear();
    }

    public int TotalBeats()  // Returns how many total beats.
    {
        return beats.Count;
    }

    public void AddNote(float _spawnTime, int _position)  // Method to add beat data.
    {
        beats.Add(new Beat(_spawnTime, _position));
    }
}
