/*
 * Grants the knife tied to a defeated boss's pizza type through a KnifeBossConteiner, after that
 * container's saved state is loaded in Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class GetBossKnifeController : MonoBehaviour
{
    [SerializeField]
    public KnifeBossConteiner bossConteiner;
    void Awake()
    {
        // Loading first lets SetKnifeId push saved isSell values, not serialized defaults, to the
        // slots.
        bossConteiner.LoadKnifeJson();
        bossConteiner.SetKnifeId();
    }
    public void GetBossKnifeAfterWin(PizzaType pizzaType)
    {
        bossConteiner.BuyBossKnife(GetKnifeIndexForBoss(pizzaType));
    }

    /// <summary>
    /// Types map to knife slots 0 to 7. ОбычнаяПицца and any unlisted type return 10, which
    /// BuyBossKnife ignores when the container holds at most 10 knives.
    /// </summary>
    public int GetKnifeIndexForBoss(PizzaType pizzaType)
    {
        switch (pizzaType)
        {
            case PizzaType.Пончик:
                return 0;
            case PizzaType.Желе:
                return 1;
            case PizzaType.Рол:
                return 2;
            case PizzaType.Кренделек:
                return 3;
            case PizzaType.Курица:
                return 4;
            case PizzaType.Пирог:
                return 5;
            case PizzaType.Арбуз:
                return 6;
            case PizzaType.Торт:
                return 7;
            case PizzaType.ОбычнаяПицца:
                return 10;
            default:
                return 10;
        }
    }
}
