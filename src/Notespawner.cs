using UnityEngine;

public class Notespawner : MonoBehaviour
{
    [Space(5), Header("Music Sheet")]
    [Space(10)]
    public NoteSheet noteSheet;

    [Space(5), Header("Music Source")]
    [Space(10)]
    public AudioSource audioSource;

    [Space(5), Header("Note Types")]
    [Space(10)]
    public GameObject rightNotePrefab;
    public GameObject leftNotePrefab;

    [Space(5), Header("Note Spawning Positions")]
    [Space(10)]
    public Transform[] noteSpawningPositions;

    [Space(5), Header("Music Beats Values")]
    [Tooltip("Song's beat per minute.")]
    [Space(10)]
    private float songBpm;
    private float secPerBeat;
    private float songPosition;
    /// <summary>
    /// Static so each Note can read it in Move.
    /// </summary>
    public static float songPositionInBeats;
    private float dspSongTime;

    [Tooltip("This adjusts the note to the hit bar\naccording to the note's interpolation from spawn point to removal point.")]
    private float firstBeatOffset;

    [Tooltip("Tells the spawner which note / note-time to start from.")]
    public static int beatsSpawnedInAdvance = 1;

    private int _beatCounter;
    private bool _beginSpawning;

    private void Start()
    {
        songBpm = noteSheet.bpm;
        secPerBeat = 60f / songBpm;

        // For example, bpm 120 gives 120 / 6 = 20, so the offset is 1 / 20 = 0.05 s per beat
        // spawned in advance.
        float distFromSpawnToRemove = songBpm / 6;
        firstBeatOffset = 1f / distFromSpawnToRemove;

        // Scriptable Object to override starting beat
        if (noteSheet.startBeatPosition != 0)
        {
            beatsSpawnedInAdvance = noteSheet.startBeatPosition;
        }
        else
        {
            beatsSpawnedInAdvance = 1;
        }
        firstBeatOffset *= beatsSpawnedInAdvance;
    }

    /// <summary>
    /// Method to be used to start the spawning of the notes.
    /// </summary>
    public void StartSpawning()
    {
        _beatCounter = 0;
        _beginSpawning = true;
        dspSongTime = audioSource.time;
        audioSource.Play();

        // Two extra seconds let the last notes finish falling before the music stops.
        Invoke("StopMusic", audioSource.clip.length + 2);
    }

    /// <summary>
    /// Method to be used to start the song music.
    /// </summary>
    private void BeginMusic()
    {
        audioSource.Play();
    }

    /// <summary>
    /// Method to be used to stop the music once its completed.
    /// </summary>
    public void StopMusic()
    {
        _beginSpawning = false;
        _beatCounter = 0;
        CancelInvoke("StopMusic");

        audioSource.Stop();
    }

    private void Update()
    {
        SongTimer();

        SpawnNotes();
    }

    /// <summary>
    /// Method to get the current song's position, 
    /// calculate song's position in beat-per-minute,
    /// and delay spawning notes by a first-beat offset (in seconds).
    /// </summary>
    private void SongTimer()
    {
        // calculates the position and position in beats of the song, Minus the first beat offset
        songPosition = (audioSource.time 
                         - firstBeatOffset)
                         - noteSheet.noteDelayTime; // any delay method you may want to add.

        // For example, a position of 3 s at 0.5 s per beat is beat 6.
        songPositionInBeats = songPosition / secPerBeat;
    }
    
    /// <summary>
    /// Method to spawn the beat sheet notes of the selected song.
    /// </summary>
    private void SpawnNotes()
    {
        // Spawns at most one note per frame, so notes sharing a beat appear on consecutive frames.
        if (_beginSpawning == true && _beatCounter < noteSheet.beats.Count
            /* delayed this many beats ahead of the song's position */&& noteSheet.beats[_beatCounter].beatTiming < songPositionInBeats + beatsSpawnedInAdvance)
        {
            // Spawning right notes
            if (noteSheet.beats[_beatCounter].beatPosition <= 1)
            {
                GameObject note = Instantiate(rightNotePrefab, noteSpawningPositions[noteSheet.beats[_beatCounter].beatPosition].position, 
                                    Quaternion.identity);
                note.GetComponent<Note>().SetNoteProperties(noteSheet.beats[_beatCounter].beatTiming, noteSheet.beats[_beatCounter].beatPosition); //assign singular / match with count / running count of song.
            }

            // Spawning left notes
            if (noteSheet.beats[_beatCounter].beatPosition > 1)
            {
                GameObject note = Instantiate(leftNotePrefab, noteSpawningPositions[noteSheet.beats[_beatCounter].beatPosition].position,
                                    Quaternion.identity);
                note.GetComponent<Note>().SetNoteProperties(noteSheet.beats[_beatCounter].beatTiming, noteSheet.beats[_beatCounter].beatPosition);
            }
            _beatCounter++;
        }
    }
}
