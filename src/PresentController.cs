/*
 * Runs a timed gift. The next opening time is saved in PlayerPrefs, and a coroutine counts down to
 * it once a second, enabling the button when it passes. Claiming the gift pays tomatoes and starts
 * a new wait. Start loads the saved times or, on the first run, saves a new wait, so the first
 * gift opens four hours after first launch. Times are stored in the round-trip "o" format and read
 * back with DateTime.Parse.
 */
using System.Collections;
using System;
using UnityEngine;
using UnityEngine.UI;

public class PresentController : MonoBehaviour
{
    private DateTime lastGiftDateTime;
    private DateTime needTimeForGift;
    private TimeSpan waitTime = new TimeSpan(0,5,0,0,0);

    [SerializeField] private Text timerText;
    [SerializeField] private Button presentButton;

    [SerializeField] private AudioSource giftSound;

    [SerializeField] private int tomatosCountForGift;

    private void Start()
    {
        if (PlayerPrefs.HasKey("LastGiftDateTime"))
        {
            LoadDateTime();
        }
        else
        {
            SaveDateTime();
        }

        StartCoroutine(TimerForGift());

        // Only logged; when both times were saved together this is minus four hours.
        TimeSpan timeSpan = lastGiftDateTime.Subtract(needTimeForGift);
        Debug.Log($"AnyTime: {timeSpan}");
        Debug.Log($"NEED TIME FOR OPEN: {needTimeForGift}");
        Debug.Log($"Last Save Time: {lastGiftDateTime}");
    }

    private void SaveDateTime()
    {
        // Both times come from the current moment, with opening four hours later: saved at 12:00,
        // the gift opens at 16:00.
        lastGiftDateTime = DateTime.Now;
        needTimeForGift = DateTime.Now;
        needTimeForGift = needTimeForGift.AddHours(4);
        Debug.Log($"NEED TIME FOR OPEN: {needTimeForGift}");

        PlayerPrefs.SetString("NeedTimeForGift", needTimeForGift.ToString("o"));

        PlayerPrefs.SetString("LastGiftDateTime", lastGiftDateTime.ToString("o"));
        Debug.Log($"Last Save Time: {PlayerPrefs.GetString("LastGiftDateTime")}");
    }

    private void LoadDateTime()
    {
        // Needs both keys; SaveDateTime writes them together.
        lastGiftDateTime = DateTime.Parse(PlayerPrefs.GetString("LastGiftDateTime"));
        needTimeForGift = DateTime.Parse(PlayerPrefs.GetString("NeedTimeForGift"));
        Debug.Log($"Load Time: {PlayerPrefs.GetString("LastGiftDateTime")}");
    }

    /// <summary>
    /// Claim handler: reloads the saved times, logs the elapsed and waiting spans, pays tomatoes,
    /// then saves a fresh four-hour wait and restarts the countdown.
    /// </summary>
    public void CheckGiftTime()
    {
        if (PlayerPrefs.HasKey("LastGiftDateTime"))
        {
            LoadDateTime();
        }

        TimeSpan subtruct = DateTime.Now.Subtract(lastGiftDateTime);
        TimeSpan realsubtract = -lastGiftDateTime.Subtract(needTimeForGift);
        Debug.Log($"Real Subtract Time: {realsubtract}");
        Debug.Log($"Разница времни: {subtruct}");

        if (GameSettingsController.vipActive == true)
        {
            // vipActive stays true until VIP is bought (GameSettingsController.SetVip). Integer
            // Random.Range excludes the upper bound: others get 100–179 and VIP players 300–539.
            PlayerController.PlussTomatosAction(UnityEngine.Random.Range(100,180));
        }
        else
        {
            // With vipActive false the gift is 300 to 539 tomatoes.
            PlayerController.PlussTomatosAction(UnityEngine.Random.Range(300,540));
        }

        lastGiftDateTime = DateTime.Now;
        SaveDateTime();
        StartCoroutine(TimerForGift());
    }

    /// <summary>
    /// Each second it recomputes the time left; once that turns negative it shows Open, enables the
    /// button and ends. Opening at 16:00, at 13:30:05 it shows 02:29:55. Realtime waits keep
    /// counting while timeScale is 0.
    /// </summary>
    private IEnumerator TimerForGift()
    {
        while (true)
        {
            TimeSpan time = needTimeForGift.Subtract(DateTime.Now);

            if (time.TotalHours < 0)
            {
                timerText.text = "Open";
                presentButton.interactable = true;
                yield break;
            }
            else
            {
                presentButton.interactable = false;
                timerText.text = string.Format("{0:D2}:{1:D2}:{2:D2}", time.Hours, time.Minutes, time.Seconds);
                yield return new WaitForSecondsRealtime(1f);
            }
        }
    }


}
