/*
 * Drops itself 14 units along its local y axis on start. When the player enters its trigger, it
 * spawns a white curtain, calls its FadeIn with false and adds 3 to the score.
 */
using UnityEngine;

public class WarpGate : MonoBehaviour
{
    public GameObject whiteCurtain;
    // Start is called before the first frame update
    void Start()
    {
        transform.Translate(0, -14, 0f);
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            Instantiate(whiteCurtain, transform.position, whiteCurtain.transform.rotation);
            GetComponent<FadeIn>().Activate(false);
            GameManager.instance.AddScore(3, gameObject.transform);
        }
    }
}
