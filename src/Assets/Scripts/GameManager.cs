/*
 * Central game controller reached through the static instance, which Start sets. Each frame it
 * spawns song-timed objects, scrolls and glosses the background, and reads cheat keys. Music
 * position drives spawning. ClipManagement compares AudioSource.timeSamples with a per-platform
 * table and spawns correspondingObject entries in order. ShootRoutine makes the player fire in
 * four-shot cycles until playerHP reaches 0. Player health lives in the static playerHP and is
 * shown by healthBar, whose segment i stands for HP i+1.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
    [HideInInspector]
    public GameObject player;
    [HideInInspector]
    public PlayerController pc;
    public GameObject backGroundObject;
    public GameObject bubblePrefab;
    AudioSource aS;

    [HideInInspector]
    public static GameManager instance;

    /// <summary>
    /// Points per scoreIndex used by AddScore. Index 3 is worth 30, for example.
    /// </summary>
    public int[] scores = new int[] { 0, 10, 20, 30, 50, 100 };

    public float shootingInterval;
    public float backgroundScrollSpeed = 0.5f;

    float metallicGloss;

    /// <summary>
    /// Sample thresholds, one table per platform, index-aligned with correspondingObject.
    /// </summary>
    public int[] ANDROIDSamplePositions = new int[30];
    public int[] WEBGLSamplePositions = new int[30];
    public GameObject[] correspondingObject = new GameObject[30];

    /// <summary>
    /// RandomSelector only returns indices 0 to 2.
    /// </summary>
    public Vector3[] spawnPositions = new Vector3[3];

    public GameObject restartButton;
    public GameObject quitButton;
    public bool paused;
    public GameObject pauseButton;
    public GameObject continueButton;

    private bool brightening = true;

    public bool forAndroid;

    private int sampleIndex;
    public GameObject tonAnSprite;

    public GameObject[] healthBar = new GameObject[3];

    public GameObject[] scoreSprites;
    public int score;
    public Text scoreText;
    private int previousSpawnPosIndex;

    private Coroutine shootRoutine;

    public bool showSamplesLog;
    // Start is called before the first frame update
    void Start()
    {
        instance = this;
        player = GameObject.Find("Player");
        pc = player.GetComponent<PlayerController>();
        aS = gameObject.GetComponent<AudioSource>();
    }
    // Update is called once per frame
    void Update()
    {
        ClipManagement();
        BackgroundMovement();
        CheatManager();
    }

    public void SetupGame()
    {
        playerHP = 3;
        foreach (GameObject segment in healthBar)
        {
            segment.SetActive(true);
        }
        sampleIndex = 0;
    }
    public void OnStartButtonPress(GameObject button)
    {
        shootRoutine = StartCoroutine(ShootRoutine());
        aS.Play();
        button.SetActive(false);
        aS.timeSamples = 0;
        Instantiate(tonAnSprite, transform.position, tonAnSprite.transform.rotation);
    }

    public void ClipManagement()
    {
        if(showSamplesLog)
        {
            Debug.Log("SamplePos" + aS.timeSamples);
        }

        if (forAndroid==true)
        {
            // At most one spawn per frame. A null correspondingObject entry stops spawning at that
            // index.
            if(aS.timeSamples > ANDROIDSamplePositions[sampleIndex] && correspondingObject[sampleIndex]!=null)
            {
                Instantiate(correspondingObject[sampleIndex], spawnPositions[RandomSelector()], correspondingObject[sampleIndex].transform.rotation);
                Debug.Log("Spawned Word");
                sampleIndex++;
            }
        }
        else
        {
            if (aS.timeSamples > WEBGLSamplePositions[sampleIndex] && correspondingObject[sampleIndex] != null)
            {
                Instantiate(correspondingObject[sampleIndex], spawnPositions[RandomSelector()], correspondingObject[sampleIndex].transform.rotation);
                Debug.Log("Spawned Word");
                sampleIndex++;
            }
        }
    }
    public void BackgroundMovement()
    {
        // The offset comes from total elapsed time rather than an accumulated value, so it depends
        // on the current scroll speed alone.
        Vector2 offset = new Vector2(0, Time.time * backgroundScrollSpeed);
        backGroundObject.GetComponent<Renderer>().material.mainTextureOffset = offset;

        // Gloss moves back and forth between 0 and 0.8 at 0.1 a second, taking 8 s each way.
        if(metallicGloss<0.8f && brightening==true)
        {
            metallicGloss += Time.deltaTime * 0.1f;
        }
        if( metallicGloss >0.8f)
        {
            brightening = false;
        }

        if(metallicGloss >0 && brightening == false)
        {
            metallicGloss -= Time.deltaTime * 0.1f;
        }

        if(metallicGloss <= 0)
        {
            brightening = true;
        }
        backGroundObject.GetComponent<Renderer>().material.SetFloat("_Glossiness", metallicGloss);
    }

    public IEnumerator ShootRoutine()
    {
        // HP is checked only at the start of a cycle. Each cycle fires four shots at
        // shootingInterval spacing, and the third passes true.
        if(playerHP>0)
        {
            yield return new WaitForSeconds(shootingInterval);
            pc.Shoot(false);
            yield return new WaitForSeconds(shootingInterval);
            pc.Shoot(false);
            yield return new WaitForSeconds(shootingInterval);
            pc.Shoot(true);
            yield return new WaitForSeconds(shootingInterval);
            pc.Shoot(false);
            // The handle is stored so PrepareLightSpeed and EndScreens can stop the running cycle.
            shootRoutine = StartCoroutine(ShootRoutine());
        }
    }
    /// <summary>
    /// A random walk of plus or minus one that wraps around. From 2, a step up gives 3, which wraps
    /// to 0. From 0, a step down wraps to 2.
    /// </summary>
    public int RandomSelector()
    {
        if(Random.value<0.5f)
        {
            previousSpawnPosIndex++;
        }
        else
        {
            previousSpawnPosIndex--;
        }

        if(previousSpawnPosIndex <0)
        {
            previousSpawnPosIndex = 2;
        }
        if(previousSpawnPosIndex >2)
        {
            previousSpawnPosIndex = 0;
        }
        return previousSpawnPosIndex;
    }

    
    /// <summary>
    /// Static, so it outlives restarts. SetupGame resets it to 3.
    /// </summary>
    public static int playerHP = 3;

    public void PlayerHit()
    {
        playerHP--;
        if(playerHP>=0 && playerHP <=100)
        {
            // Hides the segment for the HP just lost. Going from 3 to 2 hides healthBar[2].
            healthBar[playerHP].SetActive(false);
        }
        if(playerHP <=0)
        {
            aS.Stop();
            restartButton.SetActive(true);
            quitButton.SetActive(true);
        }
    }

    public void OnRestartButtonPress(GameObject restartButton)
    {
        // Start is re-run to fetch player, controller and audio again before the reset.
        Start();
        quitButton.SetActive(false);
        SetupGame();
        OnStartButtonPress(restartButton);

        // Every object tagged Hostile is cleared, including fired clock numbers.
        GameObject[] enemies = GameObject.FindGameObjectsWithTag("Hostile");
        score = 0;
        scoreText.text = " ";
        foreach (GameObject enemy in enemies)
        {
            Destroy(enemy);
        }

    }

    public void OnQuitButtonPress()
    {
        Application.Quit();
    }

    public void PrepareLightSpeed()
    {
        GameObject[] bullets = GameObject.FindGameObjectsWithTag("Bullet");
        foreach (GameObject bullet in bullets)
        {
            Destroy(bullet);
        }
        StopCoroutine(shootRoutine);
        backgroundScrollSpeed = 0.04f;
    }
    public void LightSpeedGo()
    {
        StartCoroutine(ShootRoutine());
        backgroundScrollSpeed = 5;
    }
    public void EndScreens()
    {
        backgroundScrollSpeed = 0.2f;
        StopCoroutine(shootRoutine);
    }

    public void CheatManager()
    {
        // The "o" key seeks the music to the next spawn threshold, and "p" jumps to entry 32.
        if (Input.GetKeyDown("o"))
        {
            if(forAndroid==true)
            {
                aS.timeSamples = ANDROIDSamplePositions[sampleIndex];
            }
            else
            {
                aS.timeSamples = WEBGLSamplePositions[sampleIndex];
            }
        }
        if (Input.GetKeyDown("p"))
        {
            sampleIndex = 32;
            if (forAndroid == true)
            {
                aS.timeSamples = ANDROIDSamplePositions[sampleIndex];
            }
            else
            {
                aS.timeSamples = WEBGLSamplePositions[sampleIndex];
            }
        }
        if (Input.GetKeyDown("l"))
        {
            playerHP = 1000;
        }
    }

    public void PauseButton()
    {
        if(paused==false)
        {
            paused = true;
            pauseButton.SetActive(false);
            continueButton.SetActive(true);
            // A timeScale of 0 stalls WaitForSeconds coroutines and deltaTime motion as well as
            // the audio.
            Time.timeScale = 0;
            aS.Pause();

        }
        else
        {
            paused = false;
            continueButton.SetActive(false);
            pauseButton.SetActive(true);
            Time.timeScale = 1;
            aS.Play();
        }
    }
    public void AddScore(int scoreIndex, Transform location)
    {
        // scoreIndex must be valid in both scores and scoreSprites.
        score += scores[scoreIndex];
        scoreText.text = score.ToString();
        Instantiate(scoreSprites[scoreIndex],location.position, scoreSprites[scoreIndex].transform.rotation);
    }
}
