using UnityEngine;

public class SelfDestruct : MonoBehaviour
{
    public float timer = 0f;
    // Update is called once per frame
    void Update()
    {
        // With the default timer of 0, the object is destroyed on its first Update.
        timer -= Time.deltaTime;
        if(timer <= 0f)
            Destroy(gameObject);
    }
}
