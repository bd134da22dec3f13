/*
 * Once RomperPlataforma is called, the platform hides 0.5 seconds later and reappears 1.5 seconds
 * after that.
 */
using UnityEngine;

public class PlataformaRompible : MonoBehaviour
{
    public void RomperPlataforma()
    {
        Invoke("Ocultar", 0.5f);
    }

    public void Ocultar()
    {
        Invoke("Revelar", 1.5f);
        gameObject.SetActive(false);
    }

    public void Revelar()
    {
        gameObject.SetActive(true);
    }
}
