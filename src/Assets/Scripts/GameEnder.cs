/*
 * Fades a sprite in at 0.25 alpha per second and quits the application once alpha reaches 1, after
 * about 4 s.
 */
using UnityEngine;

public class GameEnder : MonoBehaviour
{
    public float alphaValue;

    public void Update()
    {
        alphaValue += Time.deltaTime * 0.25f;
        GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, alphaValue);
        if(alphaValue >=1)
        {
            Application.Quit();
        }
    }
}
