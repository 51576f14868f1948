/*
 * Moves an enemy straight at the player and removes it with a bubble and points once its hp runs
 * out. Each trigger with anything not tagged Hostile costs one hp.
 */
using UnityEngine;

public class MoveTowardsScript : MonoBehaviour
{
    public int hp = 1;
    public int scoreIndex =1;
    public GameObject splashFX;
    // Start is called before the first frame update
    void Start()
    {
       
    }

    // Update is called once per frame
    void Update()
    {
        // The step is 0.1 units per frame scaled by timeScale, so speed depends on frame rate, and
        // pausing stops it.
        transform.position = Vector3.MoveTowards(transform.position, GameManager.instance.player.transform.position, 0.1f * Time.timeScale);
      
        transform.LookAt(GameManager.instance.player.transform.position);

        if(hp<=0)
        {
            Instantiate(GameManager.instance.bubblePrefab, transform.position, GameManager.instance.bubblePrefab.transform.rotation);
            GameManager.instance.AddScore(scoreIndex, gameObject.transform);
            Destroy(gameObject);
        }

    }
    private void OnTriggerEnter(Collider other)
    {
        // Player contact also costs hp but leaves the player in place. Other colliders are
        // destroyed.
        if (!other.CompareTag("Hostile"))
        {
            hp--;
            Instantiate(splashFX, transform.position, splashFX.transform.rotation);
            if (!other.CompareTag("Player"))
            {
                Destroy(other.gameObject);
            }
        }
    }
}
