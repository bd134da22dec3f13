using UnityEngine;

public class ScrollParallax : MonoBehaviour
{
    public float velocidadX;
    public float velocidadY;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Offset is time times speed, e.g. 0.1 at 10 s gives offset 1, one full texture wrap.
        GetComponent<Renderer>().material.mainTextureOffset = new Vector2(Time.time * velocidadX, Time.time * velocidadY);
    }
}
