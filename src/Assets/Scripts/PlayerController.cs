/*
 * Moves the player each frame toward the first touch, or the mouse when there is no touch,
 * projected to y = 0 through a shared TargetPos object found in Start. A hostile trigger contact
 * starts a blink coroutine that reports the hit to GameManager and ignores further hits until it
 * ends. Shoot spawns bullets on request.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerController : MonoBehaviour
{
    public Transform targetPos;
    public GameObject bulletPrefab;
    private SpriteRenderer sprite;
    private Color startColor;
    public bool vurnerable = true;
    public float moveSpeed = 0.3f;
    // Start is called before the first frame update
    void Start()
    {
        targetPos = GameObject.Find("TargetPos").transform;
        targetPos.position = new Vector3(transform.position.x, transform.position.y, transform.position.z);
        // The sprite is on the first child, and its original colour is kept so the blink can
        // restore it.
        sprite = transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>();
        startColor = sprite.color;
    }

    // Update is called once per frame
    void Update()
    {
        Move();
    }

    public void Move()
    {
        if (!GameManager.instance.paused)
        {
            if(Input.touchCount > 0)
            {
                // A z of 11 is the distance from the camera at which the screen point is converted
                // to world space.
                Vector3 touchpos = new Vector3(Input.GetTouch(0).position.x, Input.GetTouch(0).position.y, 11);
                touchpos = Camera.main.ScreenToWorldPoint(touchpos);
                // Zeroing y keeps the target at height zero, so MoveTowards also pulls the player
                // to that plane.
                touchpos.y = 0;
                targetPos.transform.position = touchpos;
                // This moves at most moveSpeed units per frame. From x 0 toward a target at x 1
                // with 0.3, the player is at 0.3, 0.6, 0.9, then 1.
                gameObject.transform.position = Vector3.MoveTowards(transform.position, targetPos.position,
                    moveSpeed);
            } else
            {
                Vector3 pos = new Vector3(Input.mousePosition.x, Input.mousePosition.y, 11);
                pos = Camera.main.ScreenToWorldPoint(pos);
                pos.y = 0;
                targetPos.transform.position = pos;
                gameObject.transform.position = Vector3.MoveTowards(transform.position, targetPos.position,
                    moveSpeed);
            }
        }
    }

    public void Shoot(bool supersize)
    {
        var bullet = Instantiate(bulletPrefab, transform.position, bulletPrefab.transform.rotation);
        if (supersize)
            bullet.transform.localScale *= 2;
    }

    public void OnTriggerEnter(Collider other)
    {
        // The vurnerable flag stops overlapping hits from restarting the blink while one is
        // running.
        if (other.CompareTag("Hostile") && vurnerable)
        {
            StartCoroutine(HitInvincibility());
        }
    }

    public IEnumerator HitInvincibility()
    {
        Debug.Log("Started Invincibility");
        GameManager.instance.PlayerHit();
        vurnerable = false;
        sprite.color = Color.red;
        // Eight 0.2 s waits give 1.6 s of red and white flashing before hits count again.
        yield return new WaitForSeconds(.2f);
        sprite.color = Color.white;
        yield return new WaitForSeconds(.2f);
        sprite.color = Color.red;
        yield return new WaitForSeconds(.2f);
        sprite.color = Color.white;
        yield return new WaitForSeconds(.2f);
        sprite.color = Color.red;
        yield return new WaitForSeconds(.2f);
        sprite.color = Color.white;
        yield return new WaitForSeconds(.2f);
        sprite.color = Color.red;
        yield return new WaitForSeconds(.2f);
        sprite.color = Color.white;
        yield return new WaitForSeconds(.2f);
        sprite.color = startColor;
        vurnerable = true;
        if (GameManager.playerHP <= 0)
            StartCoroutine(HitInvincibility());
    }
}
