/*
 * Keeps a single instance alive across scene loads, and destroys it on the first frame the active
 * scene is not one of the four scenes listed in Update.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainMenuMusic : MonoBehaviour
{
    public static MainMenuMusic mainMenuMusic;

    private void Awake()
    {
        if (mainMenuMusic == null)
        {
            mainMenuMusic = this;
            DontDestroyOnLoad(this.gameObject);
        }
        else
        {
            // A copy that arrives with a later scene load is removed, so the first instance keeps
            // running.
            Destroy(this.gameObject);
        }
    }

    private void Update()
    {
        if (SceneManager.GetActiveScene().name != "Ixnera SplashScreen"
         && SceneManager.GetActiveScene().name != "BeginningPoem"
         && SceneManager.GetActiveScene().name != "MainMenu"
         && SceneManager.GetActiveScene().name != "Credits")
        {
            Destroy(this.gameObject);
        }
    }
}
