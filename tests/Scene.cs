/*
 * Gives each test a fresh engine, random seed 7 and its own temporary working folder, and on
 * disposal restores the old folder, deletes the temporary tree and fails the test on any logged
 * error unless allowErrors is set. Static helpers build objects, tap buttons across frames and
 * assemble a dungeon generator from registered room prefabs. Parallel test runs are turned off
 * because the engine, input and current directory are shared by every test.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts on a fresh engine, seeded, in its own working folder; helpers build
/// GameObjects as the editor would.
/// </summary>
public abstract class Scene : IDisposable
{
    protected readonly string folder;
    readonly string previous = Environment.CurrentDirectory;

    protected Scene()
    {
        Engine.Reset();
        UnityEngine.Random.seed = 7;
        // The folder is "run" inside a uniquely named parent, and Dispose deletes that parent, so
        // nothing is left behind.
        folder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"), "run");
        Directory.CreateDirectory(folder);
        Environment.CurrentDirectory = folder;
    }

    /// <summary>Set by a test that expects the game to log an error.</summary>
    protected bool allowErrors;

    /// <summary>Any exception or missing receiver that the engine logged fails the test.</summary>
    public void Dispose()
    {
        // Errors are copied first, so the folder is restored and deleted before the assertion can
        // throw.
        var errors = Debug.errors.ToArray();
        Environment.CurrentDirectory = previous;
        Directory.Delete(Path.GetDirectoryName(folder), true);
        if (!allowErrors) Assert.True(errors.Length == 0, string.Join("\n", errors));
    }

    public static GameObject Make(string name, Transform parent = null, params Type[] components)
    {
        var go = new GameObject(name);
        if (parent != null)
        {
            go.transform.parent = parent;
            // Resetting the local pose puts the child at its parent's origin, whatever the
            // parent's world position.
            go.transform.localPosition = Vector3.zero;
            go.transform.localRotation = Quaternion.identity;
        }
        foreach (var t in components) go.AddComponent(t);
        return go;
    }

    public static T Add<T>(GameObject go, Action<T> set = null) where T : Component
    {
        var c = go.AddComponent<T>();
        if (set != null) set(c);
        return c;
    }

    public static void Tap(string button)
    {
        // The button is held for one frame, then released for a second frame so the release is
        // seen too.
        Input.SetButton(button, true);
        Engine.Frame();
        Input.SetButton(button, false);
        Engine.Frame();
    }

    /// <summary>Dungeon room prefabs: straight, turn, junction (its walls ProcgenSubtractors), side, end, filler.</summary>
    public static Generator_dungeon DungeonGenerator(GameObject on)
    {
        var gen = on.AddComponent<Generator_dungeon>();
        gen.turtlePrefab = Engine.Prefab("turtle");
        gen.chunkPrefabs = new[] { Room("chunk_straight") };
        gen.turnChunkPrefabs = new[] { Room("chunk_turn") };
        var junction = Room("chunk_junction");
        // Each junction gets two walls, at -90 and 90, and each wall has a "bricks" child.
        foreach (float side in new[] { -90f, 90f })
        {
            var wall = Make("wall_" + side, junction.transform);
            wall.AddComponent<ProcgenSubtractor>().requiredInput = side;
            Make("bricks", wall.transform);
        }
        gen.junctionChunkPrefabs = new[] { junction };
        gen.sideChunkPrefabs = new[] { Room("chunk_side") };
        gen.endChunkPrefab = Room("chunk_end");
        gen.emptyChunkPrefab = Engine.Prefab("chunk_empty");
        gen.mainRooms = 6;
        gen.bigRooms = 2;
        return gen;
    }

    static GameObject Room(string name)
    {
        var room = Engine.Prefab(name);
        // Registering under this path lets lookups by "Chunks/dungeon/" plus the name find this
        // same prefab.
        Resources.Register("Chunks/dungeon/" + name, room);
        return room;
    }
}
