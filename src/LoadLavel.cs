/*
 * Loads the scene at build index 1 asynchronously, replacing the current scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadLavel : MonoBehaviour
{
    public void LoadScene()
    {
        SceneManager.LoadSceneAsync(1);
    }
}
