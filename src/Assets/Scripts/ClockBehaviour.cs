/*
 * Runs a clock enemy that ticks on a fixed interval, fades in, takes hits and expires after a set
 * number of ticks. Start launches two self-restarting coroutines: TickDown rotates and counts
 * ticks, and Blinking pulses the heart sprite. Update raises fadeAmount each frame and turns on
 * the colliders once the fade is over. Hits and the final time-out both destroy the parent object,
 * so the clock has to sit under a parent.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ClockBehaviour : MonoBehaviour
{
    public GameObject splashPrefab;

    public float tickInterval = 1;
    public int tickDistance = -6;
    public int timeCount;

    public int hp = 25;
    public int timeLimit = 20;

    GameObject heart;

    float fadeAmount;
    public bool fadeInFadeOut = true;

    public Vector3 desiredPos;

    public int scoreIndex = 4;
    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(TickDown());
        // A zero vector means "keep the placed position"; any other value moves the whole parent
        // there.
        if (desiredPos != Vector3.zero)
        {
            transform.parent.transform.position = desiredPos;
        }

        // A global name lookup, so it finds the first object in the scene called "middlepart".
        heart = GameObject.Find("middlepart");
        StartCoroutine(Blinking());
    }

    public void Update()
    {
        // fadeAmount reaches 0.5 after half a tick. With tickInterval 1, the sprites fade for 0.5
        // s.
        fadeAmount += Time.deltaTime / tickInterval;
        if(fadeInFadeOut==true && fadeAmount <0.5f)
        {
            gameObject.transform.parent.transform.GetChild(0).GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, fadeAmount);
            // This sprite's alpha is doubled so it reaches full opacity at the same moment the
            // parent sprite reaches 0.5.
            gameObject.transform.GetChild(0).transform.GetChild(0).GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, fadeAmount*2);
        }
        else
        {
            // Colliders stay in their initial state until the fade ends. They are then re-enabled
            // every frame, and at once if fadeInFadeOut is false.
            transform.GetChild(0).GetComponent<BoxCollider>().enabled = true;
            gameObject.GetComponent<CapsuleCollider>().enabled = true;
        }
    }

    public IEnumerator TickDown()
    {
        yield return new WaitForSeconds(tickInterval);
        transform.Rotate(0, tickDistance, 0);
        timeCount++;
        // With timeLimit 20 and tickInterval 1, timeCount passes the limit on the 21st tick, about
        // 21 s in.
        if(timeCount > timeLimit)
        {
            if (transform.parent != null)
            {
                Destroy(transform.parent.gameObject);
            }
            else
            {
                Destroy(gameObject);
            }
        }

        StartCoroutine(TickDown());
    }

    private void OnTriggerEnter(Collider other)
    {
        // Anything but the player is destroyed with a splash, yet hp drops on every trigger,
        // including player contact.
        if(!other.CompareTag("Player"))
        {
            Instantiate(splashPrefab, other.gameObject.transform.position, splashPrefab.transform.rotation);
            Destroy(other.gameObject);
        }
        hp--;
        if(hp<=0)
        {
            Instantiate(GameManager.instance.bubblePrefab, transform.position, GameManager.instance.bubblePrefab.transform.rotation);
            Instantiate(GameManager.instance.bubblePrefab, transform.GetChild(0).transform.position, GameManager.instance.bubblePrefab.transform.rotation);
            GameManager.instance.AddScore(scoreIndex, gameObject.transform);
            Destroy(transform.parent.gameObject);
        }
    }

    IEnumerator Blinking()
    {
        heart.GetComponent<SpriteRenderer>().color = Color.red;
        yield return new WaitForSeconds(0.5f);
        heart.GetComponent<SpriteRenderer>().color = Color.white;
        yield return new WaitForSeconds(0.5f);
        // Red and white half a second each gives a one-second heartbeat.
        StartCoroutine(Blinking());

    }
}
