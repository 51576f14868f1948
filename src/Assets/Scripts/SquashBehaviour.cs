/*
 * For one second it follows the player and fades in the sprites of its two children. It then stops
 * following and moves child 0 right and child 1 left at a growing speed, destroying itself once
 * they are within 0.2 units.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SquashBehaviour : MonoBehaviour
{
    private float speed = 0f;
    private bool hostile;
    private Color fadeColor = new Color(1, 1, 1, 0);

    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(Countdown());
    }

    // Update is called once per frame
    void Update()
    {
        speed += Time.deltaTime*0.5f;
        // Speed grows by 0.5 per second, so alpha is 1.5 times elapsed time and reaches full
        // opacity after about 0.67 s.
        fadeColor = new Color(1, 1, 1, speed * 3);
        if (hostile)
        {
            transform.GetChild(0).transform.Translate(Vector3.right * speed * Time.timeScale);
            transform.GetChild(1).transform.Translate(Vector3.left * speed * Time.timeScale);
        }
        else
        {
            transform.position = GameObject.Find("Player").transform.position;
            for (int i = 0; i < 2; i++)
            {
                transform.GetChild(i).transform.GetChild(0).
                    GetComponent<SpriteRenderer>().color = fadeColor; 
            }
        }

        if (Vector3.Distance(transform.GetChild(0).transform.position, transform.GetChild(1).transform.position) <= .2f)
            Destroy(gameObject);
    }

    public IEnumerator Countdown()
    {
        yield return new WaitForSeconds(1);
        hostile = true;
        // Resetting speed makes the closing move start from rest.
        speed = 0f;
    }
}
