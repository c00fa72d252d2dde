/*
 * Runs a knife shop where each knife unlocks through rewarded video views rather than tomatoes.
 * BuyKnife waits for the rewarded placement and shows it. On a finished view it advances the
 * selected knife's counter and copies the controller's count and sold flag into knifeParamsArray,
 * then saves it as JSON. The inherited knifeId picks the knife that gets the reward. BuyForPack
 * zeroes a knife's remaining views directly.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Monetization;

internal class KnifeAdsConteiner : KnifeConteinerController
{
    [SerializeField]
    protected KnifeShopeAdsController[] knifeShopeADSControllers;
    [SerializeField]
    private Text adsCountText;
    [SerializeField]
    private Button adsBuyButton;
    private const string reverdVideoId = "rewardedVideo";
    /// <summary>
    /// This override skips the base first-run save, so SetKnifeId loads no per-slot params until
    /// the first save exists.
    /// </summary>
    protected override void Awake()
    {
        LoadKnifeJson();
        SetKnifeId();
    }
    public override void SetKnifeId()
    {
        for (int i = 0; i < knifeShopeADSControllers.Length; i++)
        {
            // The loop index becomes the knife's id and also indexes knifeParamsArray.knifeParams
            // directly.
            knifeShopeADSControllers[i].GetIdForKnife(i);


            if (PlayerPrefs.HasKey(path))
            {
                SetKnifeJsonParam(i);
            }

        }
    }
    protected override void SetKnifeJsonParam(int id)
    {
        knifeShopeADSControllers[id].adsCountNeed = knifeParamsArray.knifeParams[id].adsCount;
        knifeShopeADSControllers[id].isSell = knifeParamsArray.knifeParams[id].isSell;
        knifeShopeADSControllers[id].SetSpriteToStart();
    }

    public void CheckKnifeForButton(bool isSell, int adsCountNow)
    {
        if (isSell)
        {
            adsCountText.text = "0";
            adsBuyButton.interactable = false;
        }
        else
        {
            adsCountText.text = adsCountNow.ToString();
            adsBuyButton.interactable = true;
        }
    }

    public override void BuyKnife()
    {
        StartCoroutine(WaitForReverdVideo());
    }
    System.Collections.IEnumerator WaitForReverdVideo()
    {
        // Polls once per frame with no timeout, so the coroutine keeps waiting until its
        // GameObject is deactivated or destroyed.
        while (!Monetization.IsReady(reverdVideoId))
        {
            yield return null;
        }

        var ad = Monetization.GetPlacementContent(reverdVideoId) as ShowAdPlacementContent;

        // The as cast yields null for other content types, and then nothing is shown.
        if (ad != null)
        {
            ad.Show(PlusAdsCountAfterResult);
        }
    }

    void PlusAdsCountAfterResult(ShowResult callbacks)
    {
        // Only a finished view counts. The values read back from the controller after PlusAdsCount
        // go into the saved params and the counter text.
        if (callbacks == ShowResult.Finished)
        {
            knifeShopeADSControllers[knifeId].PlusAdsCount();
            knifeParamsArray.knifeParams[knifeId].adsCount = knifeShopeADSControllers[knifeId].adsCountNeed;
            adsCountText.text = knifeShopeADSControllers[knifeId].adsCountNeed.ToString();
            knifeParamsArray.knifeParams[knifeId].isSell = knifeShopeADSControllers[knifeId].isSell;
            SaveKnifeJson();
        }
        if (callbacks == ShowResult.Skipped)
                {
            Debug.Log("Restart");
            return;
        }
    }
    public void BuyForPack(int id)
    {
        // isSell is saved as the controller holds it after SetSpriteToStart; zeroing adsCountNeed
        // here does not set it.
        knifeShopeADSControllers[id].adsCountNeed = 0;
        knifeShopeADSControllers[id].SetSpriteToStart();
        
        knifeParamsArray.knifeParams[id].adsCount = knifeShopeADSControllers[id].adsCountNeed;
        knifeParamsArray.knifeParams[id].isSell = knifeShopeADSControllers[id].isSell;

        SaveKnifeJson();
    }

    

}
