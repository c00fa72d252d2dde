/*
 * Shows one knife icon per knife of the current level under kinfeCountPanel. Icons are darkened in
 * order as knives hit and destroyed between levels. The count comes from the same LevelNumber
 * level and selection that GameController uses, and index marks the next icon to darken. On each
 * rebuild GameController calls DeleteKnife and then InstantiateKnifeUI, which empties the list and
 * restarts index at 0.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// These are the UI knives of the Main game scene )

public class KnifeUIController : MonoBehaviour
{

    [Header("Set the Scripts")]
    [SerializeField] LevelController levelController;                                 // allows you to get the level settings


    [Header("Set the UI")]
    [SerializeField] RectTransform kinfeCountPanel;                                   // preference parent panel
    [SerializeField] GameObject knifeUIObject;                                        // knife instantiation object
    [SerializeField] List<GameObject> knifeUiList;                                    // array with objects stored



    private int knifeCount;                                                           // variable for number of knives
    private int index;                                                                // variable for recording and updating the knife after they hit the pizza





    private void Awake()
    {
        // Builds the row from LevelNumber's values at scene load, before any level has started.
        InstantiateKnifeUI();                                                         // create UI knife(does not select the first knife)
    }

    public void InstantiateKnifeUI()                                                  // Instantiating knives upon level reset
    {
        index = 0;                                                                    // update the knife indexKnife after they hit the pizza
        knifeCount = levelController.LevelManager[LevelNumber.LevelNumberStatic]
                                  .LevelSelections[LevelNumber.LevelSelectionNumber]
                                  .knifeCount;

        // If this runs without DeleteKnife first, new icons are appended after the old ones while
        // index restarts at 0, so darkening would hit the old icons.
        for (int i = 0; i < knifeCount; i++)                                          // cycle assigning the image to the knife
        {
            GameObject kinfeUIObject = Instantiate(knifeUIObject, kinfeCountPanel);   // creating a knife object
            kinfeUIObject.transform.SetParent(kinfeCountPanel);                       // assign the kife image to > the parent's panel
            knifeUiList.Add(kinfeUIObject);                                           // adding an object to a container
        }
    }

    public void DeleteKnife()                                                         // A method that destroys all objects by leaving the level
    {
        // Destroy only removes objects at the end of the frame, so the list is cleared right after
        // to drop the references.
        foreach (var knife in knifeUiList)
        {
            Destroy(knife);
        }
        knifeUiList.Clear();                                                       //clear out all objects
    }

    public void DeselectKnifeImage()                                               // Knife ui deselect method
    {
        // Worked: with 3 icons, three hits darken icons 0, 1 and 2. A fourth call before a rebuild
        // would index past the list and throw ArgumentOutOfRangeException.
        Image image = knifeUiList[index].GetComponent<Image>();                    // get the object component
        image.color = Color.black;                                                 // turning color off
        index++;                                                                   // incrementing index(no need to subtract - objects are destroyed upon zero)                             
    }
}
