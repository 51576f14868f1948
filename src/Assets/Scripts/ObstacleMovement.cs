/*
 * Moves an obstacle along its backward axis at 10*moveSpeed units a second and deletes it once it
 * is more than 50 units from the player. Each trigger costs one hp. At zero it leaves a bubble,
 * adds points and is destroyed.
 */
using UnityEngine;

public class ObstacleMovement : MonoBehaviour
{
    public float moveSpeed =3;
    public int hp = 5;
    public GameObject splashPrefab;
    public int scoreIndex;
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Translate uses local space by default, so this world-space backward vector is applied
        // relative to the object's own rotation.
        transform.Translate(-transform.forward * 10 * moveSpeed * Time.deltaTime);

        if(Vector3.Distance(GameManager.instance.player.transform.position, transform.position)>50)
        {
            Destroy(gameObject);
        }
    }

    public void OnTriggerEnter(Collider other)
    {
        // Non-player colliders are destroyed with a splash. hp still drops on every trigger,
        // player contact included.
        if(!other.CompareTag("Player"))
        {
            Instantiate(splashPrefab, other.gameObject.transform.position, splashPrefab.transform.rotation);
            Destroy(other.gameObject);
        }
        hp--;
        if (hp <= 0)
        {
            Instantiate(GameManager.instance.bubblePrefab, transform.position, GameManager.instance.bubblePrefab.transform.rotation);
            // scoreIndex defaults to 0, which is worth 0 points in the default scores table.
            GameManager.instance.AddScore(scoreIndex, gameObject.transform);
            Destroy(gameObject);
        }
    }
}
