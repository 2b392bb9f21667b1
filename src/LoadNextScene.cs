/*
 * Keeps one instance alive across scene loads that checks hotkeys each frame. Pressing 9 or F1 to
 * F5 loads a named scene, and F12 loads the next scene in build order.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadNextScene : MonoBehaviour
{
    public static LoadNextScene loadNextScene;

    private void Awake()
    {
        if (loadNextScene != null) // destroys extra instances to prevent bugs
        {
            Destroy(this.gameObject);
        }
        else
        {
            loadNextScene = this;
            // Surviving scene loads keeps the hotkeys working in every scene loaded after the
            // first one that holds this object.
            DontDestroyOnLoad(this.gameObject);
        }
    }

    public void LoadScene()
    {
        if (Input.GetKeyDown(KeyCode.Alpha9))
        {
            SceneManager.LoadScene("MainMenu");
        }
        if (Input.GetKeyDown(KeyCode.F1))
        {
            SceneManager.LoadScene("Spring");
        }
        if (Input.GetKeyDown(KeyCode.F2))
        {
            SceneManager.LoadScene("Summer");
        }
        if (Input.GetKeyDown(KeyCode.F3))
        {
            SceneManager.LoadScene("Fall");
        }
        if (Input.GetKeyDown(KeyCode.F4))
        {
            SceneManager.LoadScene("Winter");
        }
        if (Input.GetKeyDown(KeyCode.F5))
        {
            SceneManager.LoadScene("Concert");
        }
        if (Input.GetKeyDown(KeyCode.F12))
        {
            // Steps one build index forward from the active scene; for example, index 2 loads
            // index 3.
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
        }
    }

    private void Update()
    {
        LoadScene();
    }
}
