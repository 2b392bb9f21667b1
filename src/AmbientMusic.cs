using UnityEngine;
using UnityEngine.SceneManagement;
public class AmbientMusic : MonoBehaviour
{
    public static AmbientMusic ambientMusic;
    private AudioSource audioSource;

    void Awake()
    {
        if (ambientMusic == null) //If no AmbientMusic object exists
        {
            ambientMusic = this;  //set instance of this object
            DontDestroyOnLoad(gameObject); //stay after scene reload
        }
        else //else destroy clone
        {
        // A copy arriving with a reloaded scene is dropped, so the running music is not restarted
        // or doubled.
        Destroy(gameObject);
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        audioSource = GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {
        // Any scene other than the four seasons or Concert ends the music by destroying this
        // object.
        if (SceneManager.GetActiveScene().name != "Spring")
        {
            if (SceneManager.GetActiveScene().name != "Summer")
            {
                if (SceneManager.GetActiveScene().name != "Fall")
                {
                    if (SceneManager.GetActiveScene().name != "Winter")
                    {
                        if (SceneManager.GetActiveScene().name != "Concert")
                        {               //destroy when scene changed
                            Destroy(gameObject);
                        }
                    }
                }
            }
        }
    }

    //reduce/restore volume for power-up event
    public void LowerVolume()
    {
        // Sets half volume; OriginalVolume sets 1 rather than any earlier value.
        audioSource.volume = 0.5f;
    }

    public void OriginalVolume()
    {
        audioSource.volume = 1f;
    }
}
