/*
 * Shop slot for a knife unlocked by ads, where adsCountNeed counts the views still required and
 * the knife becomes sold once it reaches zero.
 */
using UnityEngine;

public class KnifeShopeAdsController : KnifeShopeController
{
    [SerializeField] private KnifeAdsConteiner knifeTomatoes;
    [SerializeField] public int adsCountNeed;

    public override void SetSpriteToStart()
    {
        if (adsCountNeed <= 0)
        {
            isSell = true;
            base.SetSpriteToStart();
        }
    }

    protected override void GetParanteComponent()
    {
        // Binds to the ads container instead of the base one, so knifeConteiner stays unset and
        // the base SetIdWhenClick must stay overridden.
        knifeTomatoes = GetComponentInParent<KnifeAdsConteiner>();
    }

    public override void SetIdWhenClick()
    {
        knifeTomatoes.knifeId = knifeId;
        knifeTomatoes.CheckKnifeForButton(isSell, adsCountNeed);
        knifeTomatoes.SetSpriteInLableImage(knifeSprite.sprite);

        if (isSell == true)
        {
            SaveKnifeJson(spriteIfSell);
        }
    }

    /// <summary>
    /// Each call takes one view off and rechecks; with adsCountNeed at 2, the second call unlocks
    /// the knife.
    /// </summary>
    public void PlusAdsCount()
    {
        adsCountNeed--;
        SetSpriteToStart();
    }
}
