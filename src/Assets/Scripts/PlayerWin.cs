/*
 * After the player enters a "FinalJuego" trigger, each Space press shows the next dialogue line in
 * the box, and the press after the last line loads scene 0.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class PlayerWin : MonoBehaviour
{
    private bool winned;

    private int indexDialogos;

    public GameObject cajaDialogos;

    public Text dialogo;

    // Start is called before the first frame update
    void Start()
    {
        dialogos[0] = "Fue demasiado el tiempo en ese refugio, necesitaba salir";
        dialogos[1] = "Entiendo lo que tuviste que pasar por mi pero...";
        dialogos[2] = "Creo que es momento de separarse";
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.tag == "FinalJuego")
        {
            winned = true;
        }
    }

    private void Update()
    {
        

        if (Input.GetKeyDown(KeyCode.Space) && winned)
        {
            

            // Only slots 0 to 2 of the 20-slot array are filled, so this bound keeps reads on set
            // lines.
            if (indexDialogos < 3)
            {

                MostrarDialogos();
            }
            else
            {
                SceneManager.LoadScene(0);
            }
        }
    }

    void MostrarDialogos()
    {
        cajaDialogos.SetActive(true);
        Debug.Log(dialogos[indexDialogos]);
        dialogo.text = dialogos[indexDialogos];
        indexDialogos++;
    }

    private string[] dialogos = new string[20];


}
