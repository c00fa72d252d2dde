/*
 * Saves and restores the 2D positions of scene objects as JSON in PlayerPrefs under the key held
 * in path. Pressing W copies each object's x and y into cubeParamsArray and stores it, and
 * pressing E reads the string back and moves the objects.
 */
using UnityEngine;
using System;

[System.Serializable]
public class CubeParam
{
    public float posX;
    public float posY;
}

[System.Serializable]
public class CubeParamArray
{

    /// <summary>
    /// There are five slots by default, and saving writes slot i for object i, so it needs no more
    /// objects than slots.
    /// </summary>
    public CubeParam[] cubeParams = new CubeParam[5];
}

public class SetCubeParam : MonoBehaviour
{
    [SerializeField] GameObject[] cubeObjects;
    [SerializeField] CubeParamArray cubeParamsArray = new CubeParamArray();

    string path = "OCHKO";

    void Update()
    {   
        // Кнопка "w" - сохраним позиции объектов
        if (Input.GetKeyDown(KeyCode.W))
            SaveKnifeJson();

        // Кнопка "e" - загрузим позиции объектов
        if (Input.GetKeyDown(KeyCode.E))
            LoadKnifeJson();
    }

    // Save to json
    protected virtual void SaveKnifeJson()
    {       
        for (int i = 0; i < cubeObjects.Length; i++)
        {
            cubeParamsArray.cubeParams[i].posX = cubeObjects[i].transform.position.x;
            cubeParamsArray.cubeParams[i].posY = cubeObjects[i].transform.position.y;
        }

        PlayerPrefs.SetString(path, JsonUtility.ToJson(cubeParamsArray));
        Debug.Log("SAVE TO JSON");       
    }

    // Load from json
    protected virtual void LoadKnifeJson()
    {
        if (PlayerPrefs.HasKey(path))
        {
            // The parsed array replaces the old one, so its length, not cubeObjects, bounds the
            // loop below.
            cubeParamsArray = JsonUtility.FromJson<CubeParamArray>(PlayerPrefs.GetString(path));

            for (int i = 0; i < cubeParamsArray.cubeParams.Length; i++)
            {
                // The Vector2 becomes the position with z set to 0.
                cubeObjects[i].transform.position = new Vector2(cubeParamsArray.cubeParams[i].posX, cubeParamsArray.cubeParams[i].posY);
            }
        }
    }
}
