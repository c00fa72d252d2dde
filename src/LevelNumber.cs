/*
 * Static state shared by scripts across the game: level and variant, counts, flags, pizza type,
 * knife skin and lists of knives and tomatoes; being static, it outlives scene loads.
 */
using System.Collections.Generic;
using UnityEngine;

public static class LevelNumber
{
    public static int LevelNumberStatic = 0;
    public static int LevelSelectionNumber = 0;
    public static int TomatosCount = 0;
    public static int RestartCountNowe = 0;
    public static bool firstKnifeAction = false;
    public static bool activeContinium = false;

    public static PizzaType PizzaType;

    public static Sprite knifeSprite;

    /// <summary>
    /// Each KnifeController adds itself in Awake, and entries stay until something removes them.
    /// </summary>
    public static List<KnifeController> knifeControllersInPizza = new List<KnifeController>();

    public static List<KnifeController> knifeOnPizzaAwake = new List<KnifeController>();

    public static List<TomatosController> TomatosList = new List<TomatosController>();
}
