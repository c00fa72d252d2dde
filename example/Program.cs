using System;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Opens the scene of the build index given, 0 when none is, as Unity's Play opens the scene that
/// is open in the editor, and plays it from one typed command a line.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        Scenes.Register();
        int scene = 0;
        if (args.Length > 0 && (!int.TryParse(args[0], out scene) || scene < 0 || scene >= SceneManager.sceneCountInBuildSettings))
        {
            Console.WriteLine("no scene " + args[0] + ": the build indices are 0 to " + (SceneManager.sceneCountInBuildSettings - 1));
            return;
        }
        SceneManager.LoadSceneAsync(scene);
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
