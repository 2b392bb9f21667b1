/*
 * Spawns the line prefab at spawnPoint every timeBeforeSpawn seconds, the first one after a full
 * interval.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SpawnFallingElements : MonoBehaviour
{
    public Transform spawnPoint;

    public GameObject line;

    public float timeBeforeSpawn = 5;
    private float timer;

    void Start()
    {
        timer = timeBeforeSpawn;
    }

    void Update()
    {
        timer -= Time.deltaTime;
        if (timer <= 0)
        {
            // Resetting to the full interval drops any overshoot, so spawns can drift by up to a
            // frame each cycle.
            timer = timeBeforeSpawn;
            // Spawns the element after the timer expires
            Instantiate(line, spawnPoint.position, Quaternion.identity);
        }
    }
}
