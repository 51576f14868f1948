/*
 * Runs a short-lived turret that faces the player every frame. After 2 s it fires one bullet aimed
 * at the player and then shifts 5 units to its own right. It destroys itself 2 s later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GunBehaviour : MonoBehaviour
{
    public GameObject bulletPrefab;

    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(TakeAim());

    }

    // Update is called once per frame
    void Update()
    {
        transform.LookAt(GameManager.instance.player.transform);
    }

    public IEnumerator TakeAim()
    {
        yield return new WaitForSeconds(2);
        var bullet = Instantiate(bulletPrefab, transform.position, bulletPrefab.transform.rotation);
        // The bullet is aimed here, so its forward movement carries it toward the player's
        // position at the time of firing.
        bullet.transform.LookAt(GameManager.instance.player.transform);
        transform.Translate(Vector3.right * 5);
        yield return new WaitForSeconds(2);
        Destroy(gameObject);
    }
}
