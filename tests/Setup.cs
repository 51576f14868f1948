// Shared setup: each test starts from the scene that play/ builds, with no test running beside it.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

public abstract class Game
{
    /// <summary>
    /// xUnit makes a new instance for every test, so each test gets a fresh scene.
    /// </summary>
    protected readonly Scene scene = Scene.Build();
    protected GameManager gm => scene.gameManager;
    protected GameObject player => gm.player;
    protected AudioSource music => gm.GetComponent<AudioSource>();

    protected void Run(float seconds) => scene.Run(seconds);
    protected void Frame() => scene.Run(1 / 60f);
    protected static List<GameObject> Live(string name) => Engine.Live().Where(g => g.name == name).ToList();
    /// <summary>
    /// This divides by the length, so a zero vector gives no usable direction.
    /// </summary>
    protected static Vector3 Direction(Vector3 v) => v * (1 / Vector3.Distance(v, Vector3.zero));
    protected static bool Near(Vector3 a, Vector3 b, float within = 0.01f) => Vector3.Distance(a, b) < within;

    /// <summary>
    /// Null entries are skipped, because a null entry ends the spawn table.
    /// </summary>
    protected GameObject Prefab(string name) => gm.correspondingObject.First(prefab => prefab != null && prefab.name == name);

    /// <summary>
    /// Each copy keeps the prefab's own rotation.
    /// </summary>
    protected GameObject Spawn(GameObject prefab, Vector3 at) => UnityEngine.Object.Instantiate(prefab, at, prefab.transform.rotation);
    protected GameObject Spawn(string name, Vector3 at) => Spawn(Prefab(name), at);

    // Player bullets placed to meet the target in the next frame (they fly 100/60 units a frame).
    protected List<GameObject> Shoot(GameObject target, int count = 1)
        => Enumerable.Range(0, count).Select(_ => Spawn(gm.pc.bulletPrefab, target.transform.position - Vector3.forward * (100 / 60f))).ToList();
}
