/*
 * Holds level data set in the inspector: each LevelManager entry has a level number and several
 * LevelSelection variants. Each variant gives the pizza type and sprite, the knives already in the
 * pizza, the knife count, tomato settings and the pizza's movement steps.
 */
using UnityEngine;

[System.Serializable]
public class LevelController : MonoBehaviour
{
    public LevelManager[] LevelManager;
}

[System.Serializable]
public class LevelManager
{
    [Header("Номер уровня")]
    public int levelNumber;
    [Header("Варианты уровня")]
    public LevelSelection[] LevelSelections;
}

[System.Serializable]
public class LevelSelection
{
    [Header("Вариант пиццы")]
    public PizzaType pizzaType;
    [Header("Варианты ножей")]
    public KnifeCount[] knifeInPizzaArray;
    //задаемые ножи
    [Header("Будет ли тут томат?")]
    public bool tomatosActive;
    [Header("Максимальное значение томата, для рандома")]
    public int maxTomatosCountInRandom;
    [Header("Сколько дано ножей на этот уровень")]
    public int knifeCount;
    [Header("Спрайт пиццы на этом уровне")]
    public Sprite pizzaSprite;

    [Header("Варианты движения пиццы на каждом уровне")]
    public RotationElement[] rotationElements;
}

[System.Serializable]
public class KnifeCount
{
    [Header("Номер ножа")]
    public int knifeNumber;
}
