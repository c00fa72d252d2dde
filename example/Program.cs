using System;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Starts the game at build index 0 and plays it from one typed command a line.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Scenes.Register();
        SceneManager.LoadSceneAsync(0);
        Engine.Frame();

        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            if (line.Trim().Length > 0)
            {
                Console.WriteLine("> " + line.Trim());
                Console.Write(Host.Do(line));
            }
        }
    }
}
