/*
 * Switches the menu panels and runs the lose and continue flow. After a loss, other code raises
 * the static RestartGameAction, which shows the restart panel after a one-second real-time delay
 * with the knife and stage totals. ContiniumGameAction hides that panel so play resumes.
 * RestartGame clears the continue flag and zeroes the static totals, and the start and shop panels
 * call it so a new run starts from zero. Every third loss can also show a skippable ad.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class MeinMenuController : MonoBehaviour
{
    [Header("Set the Scripts")]
    [SerializeField] UnityAdsViedo unityAdsViedo;                             // The ability to control advertising from the main menu
    [SerializeField] PlayerController playerController;                       // Get player data

    [Header("All Parrents")]
    [SerializeField] RectTransform backGround;                                // Update data upon escape
    [SerializeField] RectTransform startMenuPanel;                            // Starter panel
    [SerializeField] RectTransform setingsButton;                             // The button is simply to activate the advertisement panel
    [SerializeField] RectTransform shopePanel;                                // Knife shop)
    [SerializeField] RectTransform downPanel;                                 // Bottom part of the panel start game
    [SerializeField] RectTransform settingsPanel;                             // Advertising panel for players
    [SerializeField] RectTransform vipPanel;                                  // Panel for informing about buying vip
    [SerializeField] RectTransform newBossKnifePanel;                         // Panel for informing about receiving a new boss knife
    [SerializeField] RectTransform restartPanel;                              // The escape panel that opens after losing


    [Header("Text")]
    [SerializeField] Text knifeCountAfterLoseText;                            // Escape panel Knife counter
    [SerializeField] Text stageCountAfterLoseText;                            // Escape panel Level counter


    [Header("Button")]
    [SerializeField] Button continiumButton;                                  // The button used to continue the game

    [Header("Sound")]
    [SerializeField] AudioSource looseSound;






    /// <summary>
    /// Static, so gameplay code can raise these without a reference. Awake attaches the handlers
    /// and OnDestroy detaches them.
    /// </summary>
    public static System.Action RestartGameAction;                            // Event for updating level upon escape
    public static System.Action ContiniumGameAction;                          // The event that updates PlayerPrefs with ContiniumId with its removal. for the button to be inactive





    private void Awake()
    {
        RestartGameAction += RestartGamePanel;                                // After losing
        ContiniumGameAction += Continium;                                     // Continuing the game
    }

    private void OnDestroy()
    {
        RestartGameAction -= RestartGamePanel;
        ContiniumGameAction -= Continium;
    }




    #region Start Panel and Shope
    public void DisableStartGamePanel()
    {
        startMenuPanel.gameObject.SetActive(false);
        backGround.gameObject.SetActive(false);
        downPanel.gameObject.SetActive(false);

    }

    public void EnableStartGamePanel()
    {
        // RestartGame hides the background and the down panel first. They are turned back on
        // below, so the order of these calls decides the final state.
        RestartGame();
        startMenuPanel.gameObject.SetActive(true);
        downPanel.gameObject.SetActive(true);
        backGround.gameObject.SetActive(true);

    }

    public void EnableShopePanel()
    {
        DisableStartGamePanel();
        RestartGame();
        // DisableStartGamePanel and RestartGame both hid the background, so it is turned on again
        // here to sit behind the shop.
        backGround.gameObject.SetActive(true);
        shopePanel.gameObject.SetActive(true);
    }

    public void DisableShopePanel()
    {
        shopePanel.gameObject.SetActive(false);
        startMenuPanel.gameObject.SetActive(true);
        backGround.gameObject.SetActive(true);
        downPanel.gameObject.SetActive(true);
    }
    #endregion

    #region Restart Panel

    public void RestartGamePanel()
    {
        StartCoroutine(RestartGamePanelCor());
    }

    /// <summary>
    /// Unlike RestartGame, this leaves the counters and activeContinium as they are, so the run
    /// continues with the same totals.
    /// </summary>
    void Continium()
    {
        restartPanel.gameObject.SetActive(false);
        backGround.gameObject.SetActive(false);
        downPanel.gameObject.SetActive(false);
    }

    public void RestartGame()
    {
        // Clearing this flag makes the continue button interactable on the next loss.
        LevelNumber.activeContinium = false;
        restartPanel.gameObject.SetActive(false);
        backGround.gameObject.SetActive(false);
        downPanel.gameObject.SetActive(false);
        PlayerController.knifeAllCount = 0;
        PlayerController.stageCount = 0;
    }

    #endregion

    #region Settings And Advertisemrnt

    public void EnableSettingsPanel()
    {

        settingsPanel.gameObject.SetActive(true);
    }

    public void DisableSettingsPanel()
    {

        settingsPanel.gameObject.SetActive(false);
    }

    #endregion

    #region Vip

    public void EnableVipPanel()
    {
        vipPanel.gameObject.SetActive(true);
    }

    public void DisableVipPanel()
    {
        vipPanel.gameObject.SetActive(false);
    }

    #endregion

    #region NewKnife

    public void EnableNewBossKnifePanel()
    {
        StartCoroutine(EnableNewBossKnifeCor());
    }
    #endregion

    IEnumerator EnableNewBossKnifeCor()
    {
        newBossKnifePanel.gameObject.SetActive(true);
        // Real-time wait, so the panel hides after 2 seconds even when Time.timeScale is 0.
        yield return new WaitForSecondsRealtime(2f);
        newBossKnifePanel.gameObject.SetActive(false);
    }



    #region Restart Panel
    IEnumerator RestartGamePanelCor()
    {
        yield return new WaitForSecondsRealtime(1f);

        // The continue button stays disabled while LevelNumber.activeContinium is true. In this
        // class only RestartGame sets it back to false.
        if (LevelNumber.activeContinium)
        {
            continiumButton.interactable = false;
        }
        else
        {
            continiumButton.interactable = true;
        }

        restartPanel.gameObject.SetActive(true);

        backGround.gameObject.SetActive(true);
        downPanel.gameObject.SetActive(false);

        // Shows the static totals collected during the run; RestartGame sets both to zero.
        knifeCountAfterLoseText.text = PlayerController.knifeAllCount.ToString();
        stageCountAfterLoseText.text = "Level " + PlayerController.stageCount.ToString();
        playerController.SetStageAndKnife();

        looseSound.Play();


        // The loss counter is never reset here. With adsActive, the ad runs on the 3rd, 6th, 9th
        // loss and so on, across restarts.
        LevelNumber.RestartCountNowe++;
        if (LevelNumber.RestartCountNowe % 3 == 0 && GameSettingsController.adsActive)
        {
            unityAdsViedo.ShoweSkipeVideo();                                                            // Check if advertising is allowed)
        }
    }
    #endregion
}
