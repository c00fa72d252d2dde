/*
 * A collectible that, when picked up, plays a sound, sends its count to the player through a
 * static action, shows a particle object and hides its sprite; a separate call drops it under
 * gravity.
 */
using UnityEngine;

public class TomatosController : MonoBehaviour {
   [SerializeField] private int tomatosCount;
    private Rigidbody2D rb;
    [SerializeField] private SpriteRenderer tomatosSprite;
    [SerializeField] private GameObject tomatosParticle;
    [SerializeField] private AudioSource tomatosDestroySound;

    private void Awake() {
        rb = GetComponent<Rigidbody2D>();
    }
    public void PlussTomatos() {
        tomatosDestroySound.Play();
        PlayerController.PlussTomatosAction.Invoke(tomatosCount);
        tomatosParticle.SetActive(true);
        Color colorTomatos = tomatosSprite.color;
        // Only the alpha is zeroed, so the object stays in the scene but becomes invisible.
        colorTomatos.a = 0;
        tomatosSprite.color = colorTomatos;
    }
    public void OnDynamicBodyType() {
        rb.bodyType = RigidbodyType2D.Dynamic;
        rb.gravityScale = 2f;
        rb.constraints = RigidbodyConstraints2D.None;
        // Negating transform.up pushes along the object's own down direction, which differs from
        // world down if it is rotated.
        rb.AddForce(transform.up * -5f, ForceMode2D.Impulse);
    }
}
