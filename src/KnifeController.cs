/*
 * Drives one thrown knife: it waits for a tap, flies upward under physics, and on its first
 * collision either sticks into the pizza or, on hitting another knife, drops and raises the
 * restart event. Awake registers the knife in LevelNumber.knifeControllersInPizza, picks the
 * filling particle for LevelNumber.PizzaType and applies the skin the shop saved. isActive gates
 * both input and collisions: a knife must be made active before a tap throws it, and it turns
 * inactive on its first collision. ChangeCollider and OnDynamicBodyType switch a stuck knife
 * between a frozen kinematic state and a falling dynamic one.
 */
using UnityEngine;

public class KnifeController : MonoBehaviour
{
    [SerializeField] private SliceController slice;

    private Rigidbody2D rb; 
    private BoxCollider2D knifeCollider;

    [SerializeField] private SpriteRenderer knifeSprite;
    [SerializeField] private Sprite defaultKnifeSprite;


    [SerializeField] private GameObject particleFillingKnife;
    [SerializeField] private GameObject particleCrumbsKnife;
    [SerializeField] private GameObject particleKnifeOnKnife;

    [SerializeField] private GameObject[] particlesFillings;

    [SerializeField] private AudioSource knifeClickSound;
    [SerializeField] private AudioSource knifeAttackSound;

    [SerializeField] private AudioSource knifeToKnifeSound;

    /// <summary>
    /// Only ever set false in this class; it must be true for a tap to throw this knife, and the
    /// first collision clears it.
    /// </summary>
    [SerializeField] public bool isActive;
    [SerializeField] private int speed;
    /// <summary>
    /// Set on the throw and never reset here, so each knife is thrown at most once.
    /// </summary>
    private bool isThrown;

    private void Awake()
    {
        rb = GetComponent<Rigidbody2D>();
        knifeCollider = GetComponent<BoxCollider2D>();
        LevelNumber.knifeControllersInPizza.Add(this);
        // Replaces the serialized particle with the one for the level's pizza type; a type
        // GetParticleFilling doesn't map gives null.
        particleFillingKnife = GetParticleFilling(LevelNumber.PizzaType);

        if (PlayerPrefs.HasKey("KnifeSprite"))
        {
            // Loads the skin the shop saved under "KnifeSprite" by its name, since a sprite reference
            // is lost with the session. It falls back to the default when no key is stored or no
            // loaded sprite has that name.
            string knifeSpriteName = JsonUtility.FromJson<KnifeSprite>(PlayerPrefs.GetString("KnifeSprite")).knifeSpriteName;
            knifeSprite.sprite = System.Array.Find(Resources.FindObjectsOfTypeAll<Sprite>(), s => s.name == knifeSpriteName);

            if(knifeSprite.sprite == null)
            {
                knifeSprite.sprite = defaultKnifeSprite;
            }
        }
        else
        {
            knifeSprite.sprite = defaultKnifeSprite;
        }
    }

    private void Update()
    {
        // isActive makes sure only the knife waiting to be thrown reacts to a tap, and isThrown
        // that it reacts to one tap only while it flies.
        if(Input.GetMouseButtonDown(0) && isActive == true && isThrown == false)
        {
            isThrown = true;
            // The impulse changes velocity at once by speed divided by the body's mass, and
            // gravity is switched on for the flight.
            rb.AddForce(Vector2.up * speed, ForceMode2D.Impulse);
            rb.gravityScale = 1;
            knifeClickSound.Play();
            // Counts every throw in the static total kept on PlayerController.
            PlayerController.knifeAllCount++;
        }
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        // Only the first collision after activation is handled; clearing isActive here makes every
        // later contact return early.
        if(isActive == false) 
        {
            return;
        }
        else
        {
            isActive = false;
        }

        if (collision.collider.tag == "Pizza")
        {
            rb.collisionDetectionMode = CollisionDetectionMode2D.Continuous;
            knifeAttackSound.Play();
            rb.velocity = new Vector2(0, -2);
            // The knife sticks: a kinematic body with rotation frozen, parented to the pizza's
            // collider so it turns with the pizza; ChangeCollider then zeroes the velocity set
            // above and enlarges the collider.
            rb.bodyType = RigidbodyType2D.Kinematic;
            rb.constraints = RigidbodyConstraints2D.FreezeRotation;
            transform.SetParent(collision.collider.transform);
            particleFillingKnife.SetActive(true);
            particleCrumbsKnife.SetActive(true);
            ChangeCollider();
            // Tells the game controller a knife has landed, then records that at least one knife
            // has stuck in this level.
            GameController.InstatiateKnifeAction();
            LevelNumber.firstKnifeAction = true;
        }

        if(collision.collider.tag == "Knife")
        {
            knifeToKnifeSound.Play();
            isActive = false;
            // Keeps the sideways speed but forces a downward speed of 2, so the knife bounces off
            // and falls.
            rb.velocity = new Vector2(rb.velocity.x, -2);
            particleKnifeOnKnife.SetActive(true);

            // The ?. skips the call when nothing subscribes to the restart event; vibration runs
            // only when the player's setting allows it.
            MeinMenuController.RestartGameAction?.Invoke();
            if (GameSettingsController.vibroActive)
                Handheld.Vibrate();
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Tomatoes are collected only while the knife is active, that is, before its first
        // collision.
        if(isActive == false)
        {
            return;
        }

        if(collision.tag == "Tomatos")
        {
            var tomato = collision.GetComponent<TomatosController>();
            // Credits the tomato, then removes its object after a one-second delay.
            tomato.PlussTomatos();
            Destroy(tomato.gameObject, 1f);
        }
    }

    /// <summary>
    /// Freezes the knife with its larger collider, then stretches the slice to pos and shows it.
    /// </summary>
    private void SliceActive(float pos)
    {
        ChangeCollider();
        slice.SliceOnCenterPizza(pos);
        slice.gameObject.SetActive(true);
    }

    public void SliceDisable()
    {
        slice.gameObject.SetActive(false);
    }

    /// <summary>
    /// Gives the stuck knife a taller collider, offset 0.77 down and sized 1.1 by 3.5, and holds it
    /// still as a kinematic body.
    /// </summary>
    public void ChangeCollider()
    {
        knifeCollider.offset = new Vector2(0, -0.77f);
        knifeCollider.size = new Vector2(1.1f, 3.5f);

        rb.velocity = new Vector2(0, 0);
        rb.bodyType = RigidbodyType2D.Kinematic;
        rb.constraints = RigidbodyConstraints2D.FreezeRotation;
    }

    /// <summary>
    /// Releases a stuck knife: dynamic physics, gravity doubled, rotation free and an impulse of 5
    /// opposite the knife's own up direction.
    /// </summary>
    public void OnDynamicBodyType()
    {
        rb.bodyType = RigidbodyType2D.Dynamic;
        rb.gravityScale = 2;
        rb.constraints = RigidbodyConstraints2D.None;
        rb.AddForce(transform.up * -5, ForceMode2D.Impulse);
    }

    /// <summary>
    /// Maps each pizza type to a fixed slot of particlesFillings, 0 through 8, so the array must
    /// keep that order with at least nine entries; any other type returns null.
    /// </summary>
    private GameObject GetParticleFilling(PizzaType pizzaType)
    {
        switch (pizzaType)
        {
            case PizzaType.ОбычнаяПицца:
                return particlesFillings[0];
                
            case PizzaType.Пончик:
                return particlesFillings[1];
                
            case PizzaType.Желе:
                return particlesFillings[2];
                
            case PizzaType.Кренделек:
                return particlesFillings[3];
                
            case PizzaType.Курица:
                return particlesFillings[4];
                
            case PizzaType.Рол:
                return particlesFillings[5];
                
            case PizzaType.Торт:
                return particlesFillings[6];
                
            case PizzaType.Арбуз:
                return particlesFillings[7];
                
            case PizzaType.Пирог:
                return particlesFillings[8];
                
            
            default:
                return null;
        }
    }
}
