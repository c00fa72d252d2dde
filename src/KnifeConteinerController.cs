/*
 * Serves as the base for tomato-priced knife shops. Each knife's sold flag is kept in a
 * KnifeParamArray, saved to PlayerPrefs as JSON under the key held in path. Awake seeds that save
 * from the slot controllers on first run, loads it, and pushes the saved flags back to the slots.
 * Purchases update the slot sprite and the array, then save. knifeId selects the slot BuyKnife
 * acts on, and the array shares its indexing with knifeShopeControllers.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public abstract class KnifeConteinerController : MonoBehaviour
{
	[SerializeField]
	private PlayerController playerController;
	[SerializeField]
	private Text lableNameShope;
	[SerializeField]
	public KnifeShopeController[] knifeShopeControllers;
	[SerializeField]
	private Image knifeImageParante;
	[SerializeField]
	private int price;
	[SerializeField]
	public KnifeParamArray knifeParamsArray = new KnifeParamArray();
	public int knifeId;
	public string lableText;
	[SerializeField]
	protected string path;


	protected virtual void Awake()
    {
        // On first run the slots' inspector isSell values become the initial save, so the load
        // below finds data.
        if (!PlayerPrefs.HasKey(path))
        {
            SetStartKnifeAndSave();
            
        }
        LoadKnifeJson();
        SetKnifeId();
    }
    protected virtual void SetStartKnifeAndSave()
    {
        for (int i = 0; i < knifeShopeControllers.Length; i++)
        {
            // knifeParams must hold at least one entry per slot controller, since it is indexed by
            // slot position.
            knifeParamsArray.knifeParams[i].isSell = knifeShopeControllers[i].isSell;
        }
        SaveKnifeJson();
    }
    public virtual void SetKnifeId()
    {
        for (int i = 0; i < knifeShopeControllers.Length; i++)
        {
            knifeShopeControllers[i].GetIdForKnife(i);

            
            if (PlayerPrefs.HasKey(path))
            {
                SetKnifeJsonParam(i);
            }
            
        }
    }
    public void SetSpriteInLableImage(Sprite knifeSprite)
    {
        knifeImageParante.sprite = knifeSprite;
    }

    public virtual void SetTomatoesKnifeParam()
    {
        lableNameShope.text = lableText;
    }
    

    protected virtual void SaveKnifeJson()
    {
        PlayerPrefs.SetString(path, JsonUtility.ToJson(knifeParamsArray));
        Debug.Log("SAVE TO JSON");
    }
public virtual void LoadKnifeJson()
    {
        if (PlayerPrefs.HasKey(path))
        {
            // FromJson builds a new array object, so any reference taken to the old
            // knifeParamsArray stops seeing changes.
            knifeParamsArray = JsonUtility.FromJson<KnifeParamArray>(PlayerPrefs.GetString(path));
        }

    }
    protected virtual void SetKnifeJsonParam(int id)
    {
        knifeShopeControllers[id].isSell = knifeParamsArray.knifeParams[id].isSell;
        knifeShopeControllers[id].SetSpriteToStart();
    }
    public virtual void BuyKnife()
    {
        // Only the tomato balance is checked; when it is short, nothing is charged or saved.
        if (playerController.playerTomatosCount >= price)
        {
            playerController.MinusTomatos(this.price);
            knifeShopeControllers[knifeId].SetSpriteForBuy();
            knifeParamsArray.knifeParams[knifeId].isSell = true;
            SaveKnifeJson();
        }
    }

    public void BuyRandomKnife()
    {

        List<KnifeShopeController> knifeList = knifeShopeControllers.ToList();
        // Picks among unsold slots only; with none left the method returns before charging.
        List<KnifeShopeController> notSoldKnives = knifeList.FindAll(k => k.isSell == false);
        if (notSoldKnives.Count == 0)
        {
            return;
        }
        int number = Random.Range(0, notSoldKnives.Count);



        KnifeShopeController newKnifeBought = notSoldKnives[number];

        if (playerController.playerTomatosCount >= (price / 2))
        {
            playerController.MinusTomatos(price / 2);
            // Relies on each controller's knifeId matching its position in knifeShopeControllers.
            knifeShopeControllers[newKnifeBought.knifeId].SetSpriteForBuy();
            knifeParamsArray.knifeParams[newKnifeBought.knifeId].isSell = true;
            SaveKnifeJson();
        }
    }

    public void BuyBossKnife(int id)
    {
        // Ids at or past the slot count, such as 10, and knives already sold are skipped, so a
        // repeat win changes nothing. No tomatoes are charged.
        if (id < knifeShopeControllers.Length && !knifeParamsArray.knifeParams[id].isSell)
        {
            knifeShopeControllers[id].SetSpriteForBuy();
            knifeParamsArray.knifeParams[id].isSell = true;
            SaveKnifeJson();
        }

    }


}
