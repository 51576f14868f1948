/*
 * Drives an enemy that flies forward while steering toward the player, and after a delay splits
 * into two child prefabs. Update does the moving and turning, and removes the enemy once hp is
 * gone. The SplitUp coroutine, started once in Start, swaps the enemy for its two children.
 * OnTriggerEnter takes one hp per foreign collider it touches.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BamSplitBehaviour : MonoBehaviour
{
    public GameObject child0;
    public GameObject child1;
    /// <summary>
    /// Filled lazily from GameManager.instance.player in Update rather than in Start.
    /// </summary>
    GameObject target;

    public float splitUpTimer = 1;
    public float speed = 3;
    public int hp =5;
    public int scoreIndex = 1;
    public GameObject splashFX;

    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(SplitUp());
    }

    // Update is called once per frame
    void Update()
    {
        if(target==null)
        {
            target = GameManager.instance.player;
        }
        transform.Translate(Vector3.forward*speed*Time.deltaTime*10);

        Vector3 playerDir = target.transform.position - transform.position;
        // Turns at most speed radians per second toward the player. With speed 3 that is about 172
        // degrees a second, while forward motion runs at speed*10 units a second.
        Vector3 newDir = Vector3.RotateTowards(transform.forward, playerDir, speed * Time.deltaTime, 3);
        transform.rotation = Quaternion.LookRotation(newDir);

        // Death is only checked when child0 is null, so only a final-generation piece with no
        // child prefab can be killed by hp.
        if(hp<=0 && child0==null)
        {
            Instantiate(GameManager.instance.bubblePrefab, transform.position, GameManager.instance.bubblePrefab.transform.rotation);
            GameManager.instance.AddScore(scoreIndex, gameObject.transform);
            Destroy(gameObject);
        }
    }

    public IEnumerator SplitUp()
    {
        yield return new WaitForSeconds(splitUpTimer);
        // Splitting needs both child prefabs. Both copies start from child0's rotation and are
        // then turned 45 degrees left and right.
        if (child0 != null && child1!=null)
        {
            var obj = Instantiate(child0, transform.position, child0.transform.rotation);
            obj.transform.Rotate(0, -45, 0);
            // Translate works in the new object's local space by default, so this forward vector
            // is applied relative to the child's own rotation.
            obj.transform.Translate(transform.forward * 1);
            var obj2 = Instantiate(child1, transform.position, child0.transform.rotation);
            obj2.transform.Rotate(0, +45, 0);
            obj2.transform.Translate(transform.forward * 1);
            Destroy(gameObject);
        }
        // Runs whether or not a split happened, because Destroy is deferred to the end of the
        // frame.
        Instantiate(GameManager.instance.bubblePrefab, transform.position, GameManager.instance.bubblePrefab.transform.rotation);
    }

    private void OnTriggerEnter(Collider other)
    {
        // Bullets and other non-enemy, non-player colliders cost one hp and are removed.
        if(!other.CompareTag("Hostile") && !other.CompareTag("Player"))
        {
            hp--;
            Instantiate(splashFX, other.transform.position, splashFX.transform.rotation);
            Destroy(other.gameObject);
        }
    }
}
