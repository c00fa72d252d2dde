/*
 * Builds and drives the spinning pizza for the current level. It reads the level's selection from
 * levelController via the static LevelNumber indices and sets the sprite, type-specific particles
 * and sounds. It then spawns tomatoes and pre-placed knives, and starts a coroutine that steps the
 * wheel joint's motor through the level's rotation elements in a loop. SetParamNewLevel repeats
 * this setup after stopping running coroutines and restoring visuals. On a loss, SetColorWhenLoose
 * turns every knife and tomato in LevelNumber's shared lists into dynamic bodies and hides the
 * sprite.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;

public class PizzaRotation : MonoBehaviour
{
    [SerializeField]
    private LevelController levelController;
    [SerializeField]
    private PizzaType pizzaType;
    [SerializeField]
    private AudioSource[] pizzaSound;
    [SerializeField]
    private AudioSource[] pizzaDeadSound;
    /// <summary>
    /// Chosen by pizza type; SetParamNewLevel plays it at each new level, while Awake only selects
    /// it.
    /// </summary>
    private AudioSource pizzaNoweSound;
    private AudioSource pizzaNoweDeadSound;
    [SerializeField]
    private KnifeCount[] knifeCount;
    [SerializeField]
    private GameObject knifeObject;
    [SerializeField]
    private GameObject tomatosObject;
    [SerializeField]
    private GameObject particleFilling;
    [SerializeField]
    private GameObject particleCrumbs;
    [Space]
    [SerializeField]
    private GameObject[] particleFillings;
    [Space]
    [SerializeField]
    private CircleCollider2D pizzaCollider;
    [SerializeField]
    private List<Transform> spaunKnifeOnPizza;
    [SerializeField]
    private List<Transform> spaunTomatosOnPizza;
    [SerializeField]
    private WheelJoint2D wheelJoint;
    /// <summary>
    /// JointMotor2D is a struct, so edits to this copy take effect only when assigned back to
    /// wheelJoint.motor, as the coroutine does after each change.
    /// </summary>
    [SerializeField]
    private JointMotor2D motor2D;
    [SerializeField]
    private SpriteRenderer pizzaSprite;
    [SerializeField]
    private SpriteRenderer shadowSprite;

    [SerializeField]
    private int slicesNeedOfPizza;
    [SerializeField]
    private int slicesPizzaNowe;
    [SerializeField]
    private int forceExplosen;

    private bool tomatos;
    private int maxTomatosCount;


    private void Awake()
    {
        // Both LevelNumber indices must be set before this Awake runs, since every level value is
        // read through them.
        pizzaSprite.sprite = levelController.LevelManager[LevelNumber.LevelNumberStatic].LevelSelections[LevelNumber.LevelSelectionNumber].pizzaSprite;
        pizzaType = levelController.LevelManager[LevelNumber.LevelNumberStatic].LevelSelections[LevelNumber.LevelSelectionNumber].pizzaType;
        particleFilling = GetParticleFilling(pizzaType);
        pizzaNoweSound = GetPizzaSound(pizzaType);
        pizzaNoweDeadSound = GetPizzaDeadSound(pizzaType);
        knifeCount = levelController.LevelManager[LevelNumber.LevelNumberStatic].LevelSelections[LevelNumber.LevelSelectionNumber].knifeInPizzaArray;

        tomatos = levelController.LevelManager[LevelNumber.LevelNumberStatic].LevelSelections[LevelNumber.LevelSelectionNumber].tomatosActive;
        maxTomatosCount = levelController.LevelManager[LevelNumber.LevelNumberStatic].LevelSelections[LevelNumber.LevelSelectionNumber].maxTomatosCountInRandom;

        InstansTomatos(tomatos, maxTomatosCount);

        InstantiateKnifeOnPizza(knifeCount);

        StartCoroutine(PlayRotationCor());
    }

    public void SetParamNewLevel()
    {
        // Stops the previous rotation loop and any fade, so two loops never drive the motor at
        // once.
        StopAllCoroutines();
        particleCrumbs.SetActive(false);
        particleFilling.SetActive(false);
        // Restores full opacity after ChangeColor set alpha to 0; with white every channel is 1,
        // so the rebuilt colour stays opaque white.
        pizzaSprite.color = Color.white;
        pizzaSprite.color = new Color(1f, pizzaSprite.color.b, pizzaSprite.color.g, pizzaSprite.color.r);
        shadowSprite.color = Color.white;
        shadowSprite.color = new Color(1f, pizzaSprite.color.b, pizzaSprite.color.g, pizzaSprite.color.r);
        // Re-enables the collider that ChangeColor turned off on a loss.
        pizzaCollider.enabled = true;
        pizzaSprite.sprite = levelController.LevelManager[LevelNumber.LevelNumberStatic].LevelSelections[LevelNumber.LevelSelectionNumber].pizzaSprite;
        pizzaType = levelController.LevelManager[LevelNumber.LevelNumberStatic].LevelSelections[LevelNumber.LevelSelectionNumber].pizzaType;
        particleFilling = GetParticleFilling(pizzaType);
        pizzaNoweSound = GetPizzaSound(pizzaType);
        pizzaNoweDeadSound = GetPizzaDeadSound(pizzaType);
        knifeCount = levelController.LevelManager[LevelNumber.LevelNumberStatic].LevelSelections[LevelNumber.LevelSelectionNumber].knifeInPizzaArray;
        pizzaNoweSound.Play();
        tomatos = levelController.LevelManager[LevelNumber.LevelNumberStatic].LevelSelections[LevelNumber.LevelSelectionNumber].tomatosActive;
        maxTomatosCount = levelController.LevelManager[LevelNumber.LevelNumberStatic].LevelSelections[LevelNumber.LevelSelectionNumber].maxTomatosCountInRandom;

        InstansTomatos(tomatos, maxTomatosCount);

        InstantiateKnifeOnPizza(knifeCount);

        StartCoroutine(PlayRotationCor());

    }

    private void InstansTomatos(bool tomatosActive, int maxTomatosCount)
    {
        if (tomatosActive)
        {
            // The int overload of Range excludes the upper bound, hence the + 1. With a maximum of
            // 4 this gives 1 to 4 tomatoes, and a maximum of 1 or less always gives 1.
            int tomatosNumber = UnityEngine.Random.Range(1, maxTomatosCount + 1);

            for (int i = 0; i < tomatosNumber; i++)
            {
                // Gives 1 to 6 because 7 is excluded, so spawn point 0 is never used and the list
                // needs at least 7 entries. Two tomatoes can land on the same point.
                int spawnPointIndex = UnityEngine.Random.Range(1, 7);
                GameObject nTomatoesObject = Instantiate(tomatosObject, spaunTomatosOnPizza[spawnPointIndex]);
                TomatosController tomatoes = nTomatoesObject.GetComponent<TomatosController>();
                // Registered in the static list so Exploed can drop them on a loss.
                LevelNumber.TomatosList.Add(tomatoes);
            }
        }

    }
    private IEnumerator PlayRotationCor()
    {
        int rotationIndex = 0;
        float smootheSpeed = 0f;
        // Read once per run; a level change restarts the coroutine, which then reads the new
        // selection.
        LevelSelection levelManager = levelController.LevelManager[LevelNumber.LevelNumberStatic].LevelSelections[LevelNumber.LevelSelectionNumber];
        // Waits one physics step before the first motor change.
        yield return new WaitForFixedUpdate();
        while (true)
        {
            float speed = levelManager.rotationElements[rotationIndex].Speed;
            float time = levelManager.rotationElements[rotationIndex].TimeSmoothChangeSpeed;

            // Per-step increase. With Speed 200, a current speed of 0 and TimeSmoothChangeSpeed 5
            // this is 40, applied five times 0.1 s apart, so the ramp takes about 0.5 s. With 0
            // the division yields infinity or NaN, but the ramp loop is then skipped.
            float timeToChangeSpeed = (speed - smootheSpeed) / levelManager.rotationElements[rotationIndex].TimeSmoothChangeSpeed;

            if (levelManager.rotationElements[rotationIndex].SmoothChangeSpeed)
            {
                while (time > 0)
                {
                    
                    // The cast truncates each step, so 250 over 3 steps adds 83 each and reaches
                    // 249; the exact Speed is set after the loop.
                    smootheSpeed += (int)timeToChangeSpeed;
                    time--;
                    motor2D.motorSpeed = smootheSpeed;
                    motor2D.maxMotorTorque = 10000;
                    wheelJoint.motor = motor2D;
                    yield return new WaitForSecondsRealtime(0.1f);
                }
            }
             
            
            motor2D.motorSpeed = levelManager.rotationElements[rotationIndex].Speed;
            motor2D.maxMotorTorque = 10000;
            wheelJoint.motor = motor2D;
            // Holds the target speed for Duration seconds of real time, unaffected by
            // Time.timeScale.
            yield return new WaitForSecondsRealtime(levelManager.rotationElements[rotationIndex].Duration);
            // The next ramp starts from this speed, truncated: 120.7 becomes 120.
            smootheSpeed = (int)speed;
            rotationIndex++;
            // The sequence wraps and repeats until the coroutine is stopped; an empty
            // rotationElements array throws at the first read.
            if (rotationIndex >= levelManager.rotationElements.Length)
            {
                rotationIndex = 0;
            }
        }
    }


    private void InstantiateKnifeOnPizza(KnifeCount[] knife)
    {
        for (int i = 0; i < knife.Length; i++)
        {
            // knifeNumber must be a valid index into spaunKnifeOnPizza.
            GameObject nKnifeObject = Instantiate(knifeObject, spaunKnifeOnPizza[knife[i].knifeNumber]);
            nKnifeObject.transform.localScale = new Vector3(0.75f, 0.75f, 1f);
            // Stays under its own spawn point; worldPositionStays keeps its spawned position.
            nKnifeObject.transform.SetParent(spaunKnifeOnPizza[knife[i].knifeNumber]);
            KnifeController knifeController = nKnifeObject.GetComponent<KnifeController>();
            knifeController.ChangeCollider();
            knifeController.isActive = false;
            
            // Kept in the shared list so Exploed can release the pre-placed knives on a loss.
            LevelNumber.knifeOnPizzaAwake.Add(knifeController);

        }
    }
    //смена цвета у пиццы,включение партикла крошек и начинки
    public void SetColorWhenLoose()
    {
        
        // The physics release happens at once, while the fade runs as a coroutine.
        Exploed();
        StartCoroutine(ChangeColor());
    }
     
    private void Exploed()
    {
        // givenKnife comes from LevelNumber.knifeControllersInPizza; onKnife holds the pre-placed
        // knives added in InstantiateKnifeOnPizza.
        List<KnifeController> givenKnife = LevelNumber.knifeControllersInPizza;
        List<KnifeController> onKnife = LevelNumber.knifeOnPizzaAwake;
        List<TomatosController> tomatoes = LevelNumber.TomatosList;
        pizzaNoweDeadSound.Play();
        foreach (KnifeController deadKnife in givenKnife)
        {
            deadKnife.OnDynamicBodyType();
           
        }
        foreach (KnifeController deadKnife in onKnife)
        {
            deadKnife.OnDynamicBodyType();
            
        }
        foreach (TomatosController tomato in tomatoes)
        {
            tomato.OnDynamicBodyType();
        }
    }
    private IEnumerator ChangeColor()
    {
        
        particleCrumbs.SetActive(true);
        particleFilling.SetActive(true);
        // Disabling the collider stops further hits on the broken pizza.
        pizzaCollider.enabled = false;


        yield return new WaitForSecondsRealtime(0.1f);

        // After 0.1 s both sprites take the pizza's colour with alpha 0, which hides them at once;
        // the shadow also takes the pizza's RGB.
        Color col = pizzaSprite.color;
        col.a = 0;
        pizzaSprite.color = col;
        shadowSprite.color = col;

        while (col.a > 0)
        {
            
            
          yield return null;
        }
    }


    /// <summary>
    /// Each listed type has its own slot, so particleFillings needs 9 entries; an unlisted type
    /// returns null.
    /// </summary>
    private GameObject GetParticleFilling(PizzaType pizzaType)
    {
        switch (pizzaType)
        {
            case PizzaType.ОбычнаяПицца:
                return particleFillings[0];

            case PizzaType.Пончик:
                return particleFillings[1];

            case PizzaType.Желе:
                return particleFillings[2];

            case PizzaType.Кренделек:
                return particleFillings[3];

            case PizzaType.Курица:
                return particleFillings[4];
            case PizzaType.Рол:
                return particleFillings[5];

            case PizzaType.Торт:
            return particleFillings[6];

            case PizzaType.Арбуз:
            return particleFillings[7];

            case PizzaType.Пирог:
                return particleFillings[8];

        }
        return null;
    }

    /// <summary>
    /// Only ОбычнаяПицца uses index 0 and every other listed type shares index 1, so pizzaSound
    /// needs two entries; an unlisted type returns null.
    /// </summary>
    private AudioSource GetPizzaSound(PizzaType pizzaType)
    {
        switch (pizzaType)
        {

            case PizzaType.ОбычнаяПицца:
            return pizzaSound[0];

            case PizzaType.Пончик:
                return pizzaSound[1];

            case PizzaType.Желе:
                return pizzaSound[1];

            case PizzaType.Кренделек:
                return pizzaSound[1];

            case PizzaType.Курица:
                return pizzaSound[1];
            case PizzaType.Рол:
                return pizzaSound[1];

            case PizzaType.Торт:
                return pizzaSound[1];

            case PizzaType.Арбуз:
                return pizzaSound[1];

            case PizzaType.Пирог:
            return pizzaSound[1];

        }
        return null;
    }

    /// <summary>
    /// Uses the same split as GetPizzaSound, so pizzaDeadSound also needs two entries.
    /// </summary>
    private AudioSource GetPizzaDeadSound(PizzaType pizzaType)
    {
        switch (pizzaType)
        {

            case PizzaType.ОбычнаяПицца:
                return pizzaDeadSound[0];

            case PizzaType.Пончик:
                return pizzaDeadSound[1];

            case PizzaType.Желе:
                return pizzaDeadSound[1];

            case PizzaType.Кренделек:
                return pizzaDeadSound[1];

            case PizzaType.Курица:
                return pizzaDeadSound[1];
            case PizzaType.Рол:
                return pizzaDeadSound[1];

            case PizzaType.Торт:
                return pizzaDeadSound[1];

            case PizzaType.Арбуз:
                return pizzaDeadSound[1];

            case PizzaType.Пирог:
                return pizzaDeadSound[1];

        }
        return null;
    }


}
/// <summary>
/// Defines one step of the rotation loop. Speed goes to the motor and Duration is held in real-time
/// seconds. When SmoothChangeSpeed is set, TimeSmoothChangeSpeed counts 0.1 s ramp steps, so 5
/// means about half a second.
/// </summary>
[Serializable]
public class RotationElement
{
    
    [Header("Скорость кручения")]
    public float Speed;
    [Header("Время действия")]
    public float Duration;
    [Header("Плавный набор скорость или нет")]
    public bool SmoothChangeSpeed;
    [Header("Время за которое нужно набрать скорость")]
    public float TimeSmoothChangeSpeed;
}
