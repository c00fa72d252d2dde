/*
 * Snaps a horizontal shop strip to the nearest knife container. Awake stores each container's
 * negated local position as its content target. FixedUpdate picks the target closest to the
 * current anchoredPosition. While Scrolling(true) is in effect, only the selection is updated.
 * Otherwise the strip eases toward the target, the selected container refreshes its values and its
 * page image is lit.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopeScrollController : MonoBehaviour
{
    // All the knives that are in the store(the first is simple, then the rest)
    [SerializeField] KnifeConteinerController[] shopObjects;
    private Vector2[] shopObjectPos;

    [SerializeField] Sprite enablePageSprit;                // page sprite for swiping knives
    [SerializeField] Sprite disablePageSprite;              // cage sprite for swiping knives
    [SerializeField] Image[] pagesImage;                    // area for sprites

    [Header("Speed Snap")]
    [SerializeField][Range(0f, 20f)] float snapSpeed;       // snap speed so it doesn't slow down sharply)


    RectTransform contentRect;
    Vector2 contentVector;
    [SerializeField] int selectedId;                        // the id of the selected knife
    [SerializeField] int pageIndex;                         // page index for sprite activation
    [SerializeField] bool isScrolling;                      // checking knife swiping for optimal performance







    private void Awake()
    {
        contentRect = GetComponent<RectTransform>();

        // Assigning an array position to an object
        shopObjectPos = new Vector2[shopObjects.Length];
        for (int i = 0; i < shopObjects.Length; i++)
        {
            // The first item is skipped, so its target stays at (0, 0).
            if (i == 0)
            {
                continue;
            }

            shopObjectPos[i] = -shopObjects[i].transform.localPosition;
        }
    }

    private void FixedUpdate()
    {
        float mindist = float.MaxValue;

        // Worked: with containers at local x 0, 600 and 1200, the targets are 0, -600 and -1200.
        // Content at -700 is 700, 100 and 500 away from them, so item 1 is selected.
        for (int i = 0; i < shopObjects.Length; i++)
        {
            float distance = Mathf.Abs(contentRect.anchoredPosition.x - shopObjectPos[i].x);
            if (distance < mindist)
            {
                mindist = distance;
                selectedId = i;
            }
        }

        if (isScrolling == true)
        {
            return;
        }

        // Mathf.SmoothStep clamps its fraction to 0–1. With snapSpeed 10 and a fixedDeltaTime of
        // 0.02 the fraction is 0.2, and the Range cap of 20 keeps it at 0.4 or less.
        // contentVector.y is never set, so y is forced to 0.
        contentVector.x = Mathf.SmoothStep(contentRect.anchoredPosition.x, shopObjectPos[selectedId].x, snapSpeed * Time.fixedDeltaTime);
        contentRect.anchoredPosition = contentVector;
        shopObjects[selectedId].SetTomatoesKnifeParam();                            // prompt initialization of the values of the selected knife   
        SetPageSprite(selectedId);
    }

    public void Scrolling(bool scroll)
    {
        isScrolling = scroll;
    }

    void SetPageSprite(int index)
    {
        // The old page is dimmed first, so the new one stays lit when the index has not changed.
        // pagesImage needs at least as many entries as shopObjects.
        pagesImage[pageIndex].sprite = disablePageSprite;
        pagesImage[index].sprite = enablePageSprit;
        pageIndex = index;
    }
}
