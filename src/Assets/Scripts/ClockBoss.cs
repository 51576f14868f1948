/*
 * Controls a clock boss that turns in steps, fires its number children in timed volleys and spins
 * its heart like a second hand. Start caches children by fixed index 13 to 15, and the player by
 * name. It then starts Turn, TickDown and the first ShootNumbers volley. Each Turn starts another
 * volley, and the array amountOfNumbersToShoot gives the volley sizes in order. vanishTimer counts
 * down in Update, and after it reaches zero the next bullet hit destroys the boss.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ClockBoss : MonoBehaviour
{
    public float turnTimer = 5;
    public float vanishTimer = 29;

    GameObject pupils;
    public Vector3 pupilStartPos;
    GameObject eyes;

    public GameObject[] numbers;
    public int numberIndex;
    int shootNumberIndex;
    /// <summary>
    /// Volley sizes by volley number. Six volleys fire 1+2+1+2+3+3 = 12 numbers, taken from numbers
    /// in order through numberIndex.
    /// </summary>
    int[] amountOfNumbersToShoot = { 1, 2, 1,  2, 3, 3 };

    public int healthPoints = 250;

    GameObject heart;
    GameObject player;

    public int scoreIndex = 5;

    public GameObject splashFX;
    int hitCount;
    // Start is called before the first frame update
    void Start()
    {
        pupils = gameObject.transform.GetChild(14).gameObject;
        eyes = gameObject.transform.GetChild(13).gameObject;
        heart = gameObject.transform.GetChild(15).gameObject;
        player = GameObject.Find("Player");
        StartCoroutine(Turn());
        StartCoroutine(ShootNumbers());
        StartCoroutine(TickDown());
    }

    // Update is called once per frame
    void Update()
    {
        PupilMovement();
        vanishTimer -= Time.deltaTime;
    }
    public IEnumerator Turn()
    {
        yield return new WaitForSeconds(turnTimer);
        // Eyes and pupils are unparented so the 30-degree body turn leaves them in place.
        pupils.transform.parent = null;
        eyes.transform.parent = null;
        gameObject.transform.Rotate(0, 30, 0);
        StartCoroutine(ShootNumbers());
        StartCoroutine(Turn());
        // Checked after the volley is started. Once five volleys have completed, this turn adds
        // another 90 degrees.
        if(shootNumberIndex ==5)
        {
            transform.Rotate(0, 90, 0);
        }
    }

    public IEnumerator TickDown()
    {
        yield return new WaitForSeconds(1);
        // Detached from the body so it turns only by these ticks. 6 degrees a second gives a full
        // turn in 60 s.
        heart.transform.parent = null;
        heart.transform.Rotate(0, 6, 0);
        StartCoroutine(TickDown());
    }

    void PupilMovement()
    {
        // The pupils follow the player's x only while it lies strictly between -0.35 and 0.35.
        // Outside that range they stay where they last were.
        if (player.transform.position.x > -0.35f)
        {
            if(player.transform.position.x <0.35f)
            {
                pupils.transform.position = new Vector3(player.transform.position.x, 0, 13);
            }
        }
    }

    IEnumerator ShootNumbers()
    {
        for (int i = 0; i < amountOfNumbersToShoot[shootNumberIndex]; i++)
        {
            yield return new WaitForSeconds(1);
            numbers[numberIndex].GetComponent<NumberShot>().Activate();
            // The tag makes the number count as an enemy for other scripts' Hostile checks.
            numbers[numberIndex].tag = "Hostile";
            numberIndex++;
        }
        shootNumberIndex++;
    }

    public void OnTriggerEnter(Collider other)
    {
        if(other.CompareTag("Bullet"))
        {
            // healthPoints is decremented here, but the kill below depends only on vanishTimer.
            healthPoints--;
            hitCount++;
            Destroy(other.gameObject);
            // The hit flash plays once per eight bullet hits.
            if(hitCount>=8)
            {
                hitCount = 0;
                StartCoroutine(HitBlink());
            }
            Instantiate(splashFX, other.transform.position, splashFX.transform.rotation);
            if(vanishTimer<=0)
            {
                Instantiate(GameManager.instance.bubblePrefab, transform.position, GameManager.instance.bubblePrefab.transform.rotation);
                Destroy(heart);
                GameManager.instance.AddScore(scoreIndex, gameObject.transform);
                Destroy(gameObject);
            }
        }
    }

    IEnumerator HitBlink()
    {
        // The 0.4 s flash alternates dark red and white on the first child's sprite.
        transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>().color = new Color(0.5f, 0, 0, 1);
        yield return new WaitForSeconds(0.1f);
        transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>().color = Color.white;
        yield return new WaitForSeconds(0.1f);
        transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>().color = new Color(0.5f, 0, 0, 1);
        yield return new WaitForSeconds(0.1f);
        transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>().color = Color.white;
        yield return new WaitForSeconds(0.1f);
    }
}
