/*
 * Passes the end of the credit scroll to the PauseGame on the GameManager object, which hides the
 * credits and reopens the pause panel.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SeasonCreditScroll : MonoBehaviour
{
    #region Script References
    PauseGame pauseGame;
    #endregion

    #region Default Unity States
    // Start is called before the first frame update
    void Start()
    {
        pauseGame = GameObject.Find("GameManager").GetComponent<PauseGame>();
    }
    #endregion

    #region Main Functions
    public void EndCreditScroll()
    {
        pauseGame.EndCreditScroller();
    }
    #endregion
}
