/*
 * Calls one GameManager step on start, chosen by its flags: neither set prepares light speed,
 * starter launches it, and starter2 alone shows the end screens.
 */
using UnityEngine;

public class Stopper : MonoBehaviour
{
    public bool starter;
    public bool starter2;
    // Start is called before the first frame update
    void Start()
    {
        if (!starter && !starter2)
            GameManager.instance.PrepareLightSpeed();
        else if (starter == true)
            GameManager.instance.LightSpeedGo();
        else if (starter2 == true)
            GameManager.instance.EndScreens();
    }
}
