using UnityEngine;
using UnityEngine.SceneManagement;

public class Intro : MonoBehaviour
{
    public AudioSource sonidoTeclaSpace;

    Animator animator;

    // Start is called before the first frame update
    void Start()
    {
        animator = GetComponent<Animator>();
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Space))
        {
            // Each Space press schedules its own load; the 2.5 s delay lets the sound and
            // animation play first.
            Invoke("CargarEscena", 2.5f);
            sonidoTeclaSpace.Play();
            animator.enabled = true;
        }
    }

    void CargarEscena()
    {
        SceneManager.LoadScene(1);
    }
}
