/*
 * Keeps one music object alive across scene loads while the active scene is one of five poem
 * scenes. In any other scene it destroys itself. A later copy that finds an instance already set
 * destroys itself in Awake. After destruction, the static field compares equal to null under
 * Unity's object equality, so a new instance can take over.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PoemMusic : MonoBehaviour
{
    public static PoemMusic poemMusic;

    void Awake()
    {
        if (poemMusic == null)
        {
            poemMusic = this;
            DontDestroyOnLoad(gameObject);
        } else
        {
            Destroy(gameObject);
        }
    }

    void Update()
    {
        if (SceneManager.GetActiveScene().name != "AfterSpringPoem")
        {
            if (SceneManager.GetActiveScene().name != "AfterSummerPoem")
            {
                if (SceneManager.GetActiveScene().name != "AfterFallPoem")
                {
                    if (SceneManager.GetActiveScene().name != "AfterWinterPoem")
                    {
                        if (SceneManager.GetActiveScene().name != "ConcertPoem")
                        {
                            Destroy(gameObject);
                        }
                    }
                }
            }
        }
    }
}
