using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Spawns the tutorial's notes on the right lane (key O) and the left lane (key W). No song plays in
/// the tutorial, so each note's beat is moved toward Notespawner.songPositionInBeats instead.
/// </summary>
public class TutorialNote : MonoBehaviour
{
    public GameObject notePrefab;
    public Transform rightSpawnPosition;
    public Transform leftSpawnPosition;
    [Tooltip("How many beats a tutorial note falls each second.")]
    public float beatsPerSecond = 2f;

    private List<Note> notes = new List<Note>();
    private List<float> beats = new List<float>();
    private List<int> lanes = new List<int>();

    void Update()
    {
        for (int i = notes.Count - 1; i >= 0; i--)
        {
            if (notes[i] == null)
            {
                notes.RemoveAt(i);
                beats.RemoveAt(i);
                lanes.RemoveAt(i);
                continue;
            }
            beats[i] -= beatsPerSecond * Time.deltaTime;
            notes[i].SetNoteProperties(beats[i], lanes[i]);
        }
    }

    public void SpawnRightNote()
    {
        SpawnNote(rightSpawnPosition, 2);
    }

    public void SpawnLeftNote()
    {
        SpawnNote(leftSpawnPosition, 1);
    }

    void SpawnNote(Transform spawnPosition, int lane)
    {
        // Starting a full advance ahead of the song position puts the note at its spawn point.
        float beat = Notespawner.songPositionInBeats + Notespawner.beatsSpawnedInAdvance;
        GameObject note = Instantiate(notePrefab, spawnPosition.position, Quaternion.identity);
        note.GetComponent<Note>().SetNoteProperties(beat, lane);

        notes.Add(note.GetComponent<Note>());
        beats.Add(beat);
        lanes.Add(lane);
    }
}
