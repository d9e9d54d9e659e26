/*
 * Drives the scene from Game.LoadScene as Game.Main does, by setting Input.Held and running
 * Engine.Frame at 1/60 s. It then checks the results through Sphere fields, Renderer state, the
 * pointer's rotation and the live projectiles. The frame counts bracket the timings: a projectile
 * loads between 55 and 75 frames in, and a shot moves 40/60 units a frame. Fire is the shared
 * setup of the hit tests: it aims a chosen colour at a known cell.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// One class: the engine stand-in's scene is static, so these tests run one after another.
public class GameTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so each one starts from a fresh scene;
    /// Engine.Load clears the objects of the one before.
    /// </summary>
    readonly Pointer pointer = Game.LoadScene();

    static void Run(int frames, KeyCode? key = null)
    {
        Input.Held = key;
        for (int i = 0; i < frames; i++) Engine.Frame(1f / 60f);
    }

    /// <summary>
    /// Keyed by cell; ToDictionary throws if two spheres share a cell.
    /// </summary>
    static Dictionary<(int, int), Sphere> Spheres() => Object.FindObjectsOfType<Sphere>().ToDictionary(s => (s.x, s.y));

    static Projectile[] Projectiles() => Object.FindObjectsOfType<Projectile>();

    // The material of each State, as Grid gives them.
    Material[] Materials()
    {
        Grid grid = pointer.GridManager.GetComponent<Grid>();
        // Index 0 is State 0, the empty sphere whose Renderer is off, so it has no material here.
        return new[] { null, grid.Blue, grid.Red, grid.Yellow, grid.Green };
    }

    // Waits for a projectile, gives it the colour of type and fires it straight up from x, at first the sphere (7, 1).
    void Fire(int type, float x = 0f)
    {
        // 62 frames is the wait these tests allow for the next projectile to load.
        Run(62);
        Projectile projectile = Projectiles().Single();
        projectile.Type = type;
        // x 0 at y -4 is the launcher, and the pointer is unturned; as these tests use it, x 1.2
        // lands in column 8 and 0.6 falls midway.
        projectile.transform.position = new Vector3(x, -4f, 0f);
        projectile.GetComponent<Renderer>().material = Materials()[type];
        Run(1, KeyCode.Space);
        Run(15);
    }

    [Fact]
    public void ANewRoundFillsTheGridAboveAnEmptyBottomRowWithClustersOfOneColour()
    {
        Run(1);
        Dictionary<(int, int), Sphere> spheres = Spheres();
        Assert.Equal(150, spheres.Count);
        foreach (Sphere sphere in spheres.Values)
        {
            Renderer renderer = sphere.GetComponent<Renderer>();
            Assert.Equal(sphere.y != 0, renderer.enabled);
            if (sphere.y == 0) Assert.Equal(0, sphere.State);
            else Assert.Same(Materials()[sphere.State], renderer.material);
        }
        // Checking only the right and upper neighbour covers each adjacent pair once; above the
        // bottom row, equal State must go with equal ClusterNum, and the reverse.
        foreach (((int x, int y), Sphere sphere) in spheres)
        {
            foreach ((int, int) next in new[] { (x + 1, y), (x, y + 1) })
            {
                if (y > 0 && spheres.TryGetValue(next, out Sphere neighbour))
                    Assert.Equal(sphere.State == neighbour.State, sphere.ClusterNum == neighbour.ClusterNum);
            }
        }
    }

    [Fact]
    public void AAndDTurnThePointerAtTurnSpeedWithinTurnRange()
    {
        Run(30, KeyCode.A);
        // 30 frames are half a second, so 10 degrees means 20 degrees a second; the longer holds
        // show the limits of 60 and -60, with -60 wrapped to 300.
        Assert.Equal(10, pointer.transform.rotation.eulerAngles.z, 0.01);
        Run(300, KeyCode.A);
        Assert.Equal(60, pointer.transform.rotation.eulerAngles.z);
        Run(600, KeyCode.D);
        Assert.Equal(300, pointer.transform.rotation.eulerAngles.z);
    }

    [Fact]
    public void OneProjectileOfAColourLoadsAtTheLauncherOnceTheCooldownHasRunOut()
    {
        Run(55);
        Assert.Empty(Projectiles());
        Run(20);
        Projectile projectile = Assert.Single(Projectiles());
        Assert.Equal((0f, -4f), (projectile.transform.position.x, projectile.transform.position.y));
        Assert.Same(Materials()[projectile.Type], projectile.GetComponent<Renderer>().material);
    }

    [Fact]
    public void SpaceFiresAlongThePointerAndTheNextLoadsACooldownLater()
    {
        Run(1);
        // With every sphere broken the shot meets nothing, so its flight and life can be timed.
        foreach (Sphere sphere in Spheres().Values) sphere.Break();
        Run(30, KeyCode.A);
        Run(40);
        Projectile projectile = Projectiles().Single();
        Run(1, KeyCode.Space);
        Vector3 from = projectile.transform.position;
        Run(1);
        Vector3 step = projectile.transform.position - from;
        // The pointer is turned 10 degrees (PI/18): at 40 units a second, one frame moves about
        // -0.116 in x and 0.657 in y.
        Assert.Equal(-MathF.Sin(MathF.PI / 18f) * 40f / 60f, step.x, 0.001);
        Assert.Equal(MathF.Cos(MathF.PI / 18f) * 40f / 60f, step.y, 0.001);

        // Counting from the Space frame, the next projectile is absent after 58 frames and present
        // by 61.
        Run(57);
        Assert.Equal(new[] { projectile }, Projectiles());
        Run(3);
        Assert.Equal(2, Projectiles().Length);
        // The shot is still alive 586 frames after Space and gone by 616.
        Run(525);
        Assert.True(projectile);
        Run(30);
        Assert.False(projectile);
    }

    [Fact]
    public void AHitOnTheSameColourBreaksTheWholeClusterOfTheSphereHit()
    {
        Run(1);
        Dictionary<Sphere, int> before = Spheres().Values.ToDictionary(s => s, s => s.State);
        Sphere hit = Spheres()[(7, 1)];
        Fire(hit.State);
        foreach ((Sphere sphere, int state) in before)
        {
            bool broken = state != 0 && sphere.ClusterNum == hit.ClusterNum;
            Assert.Equal(broken ? 0 : state, sphere.State);
            Assert.Equal(!broken && state != 0, sphere.GetComponent<Renderer>().enabled);
        }
        Assert.Empty(Projectiles());
    }

    [Fact]
    public void AHitOnAnotherColourLeavesASphereOfItsColourInTheEmptyCellBelow()
    {
        Run(1);
        // Of four colours at most two are excluded, so First always finds one.
        int type = Enumerable.Range(1, 4).First(t => t != Spheres()[(7, 1)].State && t != Spheres()[(8, 1)].State);
        Fire(type);
        Sphere below = Spheres()[(7, 0)];
        Assert.Equal(type, below.State);
        Assert.True(below.GetComponent<Renderer>().enabled);
        Assert.Same(Materials()[type], below.GetComponent<Renderer>().material);
        Assert.DoesNotContain(Spheres().Values, s => s != below && s.State != 0 && s.ClusterNum == below.ClusterNum);
        Assert.Empty(Projectiles());

        // One that sticks beside a sphere of its colour joins its cluster, and they break together.
        Fire(type, 1.2f);
        Assert.Equal(type, Spheres()[(8, 0)].State);
        Fire(type);
        Assert.Equal(new[] { 0, 0 }, new[] { below.State, Spheres()[(8, 0)].State });

        // One fired between two columns still hits.
        Fire(type, 0.6f);
        Assert.Empty(Projectiles());
    }

    // The error paths that the scripts check.

    [Fact]
    public void SpaceWithNothingLoadedDoesNothing()
    {
        Run(30, KeyCode.Space);
        Assert.Empty(Projectiles());
        // Space held before anything loaded is not kept: the projectile that loads later stays at
        // the launcher.
        Run(35);
        Assert.Equal(-4f, Projectiles().Single().transform.position.y);
    }

    [Fact]
    public void AHitOnTheBottomRowPlacesNothing()
    {
        Run(1);
        // State % 4 + 1 gives another colour in 1 to 4, as 4 gives 1; the second shot's colour
        // differs again from the first.
        int type = Spheres()[(7, 1)].State % 4 + 1;
        Fire(type);
        // Both state lists follow the scene's order, which holds while no sphere is added or
        // removed.
        int[] before = Spheres().Values.Select(s => s.State).ToArray();
        Fire(type % 4 + 1);
        Assert.Equal(before, Spheres().Values.Select(s => s.State));
        Assert.Empty(Projectiles());
    }
}
