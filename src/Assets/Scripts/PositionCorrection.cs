using UnityEngine;

public class PositionCorrection : MonoBehaviour
{
    public Vector3 desiredPos;
    // Start is called before the first frame update
    void Start()
    {
        // The object is placed only once, on its first frame. Later movement is not corrected.
        transform.position = desiredPos;
    }
}
