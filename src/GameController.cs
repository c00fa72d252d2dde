/*
 * Runs the knife-throwing level loop. StartGame reads the knife count and pizza type for the
 * current LevelNumber level and selection, then spawns the first knife. Each hit raises the static
 * InstatiateKnifeAction, which darkens the next UI knife and spawns another until the count runs
 * out and Victory fires. Victory clears every knife and tomato held in LevelNumber's shared lists.
 * It then starts a coroutine that advances or wraps the level, picks a random selection and
 * rebuilds the scene through SetAllParam. RestartGame uses the same rebuild from level zero.
 */
using System.Collections;
using UnityEngine;

public class GameController : MonoBehaviour
{
    [Header("Need Scripts")]
    [SerializeField] PizzaRotation pizzaRotation;                    // Interaction with pizza(offering to change the size of pizza and color of pizza when losing)
    [SerializeField] MeinMenuController menuController;              // Showing and hiding the interface
    [SerializeField] LevelImageController levelImageController;      // Level display indik controller
    [SerializeField] GetBossKnifeController getBossKnifeController;  // Boss receiving knife
    [SerializeField] LevelController levelController;                // Produces level customization
    [SerializeField] KnifeUIController knifeUIController;            // Active controls of UI knives
    [SerializeField] UpperPanelController upperPanel;                // In the game process displays slices and stepn

    [SerializeField] GameObject knifeObject;                         // To instantiate the knife
    [SerializeField] Transform knifeSpaunObject;                     // To get information about the position

    /// <summary>
    /// Static, so other classes can raise it without a reference to this component. Start attaches
    /// the handler and OnDestroy detaches it.
    /// </summary>
    public static System.Action InstatiateKnifeAction;               // Event instantiating the knife
    public static System.Action InstatiateKnifeActionContinum;      // Instantiating a knife to restore its count to zero


    /// <summary>
    /// Knives left to spawn on the current level. SetParamOnLevel overwrites it from the level
    /// data, and the first spawn already uses one.
    /// </summary>
    [SerializeField] int knifeCount;






    private void Start()
    {
        InstatiateKnifeAction += SetParamAfterAttack;                // When a knife hits an object, an event is called
        InstatiateKnifeActionContinum += SetParamForContinius;       // Restores knife count to zero
    }

    private void OnDestroy()
    {
        InstatiateKnifeAction -= SetParamAfterAttack;
        InstatiateKnifeActionContinum -= SetParamForContinius;
    }


    public void StartGame()                                          // When the game starts
    {
        SetParamOnLevel();
    }

    public void RestartGame()
    {
        LevelNumber.LevelNumberStatic = 0;
        LevelNumber.LevelSelectionNumber = 0;

        // Knives stuck in the pizza are destroyed at once. Those listed in knifeOnPizzaAwake are
        // made dynamic so they fall and are removed after 2 seconds.
        foreach (var knife in LevelNumber.knifeControllersInPizza)
        {
            Destroy(knife.gameObject);
        }

        if (LevelNumber.knifeOnPizzaAwake.Count > 0)
        {
            foreach (var knife in LevelNumber.knifeOnPizzaAwake)
            {
                knife.OnDynamicBodyType();
                Destroy(knife.gameObject, 2f);
            }
        }

        LevelNumber.knifeControllersInPizza.Clear();
        LevelNumber.knifeOnPizzaAwake.Clear();


        levelImageController.ResetIndex();
        // ResetIndex must run before SetAllParam, because SetAllParam lights the first level point
        // through SelectAndDeselectLevelImage.
        SetAllParam();

    }

    void SetParamOnLevel()                                          // Setting parameters on a level
    {
        // Both indices must be in range of LevelManager and its LevelSelections. RestartGame and
        // SetParamNextLevel set them before this runs.
        knifeCount = levelController.LevelManager[LevelNumber.LevelNumberStatic]
                                    .LevelSelections[LevelNumber.LevelSelectionNumber]
                                    .knifeCount;
        LevelNumber.PizzaType = levelController.LevelManager[LevelNumber.LevelNumberStatic]
                                    .LevelSelections[LevelNumber.LevelSelectionNumber]
                                    .pizzaType;

        InstatiateKnife();
    }

    void SetSelectionLevelNumber()                                  // Setting the structure of this level
    {
        if (levelController.LevelManager[LevelNumber.LevelNumberStatic].LevelSelections.Length > 1)
        {
            // Random.Range with ints excludes the upper bound, so a level with 3 selections yields
            // 0, 1 or 2.
            LevelNumber.LevelSelectionNumber = Random.Range(0, levelController.LevelManager[LevelNumber.LevelNumberStatic].LevelSelections.Length);
        }
        else
        {
            LevelNumber.LevelSelectionNumber = 0;
        }
    }

    void InstatiateKnife()                                          //Knife spawn
    {
        // Worked: with knifeCount 3, SetParamOnLevel spawns the first knife and leaves 2. The
        // first and second hits spawn two more, leaving 0. The third hit finds 0 and calls
        // Victory, so Victory follows the hit of the last knife.
        if (knifeCount > 0)
        {
            knifeCount--;                                          // decreasing the number of knives
            Instantiate(knifeObject, knifeSpaunObject.position, Quaternion.identity);
        }
        else
        {
            Victory();
        }
    }

    void SetParamForContinius()                                    // Continuing the game after advertising
    {
        // Spawns a knife without touching knifeCount, so the remaining count stays as it was.
        Instantiate(knifeObject, knifeSpaunObject.position, Quaternion.identity);
    }


    void SetParamAfterAttack()                                     // After a successful knife attack(search for victory, generation)
    {
        // The icon is darkened before the next spawn, one icon per hit, in the order the icons
        // were created.
        knifeUIController.DeselectKnifeImage();                   //change sprite color
        InstatiateKnife();
    }



    void Victory()                                                 //victory
    {
        PlayerController.stageCount++;

        /// Getting a knife from a boss
        if (LevelNumber.PizzaType != PizzaType.ОбычнаяПицца &&
           getBossKnifeController.bossConteiner.knifeShopeControllers[getBossKnifeController.GetKnifeIndexForBoss(LevelNumber.PizzaType)].isSell == false)  // allow to get the knife if the player has not bought it)
        {
            getBossKnifeController.GetBossKnifeAfterWin(LevelNumber.PizzaType);
            menuController.EnableNewBossKnifePanel();
        }

        foreach (var knife in LevelNumber.knifeControllersInPizza)
        {
            knife.OnDynamicBodyType();
            knife.SliceDisable();
            Destroy(knife.gameObject, 2f);
        }
        if (LevelNumber.knifeOnPizzaAwake.Count > 0)
        {
            foreach (var knife in LevelNumber.knifeOnPizzaAwake)
            {
                knife.OnDynamicBodyType();
                Destroy(knife.gameObject, 2f);
            }
        }
        if (LevelNumber.TomatosList.Count > 0)
        {
            foreach (var tomatos in LevelNumber.TomatosList)
            {
                // Skips tomatoes already destroyed, which Unity's overloaded null comparison
                // treats as null.
                if (tomatos != null)
                {
                    tomatos.OnDynamicBodyType();
                    Destroy(tomatos.gameObject, 2f);
                }

            }
        }

        LevelNumber.knifeControllersInPizza.Clear();
        LevelNumber.knifeOnPizzaAwake.Clear();
        LevelNumber.TomatosList.Clear();

        // The level change runs in a coroutine so the pizza break can show for 2 seconds before
        // the rebuild.
        StartCoroutine(SetParamNextLevel());
    }

    IEnumerator SetParamNextLevel()                                      // Transition to the next level
    {
        // Worked: with 5 levels, levels 0 to 3 step up by one. From level 4 the test 5 < 5 fails,
        // so play wraps to level 0.
        if (LevelNumber.LevelNumberStatic + 1 < levelController.LevelManager.Length)
        {
            LevelNumber.LevelNumberStatic++;
        }
        else
        {
            LevelNumber.LevelNumberStatic = 0;
            LevelNumber.LevelSelectionNumber = 0;
        }

        SetSelectionLevelNumber();
        pizzaRotation.SetColorWhenLoose();                              // Break the pizza apart
        // Real-time wait, so it still ends when Time.timeScale is 0.
        yield return new WaitForSecondsRealtime(2f);
        SetAllParam();
    }

    /// <summary>
    /// Order matters here. The UI knives are destroyed before new ones are built, and both the UI
    /// row and SetParamOnLevel read the level indices already set in LevelNumber.
    /// </summary>
    void SetAllParam()                                                   // Update parameters and level selection (when they die, when they move to the next level)
    {
        pizzaRotation.SetParamNewLevel();
        knifeUIController.DeleteKnife();
        knifeUIController.InstantiateKnifeUI();
        SetParamOnLevel();
        levelImageController.SelectAndDeselectLevelImage();
    }
}
