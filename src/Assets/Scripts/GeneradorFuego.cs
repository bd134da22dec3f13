using UnityEngine;

public class GeneradorFuego : MonoBehaviour
{
    public float tiempo;
    public GameObject fuego;

    // Start is called before the first frame update
    void Start()
    {
        Invoke("GenerarFuego", tiempo);
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void GenerarFuego()
    {
        Instantiate(fuego, transform.position, Quaternion.identity);
        // Re-arms itself, so a fuego spawns every tiempo seconds, starting tiempo seconds after
        // Start.
        Invoke("GenerarFuego", tiempo);
    }
}
