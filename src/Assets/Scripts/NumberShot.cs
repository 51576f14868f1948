/*
 * Animates one of the clock boss's number projectiles. Activate detaches it and starts
 * RotateToShoot. That coroutine spins the number for 1.5 s, then fixes the player's position as a
 * target and sends the number rushing toward it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NumberShot : MonoBehaviour
{
    public bool rotating;
    public bool rushing;
    Vector3 targetPos;

    GameObject player;
    // Start is called before the first frame update
    void Start()
    {
        player = GameObject.Find("Player");
    }

    // Update is called once per frame
    void Update()
    {
        if (rotating)
        {
            transform.Rotate(0, 0, 500 * Time.deltaTime);
        }
        if (rushing)
        {
            // Moves 0.3 units per frame, scaled by timeScale, toward a point fixed at launch, so
            // the number does not home in on the player.
            transform.position = Vector3.MoveTowards(transform.position, targetPos, 0.3f * Time.timeScale);
        }
    }
    public void Activate()
    {
        // Unparented so the boss's later turns no longer move it.
        gameObject.transform.parent = null;
        StartCoroutine(RotateToShoot());
    }

    public IEnumerator RotateToShoot()
    {
        rotating = true;
        yield return new WaitForSeconds(1.5f);
        targetPos = player.transform.position;
        // The SelfDestruct component is only switched on at launch.
        gameObject.GetComponent<SelfDestruct>().enabled = true;
        rushing = true;
    }
}
