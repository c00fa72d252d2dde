/*
 * Sells and unlocks a knife pack. BuyKnife subscribes to the store's non-consumable success event
 * and buys product indexPur through PurchaseManager; the handler then calls ContentForBuy once and
 * unsubscribes. ContentForBuy marks every knife listed in the index arrays as sold in its
 * container, saves that container, and passes the ads pack indices to the ads container.
 * PurchaseManager and BuyVipController also call it directly to restore or grant the pack.
 */
using UnityEngine;
using UnityEngine.Purchasing;
public class KnifePackConteiner : KnifeConteinerController
{
    [SerializeField] PurchaseManager purchaseManager;
    [SerializeField] int indexPur;
    [Space]
    [SerializeField] KnifeTomatoesConteiner firstPackConteiner;
    [SerializeField] KnifeTomatoesConteiner secondPackConteiner;
    [SerializeField] KnifeTomatoesConteiner thirdPackConteiner;
    [SerializeField] KnifeTomatoesConteiner fourPackConteiner;
    [SerializeField] KnifeAdsConteiner adsConteiner;

    [SerializeField] int[] firstPackIndex;
    [SerializeField] int[] secondPackIndex;
    [SerializeField] int[] thirdPackIndex;
    [SerializeField] int[] fourPackIndex;
    [SerializeField] int[] adsPackIndex;


    /// <summary>
    /// Overridden with an empty body, so the base class's Awake does not run for this component.
    /// </summary>
    protected override void Awake()
    {

    }

    private void PurchaseManager_OnPurchaseNonConsumable(PurchaseEventArgs args)
    {
        Debug.Log("Thi is Knife Pack");

        ContentForBuy();

        PurchaseManager.OnPurchaseNonConsumable -= PurchaseManager_OnPurchaseNonConsumable;
    }

    #region Packege
    public override void BuyKnife()
    {
        // The handler is attached only here, right before the purchase starts, and detaches itself
        // after the first success event.
        PurchaseManager.OnPurchaseNonConsumable += PurchaseManager_OnPurchaseNonConsumable;
        purchaseManager.BuyNonConsumable(indexPur);
    }

    public void ContentForBuy()
    {
        if (firstPackIndex.Length > 0)
        {
            // Worked: firstPackIndex {1, 3} sets knives 1 and 3 of firstPackConteiner to sold and
            // gives them the bought sprite. Each index must be valid in both knifeShopeControllers
            // and knifeParams.
            for (int i = 0; i < firstPackIndex.Length; i++)
            {
                firstPackConteiner.knifeShopeControllers[firstPackIndex[i]].SetSpriteForBuy();
                firstPackConteiner.knifeParamsArray.knifeParams[firstPackIndex[i]].isSell = true;
                // Saves once per listed index, after that index's sold flag is set.
                firstPackConteiner.SaveAfterBuyPack();
            }
        }
        if (secondPackIndex.Length > 0)
        {
            for (int i = 0; i < secondPackIndex.Length; i++)
            {
                secondPackConteiner.knifeShopeControllers[secondPackIndex[i]].SetSpriteForBuy();
                secondPackConteiner.knifeParamsArray.knifeParams[secondPackIndex[i]].isSell = true;
                secondPackConteiner.SaveAfterBuyPack();
            }
        }
        if (thirdPackIndex.Length > 0)
        {
            for (int i = 0; i < thirdPackIndex.Length; i++)
            {
                thirdPackConteiner.knifeShopeControllers[thirdPackIndex[i]].SetSpriteForBuy();
                thirdPackConteiner.knifeParamsArray.knifeParams[thirdPackIndex[i]].isSell = true;
                thirdPackConteiner.SaveAfterBuyPack();

            }
        }
        if (fourPackIndex.Length > 0)
        {
            for (int i = 0; i < fourPackIndex.Length; i++)
            {
                fourPackConteiner.knifeShopeControllers[fourPackIndex[i]].SetSpriteForBuy();
                fourPackConteiner.knifeParamsArray.knifeParams[fourPackIndex[i]].isSell = true;
                fourPackConteiner.SaveAfterBuyPack();

            }
        }
        if (adsPackIndex.Length > 0)
        {
            for (int i = 0; i < adsPackIndex.Length; i++)
            {
                adsConteiner.BuyForPack(adsPackIndex[i]);
            }
        }
    }
    #endregion



}
