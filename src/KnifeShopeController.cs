/*
 * Base behaviour of one knife slot in the shop. Awake calls the virtual GetParanteComponent so
 * each subclass finds its own parent container. Clicking a slot reports its knifeId and sprite to
 * that container and, if the knife is sold, saves it as the equipped skin. isSell decides both
 * which sprite shows and whether a click equips the knife.
 */
using UnityEngine;
using UnityEngine.UI;

public abstract class KnifeShopeController : MonoBehaviour
{
    protected KnifeConteinerController knifeConteiner;
    [SerializeField] protected Image knifeSprite;
    [SerializeField] protected Sprite spriteIfSell;
    [SerializeField] public bool isSell;
    [SerializeField] public int knifeId;
    /// <summary>
    /// Reused for each save, so it holds the last sprite this slot saved.
    /// </summary>
    private KnifeSprite knifeSpriteJson = new KnifeSprite();

    public KnifeParam knifeParam = new KnifeParam();

    private void Awake()
    {
        GetParanteComponent();
    }

    protected virtual void GetParanteComponent()
    {
        knifeConteiner = GetComponentInParent<KnifeConteinerController>();
    }

    public void GetIdForKnife(int id)
    {
        knifeId = id;
    }

    /// <summary>
    /// Swaps to the bought sprite only when sold; an unsold slot keeps the sprite it has.
    /// </summary>
    public virtual void SetSpriteToStart()
    {
        if (isSell == true)
        {
            knifeSprite.sprite = spriteIfSell;
        }
    }

    /// <summary>
    /// Saves the sprite through JsonUtility under "KnifeSprite", with its name, which outlives the
    /// session. KnifeController.Awake reads the same key to pick the knife skin by that name.
    /// </summary>
    protected virtual void SaveKnifeJson(Sprite knifeSprite)
    {
        knifeSpriteJson.knifeSpriteJson = knifeSprite;
        knifeSpriteJson.knifeSpriteName = knifeSprite.name;
        LevelNumber.knifeSprite = knifeSprite;
        PlayerPrefs.SetString("KnifeSprite", JsonUtility.ToJson(knifeSpriteJson));
        Debug.Log("SAVE TO JSON");
    }

    /// <summary>
    /// Replaces the cached record with the stored one; with no stored key the cache stays as it
    /// was.
    /// </summary>
    protected virtual void LoadKnifeJson()
    {
        if (PlayerPrefs.HasKey("KnifeSprite"))
        {
            knifeSpriteJson = JsonUtility.FromJson<KnifeSprite>(PlayerPrefs.GetString("KnifeSprite"));
        }
    }

    public void SetSpriteForBuy()
    {
        knifeSprite.sprite = spriteIfSell;
        isSell = true;
    }

    /// <summary>
    /// The label always shows the clicked slot's sprite, but only a sold knife is saved as the
    /// skin.
    /// </summary>
    public virtual void SetIdWhenClick()
    {
        knifeConteiner.knifeId = knifeId;
        knifeConteiner.SetSpriteInLableImage(knifeSprite.sprite);

        if (isSell == true)
        {
            SaveKnifeJson(spriteIfSell);
        }
    }

}
