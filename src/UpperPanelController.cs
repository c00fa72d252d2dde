/*
 * Holds the upper panel's slice and tomato texts, level images and level data, plus a static
 * MinusSliceCount action that other code can raise. Nothing subscribes to it here.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class UpperPanelController : MonoBehaviour
{

    [SerializeField] LevelController levelController;                                           // Provides the level setting class
    [SerializeField] Text sliceCountText;
    [SerializeField] Text tomatosCounttext;
    [SerializeField] List<Image> levelCountImage;


    public static System.Action MinusSliceCount;





}
