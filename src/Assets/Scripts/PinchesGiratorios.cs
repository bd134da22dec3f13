using UnityEngine;

public class PinchesGiratorios : MonoBehaviour
{
    public Transform pivot;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Follows pivot's position each frame but not its rotation; pivot must be assigned.
        transform.position = pivot.position;
    }
}
