/*
 * Drives a five-point level progress strip whose last point is the boss. Each call of
 * SelectAndDeselectLevelImage advances one point, and ResetIndex starts it over. The index belongs
 * to this component alone; LevelNumber is read only for logging.
 */
using UnityEngine;
using System.Linq;
using UnityEngine.UI;

public class LevelImageController : MonoBehaviour
{

    [SerializeField] Image[] levelImages;                       // Anchor spot(Which point should be highlighted in this list)
    [SerializeField] Sprite selectLevelSprite;                  // Sprite that will appear upon selection.
    [SerializeField] Sprite deselectLevelSprite;                // Sprite to deactivate when selected
    [SerializeField] Sprite bossSelectSprite;                   // Boss turned on
    [SerializeField] Sprite bossDeselectSprite;                 // Boss turned off

    int index = 0;

    private void Start()
    {
        SelectAndDeselectLevelImage();                           // We are forming a table at the launch of the scene
    }

    public void SelectAndDeselectLevelImage()
    {
        int levelNumber = LevelNumber.LevelNumberStatic;
        // Worked: calls with index 0 to 4 light points 0 to 4 and dim the previous point, with
        // point 4 taking the boss sprite. The sixth call finds index 5, and 5 % 5 is 0, so it
        // restarts at point 0 and dims the boss. levelImages needs at least five entries.
        if (index % 5 == 0)
        {
            index = 0;
            levelImages[index].sprite = selectLevelSprite;              // We turn on the side with the first knife
            levelImages.Last().sprite = bossDeselectSprite;             // Turn off the boss
        }
        else
        {
            levelImages[index].sprite = selectLevelSprite;              // We turn on the next point
            if (index >= 4)
            {
                levelImages[4].sprite = bossSelectSprite;
            }



            if (index > 0)
            {
                levelImages[index - 1].sprite = deselectLevelSprite;    // We turn off the previous point
            }

            int levelRemainder = levelNumber % 4;
            Debug.LogWarning(levelRemainder);
        }
        Debug.LogWarning("Level " + levelNumber);
        index++;
    }

    /// <summary>
    /// Also dims the boss point with the plain deselect sprite. It gets bossDeselectSprite again on
    /// the next select.
    /// </summary>
    public void ResetIndex()
    {
        index = 0;

        foreach (var image in levelImages)
        {
            image.sprite = deselectLevelSprite;
        }
    }
}
