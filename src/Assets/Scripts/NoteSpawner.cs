/*
 * Spawns a note prefab every spawnInterval seconds at this position, each given a random z
 * rotation. It destroys itself after lifeTime seconds, which also ends the spawning loop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NoteSpawner : MonoBehaviour
{
    public GameObject notePrefab;

    public float spawnInterval = 0.25f;
    public float lifeTime = 5;

    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(Spawning());
        StartCoroutine(DeathTimer());
    }

    public IEnumerator Spawning()
    {
        yield return new WaitForSeconds(spawnInterval);
        var newNote = Instantiate(notePrefab, transform.position, gameObject.transform.rotation);
        // The int Range excludes its upper bound, so the added tilt is 0 to 89 degrees.
        newNote.transform.Rotate(0, 0, Random.Range(0, 90));
        StartCoroutine(Spawning());
    }

    public IEnumerator DeathTimer()
    {
        yield return new WaitForSeconds(lifeTime);
        Destroy(gameObject);
    }
}
