/*
 * Moves a fairy pickup toward the player with physics forces and fades it out. Touching it
 * restores one health segment, or scores points when health is full. Heal marks it to vanish after
 * 10 s, and Update then lowers its alpha until it is destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FairyBehaviour : MonoBehaviour
{
    Rigidbody rb;
    public float speed = 30;
    bool vanish;
    float vanishCount =1;
    public GameObject bubbleFXred;
    // Start is called before the first frame update
    void Start()
    {
        rb = gameObject.GetComponent<Rigidbody>();

        StartCoroutine(Heal());
    }

    // Update is called once per frame
    void Update()
    {
        Vector3 dir = GameManager.instance.player.transform.position - transform.position;

        // dir is not normalized, so the pull grows with distance from the player.
        rb.AddForce(dir * speed * Time.deltaTime *10);

        // The sprite is flipped while the player is to the right.
        if(dir.x>0)
        {
            GetComponentInChildren<SpriteRenderer>().flipX = true;
        }
        else
        {
            GetComponentInChildren<SpriteRenderer>().flipX = false;
        }

        if (vanish == true)
        {
            // Alpha falls by 0.1 a second from 1, so vanishing takes about 10 s.
            vanishCount -= Time.deltaTime*0.1f;
            transform.GetChild(0).GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, vanishCount);
            if(vanishCount<0)
            {
                Destroy(gameObject);
            }
        }
    }

    public IEnumerator Heal()
    {
        yield return new WaitForSeconds(10);
        vanish = true;
    }

    private void OnTriggerEnter(Collider other)
    {
        if(other.CompareTag("Player") && GameManager.playerHP <3)
        {
            GameManager.playerHP += 1;
            // After the increment, playerHP-1 is the newly restored slot. Going from 2 to 3
            // re-enables healthBar[2] and its first child.
            GameManager.instance.healthBar[GameManager.playerHP-1].SetActive(true);
            GameManager.instance.healthBar[GameManager.playerHP - 1].transform.GetChild(0).gameObject.SetActive(true);
            Instantiate(bubbleFXred, transform.position, bubbleFXred.transform.rotation);
            vanish = true;
        }
        // Because a heal sets vanish, the score branch cannot also fire on that same contact.
        if (other.CompareTag("Player") && GameManager.playerHP >= 3 && vanish==false)
        {
            // Index 4 is worth 50 with the default scores table.
            GameManager.instance.AddScore(4, gameObject.transform);
            vanish = true;
            GetComponent<BoxCollider>().enabled = false;
        }
    }
}
