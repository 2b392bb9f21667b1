using System.Collections.Generic;
using UnityEngine;

public class SpectralFlux
{
    public float spectrumValue;
    public float time;
    public float threshold;
    public float prunedValue;
    public bool isPeak;
}

public class BeatInfo
{
    public float audioLoudness;
    public float time;
    public float beatLength;
    public bool isLongNote;
}

/// <summary>
/// Builds a chart by playing the selected clip and sampling loudness once per beat in FixedUpdate.
/// </summary>
public class NoteSheetCreator : MonoBehaviour
{
    private Dictionary<string, NoteSheet> _noteSheetDictionary = new Dictionary<string, NoteSheet>();
    // analysing object data
    private float[] _prevSamples = new float[512];
    private float[] _currSamples = new float[512];
    // spectrum
    private float[] _samples = new float[512];
    private List<SpectralFlux> _spectralFluxs = new List<SpectralFlux>();
    private List<BeatInfo> _beats = new List<BeatInfo>();

    [Space(5), Header("Selected NoteSheet to Record")]
    [Space(10)] 
    public NOTESHEET noteSheetType;

    private Object[] _noteSheets;
    private NoteSheet _noteSheet;

    private float _bpm;
    private float _secPerBeat;
    private float _songPosition;
    private float _songPositionInBeats;
    private float _songTimerReset;
    private float _songTimer;
    private float _subSongTimer;
    private float _subSongTimerReset;

    [Space(5), Header("Audio Amplitude Levels")]
    [Tooltip("The lower the value, \nthe more sensitive the beat detection will be.")]
    [Space(10)]
    [Range(0.1f, 100f)]
    public float highBeatDetectionLevel;
    [Range(0.1f, 100f)]
    public float midBeatDetectionLevel;
    [Range(0.1f, 100f)]
    public float lowBeatDetectionLevel;
    private float _audioLoudness;

    [Space(5), Header("Audio Sensitivity Level")]
    [Space(10)]
    public float audioSensitivity;

    private int _currBeat;

    // frequency bands per 8
    private float[] _freqBands = new float[8]; // 2^8 - 256

    private float _timePerSpectrum; //time of 1 spectrum between note

    private bool _playing;

    private AudioSource _audio;

    private void Awake()
    {
        // loading and adding the available noteSheets into dictionary.
        _noteSheets = Resources.LoadAll("NoteSheets", typeof(NoteSheet));
        for (int i = 0; i < _noteSheets.Length; i++)
        {
            NoteSheet noteSheet = (NoteSheet)_noteSheets[i];
            // Keyed by asset name, and a duplicate name throws. NOTESHEET enum names must match
            // asset names exactly.
            _noteSheetDictionary.Add(noteSheet.name, noteSheet);
        }
    }

    private void Start()
    {
        // getting reference.
        _audio = GetComponent<AudioSource>();
    }

    private void FixedUpdate()
    {
        if (_playing)
        {
            GetAudioSpectrum();
            SongChecker();
            StoreBeatTimings();
        }
    }

    /// <summary>
    /// Method to be used to start recording a new note sheet from a song.
    /// </summary>
    public void RecordMusic()
    {
        // getting a reference from the dictionary with the string selected from the enum.
        string section = noteSheetType.ToString();
        // Throws KeyNotFoundException if no asset matches the enum name.
        _noteSheet = _noteSheetDictionary[section];
        // The old chart is wiped before recording starts, so stopping early leaves a partial
        // chart.
        _noteSheet.ClearData(); // clearing the saved data from the asset.
        _beats.Clear();

        _audio.Play();

        _playing = true;

        _songTimerReset = _audio.time;

        _subSongTimerReset = _audio.time;
        _bpm = _noteSheet.bpm;
        // For example, 60 / 150 = 0.4 seconds per beat.
        _secPerBeat = 60/_bpm; // 60/bpm, 60/150 - 0.4
        _currBeat = 0;

        // Stops automatically after one clip length; a manual stop cancels this.
        Invoke("StopRecordingMusic", _audio.clip.length);
    }

    /// <summary>
    /// Method to be used to stop recording a new music sheet.
    /// </summary>
    public void StopRecordingMusic()
    {
        _audio.Stop(); //stop music
        CancelInvoke("StopRecordingMusic");
        _playing = false; //stop the _playing
    }

    /// <summary>
    /// Method to get the audio source's data samples.
    /// </summary>
    private void GetAudioSpectrum()
    {
        // Reads 512 raw sample values from the current play position. For multichannel clips the
        // values are interleaved across channels.
        _audio.clip.GetData(_samples, _audio.timeSamples);
    }

    /// <summary>
    /// Method to get a song timer and get current song position
    /// </summary>
    private void SongChecker()
    {
        // getting a mini timer to check set timings with song
        _songTimer = _audio.time - _songTimerReset;

        // get song position
        _songPosition = _audio.time;

        // get song position in beats (since beats are floating numbers, it will show the position using a fraction)
        _songPositionInBeats = _songPosition / _secPerBeat;

        // getting a sub timer to grab beat timings between a long note and a short note. 
        _subSongTimer = _audio.time - _subSongTimerReset;
    }

    /// <summary>
    /// Method to store predetermined timings in conjunction with bpm
    /// </summary>
    private void StoreBeatTimings()
    {
        // TOTAL DATA STORED DEPENDS ON BPM
        if (_songTimer >= _secPerBeat)
        {
            BeatInfo bi = new BeatInfo();
            bi.audioLoudness = AudioLoudnessChecker();
            // Rounded to a whole beat, for example 12.6 becomes 13.
            bi.time = Mathf.Round(_songPositionInBeats);
            _beats.Add(bi);
            AddBeat(bi.time);

            _songTimerReset = _audio.time;
        }
    }

    /// <summary>
    /// Method to check for audio's loudness
    /// </summary>
    private float AudioLoudnessChecker()
    {
        // The mean absolute amplitude times audioSensitivity. For example, a mean of 0.05 times
        // 200 gives 10.
        float total = 0;
        for (int i = 0; i < _samples.Length; i++)
        {
            total += Mathf.Abs(_samples[i]);
        }
        total /= _samples.Length;
        total *= audioSensitivity;
        return total;
    }

    /// <summary>
    /// Method to add notes for a beat depending on the audio's loudness.
    /// </summary>
    /// <param name="_beatTime">The time of the beat.</param>
    private void AddBeat(float _beatTime)
    {
        _audioLoudness = AudioLoudnessChecker();
        print(_audioLoudness);

        // Checked from high to low, so the levels only work if high ≥ mid ≥ low. High places lanes
        // 1 and 2, mid places lanes 0 and 3, and low places one random lane in 0..3.
        if (_audioLoudness >= highBeatDetectionLevel)
        {
            _noteSheet.AddNote(_beatTime, 1);
            _noteSheet.AddNote(_beatTime, 2);
            _currBeat++;
        }
        else if (_audioLoudness >= midBeatDetectionLevel)
        {
            _noteSheet.AddNote(_beatTime, 0);
            _noteSheet.AddNote(_beatTime, 3);
            _currBeat++;
        }
        else if (_audioLoudness >= lowBeatDetectionLevel)
        {
            _noteSheet.AddNote(_beatTime, Random.Range(0, 4));
            _currBeat++;
        }
    }
    
    /// <summary>
    /// Method to store beats and check for long notes.
    /// </summary>
    private void StoreBeats()
    {
        // A beat counts only if it is at least the low level. The previous beat becomes long when
        // it is louder than the current one by more than 0 and at most 2.
        for (int i = 0; i < _beats.Count; i++)
        {
            // the low detection level is the loudness that identifies a beat
            if (_beats[i].audioLoudness >= lowBeatDetectionLevel)
            {
                if (i > 0)
                {
                    // LONG NOTES
                    // checking previous beat's audioLoudness - current beat's audioLoudness
                    float difference = _beats[i - 1].audioLoudness - _beats[i].audioLoudness;

                    if (difference > 0 && difference <= 2)
                    {
                        _beats[i - 1].isLongNote = true;
                    }
                    else
                    {
                        _beats[i - 1].isLongNote = false;
                    }
                }
            }
        }

        // Beats that are not long get a length of 1. A long beat that follows another long beat
        // also gets 1.
        for (int i = 0; i < _beats.Count; i++)
        {
            if (!_beats[i].isLongNote)
            {
                _beats[i].beatLength += 1;
            }
            if (i > 0)
            {
                if (_beats[i].isLongNote == true && _beats[i - 1].isLongNote == true)
                {
                    _beats[i].beatLength += 1;
                }
            }
        }
    }

    /// <summary>
    /// Method capture timings from keyboard and store it into the song Score.
    /// </summary>
    private void KeyBeat()
    {
        if (Input.GetKeyDown(KeyCode.W))
        {
            RecordBeat(0);
        }
        if (Input.GetKeyDown(KeyCode.E))
        {
            RecordBeat(1);
        }
        if (Input.GetKeyDown(KeyCode.I))
        {
            RecordBeat(2);
        }
        if (Input.GetKeyDown(KeyCode.O))
        {
            RecordBeat(3);
        }
    }

    /// <summary>
    /// Saves the beat time and position based on if its left or right. Time is rounded to two decimals.
    /// </summary>
    /// <param name="_pos">The note position.</param>
    private void RecordBeat(int _pos)
    {
        // Rounds to two decimals, for example 1.236 becomes 1.24.
        float timeIn = Mathf.Round(_audio.time * 100f) / 100f;
        _noteSheet.AddNote(timeIn, _pos);
    }
}
