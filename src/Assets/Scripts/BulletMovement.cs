/*
 * Moves a bullet straight ahead at 10*moveSpeed units a second, which is 100 by default, and
 * deletes it once it is more than 30 units from the player.
 */
using UnityEngine;

public class BulletMovement : MonoBehaviour
{
    public float moveSpeed = 10;
    
    void Update()
    {
        transform.Translate(Vector3.forward * 10 * moveSpeed * Time.deltaTime);

        if (Vector3.Distance(GameManager.instance.player.transform.position, transform.position) > 30)
        {
            Destroy(gameObject);
        }
    }
}
