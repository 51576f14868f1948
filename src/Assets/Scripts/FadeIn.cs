/*
 * Fades a white-tinted sprite in or out at fadeSpeed alpha per second, and destroys it once alpha
 * is at or below zero. When setTimer is set, Timer switches it to fading out after timer seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FadeIn : MonoBehaviour
{
    SpriteRenderer sR;
    float alphaAmount;
    public bool fadeOut;
    public bool setTimer;

    public float fadeSpeed = 0.5f;

    public bool active = true;

    public float timer = 5;
    void Start()
    {
        sR = gameObject.GetComponent<SpriteRenderer>();
        if(setTimer)
        {
            StartCoroutine(Timer());
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Fading in stops just above alpha 1, about 2 s at the default fadeSpeed 0.5.
        if(active==true)
        {
            if (alphaAmount <= 1 && fadeOut == false)
            {
                alphaAmount += Time.deltaTime * fadeSpeed;
                sR.color = new Color(1, 1, 1, alphaAmount);
            }
            if (fadeOut == true && alphaAmount >= 0)
            {
                alphaAmount -= Time.deltaTime * fadeSpeed;
                sR.color = new Color(1, 1, 1, alphaAmount);
            }
        }

        // alphaAmount starts at 0, so an object that is not active, or gets zero deltaTime, on its
        // first frame is destroyed at once.
        if(alphaAmount <= 0)
        {
            Destroy(gameObject);
        }
    }
    public void Activate(bool fadeIn)
    {
        // Activate(true) sets active only and leaves an earlier fadeOut in place.
        if(fadeIn)
        {
            active = true;
        }
        else
        {
            active = true;
            fadeOut = true;
        }
    }

    public IEnumerator Timer()
    {
        yield return new WaitForSeconds(timer);
        Activate(false);
    }
}
