/*
 * Shows Unity Ads placements through the Monetization API initialized in Awake. Each public method
 * starts a coroutine that polls until its placement is ready, then shows it. The plain video has
 * no callback, while the two rewarded uses pass a handler that grants its reward only when the
 * result is Finished. A Failed result only logs, and a skipped one grants nothing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Monetization;

public class UnityAdsViedo : MonoBehaviour
{
    private const string gameIdUnityAndroid = "YOUR_UNITY_GAME_ID";

    private const string videoId = "video";
    private const string reverdVideoId = "rewardedVideo";
    
    private void Awake()
    {
        // The second argument turns test mode off.
        Monetization.Initialize(gameIdUnityAndroid, false);
    }

    public void ShoweSkipeVideo()
    {
        StartCoroutine(ShowAdVideoWhenReady());
    }

    private IEnumerator ShowAdVideoWhenReady()
    {
        while (!Monetization.IsReady(videoId))
        {
            // Polls every quarter second, while the rewarded waits poll every frame.
            yield return new WaitForSeconds(0.25f);
        }

        // The as cast gives null when the content is not a ShowAdPlacementContent, and then
        // nothing is shown.
        var ad = Monetization.GetPlacementContent(videoId) as ShowAdPlacementContent;

        if (ad != null)
        {
            ad.Show();
        }
    }

    public void ShoweReverdVideo()
    {
        StartCoroutine(WaitForReverdVideo());
    }

    private IEnumerator WaitForReverdVideo()
    {
        while (!Monetization.IsReady(reverdVideoId))
        {
            yield return null;
        }

        var ad = Monetization.GetPlacementContent(reverdVideoId) as ShowAdPlacementContent;

        if (ad != null)
        {
            ad.Show(GetNewLifeAfterResult);
        }
    }

    /// <summary>
    /// A finished rewarded video continues the game: it sets the continue flag, raises the continue
    /// event and asks for a knife through the continue path.
    /// </summary>
    private void GetNewLifeAfterResult(ShowResult callbacks)
    {
        if(callbacks == ShowResult.Finished)
        {
            LevelNumber.activeContinium = true;
            MeinMenuController.ContiniumGameAction();
            GameController.InstatiateKnifeActionContinum();
        }

        if(callbacks == ShowResult.Failed)
        {
            Debug.Log("Restart");
        }
    }

    public void ShoweReverdAdsForTomatoes()
    {
        StartCoroutine(WaitForReverdVideoTomatoes());
    }

    private IEnumerator WaitForReverdVideoTomatoes()
    {
        while (!Monetization.IsReady(reverdVideoId))
        {
            yield return null;
        }

        var ad = Monetization.GetPlacementContent(reverdVideoId) as ShowAdPlacementContent;

        if (ad != null)
        {
            ad.Show(GetMoreTomatoesAfterResult);
        }
    }

    private void GetMoreTomatoesAfterResult(ShowResult callbacks)
    {
        if (callbacks == ShowResult.Finished)
        {
            // Fifty tomatoes for a finished video.
            PlayerController.PlussTomatosAction(50);
        }

        if (callbacks == ShowResult.Failed)
        {
            Debug.Log("Restart");
        }
    }
}
