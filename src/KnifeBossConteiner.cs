/*
 * Reloads saved knife state on every enable instead of once in Awake.
 */
using UnityEngine;
using UnityEngine.UI;


public class KnifeBossConteiner : KnifeConteinerController
{
   protected override void Awake()
    {


    }

    void OnEnable()
    {
        LoadKnifeJson();
        SetKnifeId();
    }

}
