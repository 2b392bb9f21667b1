/*
 * Turns one held key into a stream of tiles and particles. After a 2.5 second warm-up, holding the
 * key spawns a tile plus hold particles every frame until about two seconds of hold time are used
 * up. The press frame also plays audio, the key animation and burst particles, and releasing the
 * key fades the key out. pressCount starts at 1 and drops on release, so only the first hold
 * spawns anything.
 */
using UnityEngine;

public class MoveTilesUp : MonoBehaviour
{
    public KeyCode pianoTileKey = KeyCode.Space;
    private GameObject parent;
    public Transform tileSpawnPoint;
    public Transform particleSpawnPoint;
    public GameObject tilePrefab;
    public GameObject flowingParticle;
    public GameObject flowParticle;
    public GameObject flowParticle02;
    public GameObject trailParticle;
    public GameObject burstParticle;
    public GameObject holdParticle;
    public GameObject holdParticle02;
    public AudioSource keyAudio;
    private float timeBeforeKeyUp;
    private float timeBeforeKeyEnable;
    private Animator keyAnimator;
    public Animator keyPartAnimator;

    // make sure tile doesnt get spawn to quickly before key animation is finished
    private int pressCount = 1;
    /// <summary>
    /// Budget of held seconds: each held frame subtracts its deltaTime, and spawning stops once the
    /// copy taken into timeBeforeKeyUp is below 0.
    /// </summary>
    private float startTimeBeforeKeyUp = 2f;

    private void Start()
    {
        parent = GameObject.Find("GameObjectParent");
        keyAnimator = GetComponent<Animator>();
    }

    private void Update()
    {
        // Counts scaled time and is clamped at 2.5 once reached, so the gate stays open from then
        // on.
        timeBeforeKeyEnable += Time.deltaTime;
        if (timeBeforeKeyEnable >= 2.5f)
        {
            timeBeforeKeyEnable = 2.5f;
            if (pressCount > 0)
            {
                timeBeforeKeyUp = startTimeBeforeKeyUp;
                // GetKey is also true on the press frame, so that frame spawns a tile as well as
                // the burst below; at 60 fps the 2 second budget gives about 120 tiles.
                if (timeBeforeKeyUp >= 0 && Input.GetKey(pianoTileKey))
                {
                    PressKey();
                    startTimeBeforeKeyUp -= Time.deltaTime;
                }
                if (timeBeforeKeyUp >= 0 && Input.GetKeyDown(pianoTileKey))
                {
                    keyAnimator.SetBool("KeyIsDown", true);
                    keyAudio.Play();
                    SpawnParticles();
                }
            }
            else
            {
                timeBeforeKeyUp = -1;
            }
            // This check sits outside the pressCount gate, so every release decrements the count
            // and fires the fade triggers, not just the first.
            if (Input.GetKeyUp(pianoTileKey))
            {
                pressCount--;
                keyAnimator.SetBool("KeyIsDown", false);
                keyAnimator.SetTrigger("FadeAway");
                keyPartAnimator.SetTrigger("FadeAway");
            }
        }
    }

    private void PressKey()
    {
        Instantiate(tilePrefab, tileSpawnPoint.position, Quaternion.identity, parent.transform);
        GameObject holdPartInterval = Instantiate(holdParticle, particleSpawnPoint.position, Quaternion.identity, parent.transform);
        GameObject holdPartInterval02 = Instantiate(holdParticle02, particleSpawnPoint.position, Quaternion.identity, parent.transform);
        GameObject flowPart02 = Instantiate(flowParticle02, particleSpawnPoint.position, Quaternion.identity, parent.transform);

        // The tile gets no lifetime here; the particle copies are removed after 0.8, 3 and 5
        // seconds.
        Destroy(holdPartInterval, 0.8f);
        Destroy(holdPartInterval02, 3f);
        Destroy(flowPart02, 5f);
    }

    private void SpawnParticles()
    {
        Instantiate(burstParticle, tileSpawnPoint.position, Quaternion.identity, parent.transform);
        Instantiate(flowParticle, particleSpawnPoint.position, Quaternion.identity, parent.transform);
        GameObject flowPart = Instantiate(flowingParticle, particleSpawnPoint.position, Quaternion.identity, parent.transform);
        GameObject trailPart = Instantiate(trailParticle, particleSpawnPoint.position, Quaternion.identity, parent.transform);

        Destroy(flowPart, 5f);
        Destroy(trailPart, 5f);
    }

    public void OnDestroy()
    {
        Destroy(this.gameObject);
    }
}
