using UnityEngine;

public class Tapita : MonoBehaviour
{
    private Player player;

    private Vector3 posicionInicial;

    // Start is called before the first frame update
    void Start()
    {
        player = FindObjectOfType<Player>();
        posicionInicial = transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        // Shared flag: every Tapita hides while the player holds one and returns on death or level
        // change.
        if (player.tapitaRecogida)
        {
            Esconder();
        }
        else
        {
            Revelar();
        }
    }

    void Revelar()
    {
        transform.position = posicionInicial;
    }

    void Esconder()
    {
        // Hidden by moving to y 50 rather than deactivating, so Update keeps running.
        transform.position = new Vector3(transform.position.x,50,transform.position.z);
    }
}
