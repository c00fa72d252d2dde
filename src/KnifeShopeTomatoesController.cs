/*
 * Shop slot for a knife bought with tomatoes: on click it passes isSell to the parent
 * KnifeTomatoesConteiner to set its button, shows the sprite and equips the knife if sold.
 */
using UnityEngine;
using UnityEngine.UI;

public class KnifeShopeTomatoesController : KnifeShopeController
{
    private KnifeTomatoesConteiner knifeTomatoes;

    protected override void GetParanteComponent()
    {
        knifeTomatoes = GetComponentInParent<KnifeTomatoesConteiner>();
    }

    public override void SetIdWhenClick()
    {
        knifeTomatoes.knifeId = knifeId;
        knifeTomatoes.CheckKnifeForButton(isSell);
        knifeTomatoes.SetSpriteInLableImage(knifeSprite.sprite);

        if (isSell == true)
        {
            SaveKnifeJson(spriteIfSell);
        }
    }
}
