// The start: does Unity's part for the game's scripts. It builds the scene, runs frames
// from the keys typed on standard input and prints the board after each command.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Game
{
    /// <summary>
    /// Each Engine.Frame advances game time by this, so "a 30" holds A for half a second.
    /// </summary>
    const float FrameLength = 1f / 60f;

    /// <summary>
    /// Maps each command word to the key held while its frames run; wait maps to null, so no key is
    /// held.
    /// </summary>
    static readonly Dictionary<string, KeyCode?> Commands = new Dictionary<string, KeyCode?>
    {
        ["a"] = KeyCode.A, ["d"] = KeyCode.D, ["space"] = KeyCode.Space, ["wait"] = null,
    };

    // The scene as the game's Unity scene holds it; the GridManager and the Pointer are loaded, the prefabs are not.
    public static Pointer LoadScene()
    {
        // Print shows a visible sphere by its material name's first letter, so these give R, B, G
        // and Y; Grid and the projectile prefab share the same instances.
        Material red = new Material { name = "Red" }, blue = new Material { name = "Blue" };
        Material green = new Material { name = "Green" }, yellow = new Material { name = "Yellow" };

        GameObject spherePrefab = new GameObject("Sphere");
        spherePrefab.AddComponent<Sphere>();
        spherePrefab.AddComponent<Renderer>();

        GameObject projectilePrefab = new GameObject("Projectile");
        // Instantiate copies component fields, so every projectile made from this prefab keeps
        // these four materials.
        Projectile projectile = projectilePrefab.AddComponent<Projectile>();
        projectile.Red = red; projectile.Blue = blue; projectile.Green = green; projectile.Yellow = yellow;
        projectilePrefab.AddComponent<Renderer>().material = new Material { name = "White" };

        GameObject gridManager = new GameObject("GridManager");
        Grid grid = gridManager.AddComponent<Grid>();
        grid.Red = red; grid.Blue = blue; grid.Green = green; grid.Yellow = yellow;
        grid.SpherePrefab = spherePrefab;

        GameObject pointerObject = new GameObject("Pointer");
        Pointer pointer = pointerObject.AddComponent<Pointer>();
        pointer.ProjectilePrefab = projectilePrefab;
        pointer.GridManager = gridManager;

        // Load clears the scene first, so a second LoadScene drops the first scene's objects; the
        // prefabs stay outside it, where FindObjectsOfType cannot see them.
        Engine.Load(gridManager, pointerObject);
        return pointer;
    }

    static void Main()
    {
        Pointer pointer = LoadScene();
        Engine.Frame(FrameLength);
        Print(pointer);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            int frames = 1;
            // Rejects an empty line, more than two words, an unknown word, or a count that is not
            // a positive integer: "a 30" runs 30 frames, while "a 0" or "a x" prints the usage.
            if (words.Length is 0 or > 2 || !Commands.TryGetValue(words[0], out KeyCode? key)
                || words.Length == 2 && !(int.TryParse(words[1], out frames) && frames > 0))
            {
                Console.WriteLine("a command is a, d, space or wait, then optionally a number of frames: a 30");
                continue;
            }
            // The key stays held for every frame of this command, until the next command replaces
            // it.
            Input.Held = key;
            for (int i = 0; i < frames; i++) Engine.Frame(FrameLength);
            Print(pointer);
        }
    }

    static void Print(Pointer pointer)
    {
        Grid grid = pointer.GridManager.GetComponent<Grid>();
        Sphere[] spheres = Object.FindObjectsOfType<Sphere>();
        // Rows go from the top down, so row 0 prints last; a sphere's x must lie in 0 to GridDimX
        // - 1, and a hidden sphere prints as a dot.
        for (int y = grid.GridDimY - 1; y >= 0; y--)
        {
            char[] row = new char[grid.GridDimX];
            foreach (Sphere sphere in spheres)
            {
                if (sphere.y != y) continue;
                Renderer renderer = sphere.GetComponent<Renderer>();
                row[sphere.x] = renderer.enabled ? renderer.material.name[0] : '.';
            }
            Console.WriteLine(new string(row));
        }
        // The angle is the Euler z kept in [0, 360), so a pointer turned by D to its limit prints
        // 300.0, not -60.0.
        Console.WriteLine($"pointer {pointer.transform.rotation.eulerAngles.z:F1}");
        foreach (Projectile projectile in Object.FindObjectsOfType<Projectile>())
        {
            Vector3 position = projectile.transform.position;
            Console.WriteLine($"projectile {projectile.GetComponent<Renderer>().material.name} at ({position.x:F1}, {position.y:F1})");
        }
    }
}
