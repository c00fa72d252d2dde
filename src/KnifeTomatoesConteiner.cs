/*
 * A knife container whose buy and random-buy buttons are disabled when the shown knife is sold and
 * enabled otherwise. SaveAfterBuyPack exposes its JSON save to pack purchases.
 */
using UnityEngine;
using UnityEngine.UI;

public class KnifeTomatoesConteiner : KnifeConteinerController
{
    [SerializeField] Button buyButton;
    [SerializeField] Button randomBuyButton;



    public void CheckKnifeForButton(bool isSell)
    {
        if (isSell)
        {
            buyButton.interactable = false;
            randomBuyButton.interactable = false;
        }
        else
        {
            buyButton.interactable = true;
            randomBuyButton.interactable = true;
        }
    }

    public void SaveAfterBuyPack()
    {
        SaveKnifeJson();
    }
}
