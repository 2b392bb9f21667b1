/*
 * Exposes one public method that starts the assigned VideoPlayer.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

public class PlayVideo : MonoBehaviour
{
    public VideoPlayer movie;

    public void Play()
    {
        movie.Play();
    }
}
