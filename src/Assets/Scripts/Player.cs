/*
 * Runs a 2D platformer character and level flow. Each frame, horizontal input and Space set the
 * animator flags, sprite facing, velocity, jumps and a time-limited jetpack whose fuel drives a UI
 * fill bar. Collisions reset state: floors refill fuel and break breakable platforms, enemies
 * respawn the player, and goals advance the level after a canvas transition. nivelActual indexes
 * both the player and the camera start arrays, so the two arrays must stay aligned. Triggers
 * attach the player to moving platforms, flag collectibles and freeze the player at the end.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Player : MonoBehaviour
{
    /// <summary>
    /// Only entries 0 to 6 of the start arrays are filled, so 7 to 9 give zero positions and
    /// anything above 9 is out of range.
    /// </summary>
    public int nivelActual;
    //Movimiento
    private Rigidbody2D rb;
    private Animator animator;

    private bool enSuelo;
    /// <summary>
    /// Set only when Space is released in the air, so the jump press itself never fires the
    /// jetpack; a second held press does.
    /// </summary>
    private bool jetpackOn;

    public AudioSource sonidoJetPack;
    public AudioSource sonidoMuerte;
    public AudioSource sonidoSalto;

    public GameObject particulasMuerte;
    public GameObject particulasChapita;
    public GameObject jetpack;

    public GameObject fuego;

    public Image barraJetpack;

    public Transform camara;

    public Animator animatorCanvas;


    //Stats Player
    [Header("Stats del Jugador")]
    public float velocidad;
    public float fuerzaSalto;
    public int tapitas;
    public bool tapitaRecogida;
    public float maxDuracionJetpack;
    /// <summary>
    /// Starts at 0 because Start never sets it, so the jetpack stays hidden and the bar empty until
    /// the first floor contact.
    /// </summary>
    private float duracionJetpack;
    private Vector2[] posicionInicial = new Vector2[10];
    private float[] posicionInicialCamara = new float[10];

    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        animator = GetComponent<Animator>();
        enSuelo = true;

        posicionInicial[0] = new Vector2(-15, -5);
        posicionInicial[1] = new Vector2(26, 9);
        posicionInicial[2] = new Vector2(66, 7);
        posicionInicial[3] = new Vector2(109, 0);
        posicionInicial[4] = new Vector2(181, -6);
        posicionInicial[5] = new Vector2(224, 9);
        posicionInicial[6] = new Vector2(267, -5);

        posicionInicialCamara[0] = 0;
        posicionInicialCamara[1] = 41;
        posicionInicialCamara[2] = 81;
        posicionInicialCamara[3] = 124;
        posicionInicialCamara[4] = 166;
        posicionInicialCamara[5] = 209;
        posicionInicialCamara[6] = 252;
    }

    // Update is called once per frame
    void Update()
    {
        // Rising shows the jump animation; falling or level movement falls back to the horizontal
        // speed check.
        if (rb.velocity.y > 0)
        {
            animator.SetBool("Saltando", true);
            animator.SetBool("Moviendo", false);
        }
        else
        {
            animator.SetBool("Saltando", false);
            if (rb.velocity.x != 0)
            {
                animator.SetBool("Moviendo", true);
            }
            else
            {
                animator.SetBool("Moviendo", false);
            }
        }

        if (Input.GetAxis("Horizontal") > 0)
        {
            GetComponent<SpriteRenderer>().flipX = false;
            // The jetpack's x offset is mirrored to stay behind the sprite, and with no input the
            // last facing is kept.
            jetpack.transform.localPosition = new Vector2(-0.48f, jetpack.transform.localPosition.y);
        }
        else if(Input.GetAxis("Horizontal") < 0)
        {
            GetComponent<SpriteRenderer>().flipX = true;
            jetpack.transform.localPosition = new Vector2(0.5f, jetpack.transform.localPosition.y);
        }

        // Only x is overwritten each frame; y is kept so gravity, jumps and thrust still apply.
        rb.velocity = new Vector2(Input.GetAxis("Horizontal") * velocidad, rb.velocity.y);
        
        if (Input.GetKeyDown(KeyCode.Space))
        {
            if (enSuelo)
            {
                rb.velocity = new Vector2(rb.velocity.x, fuerzaSalto);
                sonidoSalto.Play();
                enSuelo = false;
            }
            else
            {
                // Each extra Space press in the air costs 0.2 seconds of fuel, on top of the
                // per-frame drain below.
                duracionJetpack -= 0.2f;
            }

        }
        if (Input.GetKeyUp(KeyCode.Space))
        {
            if (!enSuelo)
            {
                jetpackOn = true;
            }

            // Any release restores gravity and stops the flame and sound, ending thrust.
            rb.gravityScale = 4;
            fuego.SetActive(false);
            sonidoJetPack.Stop();
        }

        if (Input.GetKey(KeyCode.Space) && !enSuelo && jetpackOn && duracionJetpack > 0 )
        {
            if (!sonidoJetPack.isPlaying)
            {
                sonidoJetPack.Play();
            }
            fuego.SetActive(true);
            // Thrust replaces gravity with a fixed climb, for example fuerzaSalto 12 gives 8 units
            // per second, while fuel drains by elapsed time.
            rb.velocity = new Vector2(rb.velocity.x, fuerzaSalto / 1.5f);
            duracionJetpack -= Time.deltaTime;
            rb.gravityScale = 0;
        }

        // At zero fuel, gravity returns even with Space still held, because the thrust condition
        // above now fails.
        if (duracionJetpack <= 0)
        {
            jetpack.SetActive(false);
            rb.gravityScale = 4;
        }

        // For example, 1.5 seconds left of 3 gives a half-full bar.
        barraJetpack.fillAmount = duracionJetpack / maxDuracionJetpack;
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if(collision.gameObject.tag == "Floor")
        {
            // A breakable platform's floor piece is a child; its parent holds the
            // PlataformaRompible component.
            if (collision.transform.parent.tag == "PlataformaRompible")
            {
                collision.transform.parent.gameObject.GetComponent<PlataformaRompible>().RomperPlataforma();
            }

            // Landing re-arms a normal jump, disarms the jetpack and refills it completely.
            enSuelo = true;
            jetpackOn = false;
            duracionJetpack = maxDuracionJetpack;
            jetpack.SetActive(true);
        }

        if (collision.gameObject.tag == "Enemigo")
        {
            Instantiate(particulasMuerte, transform.position,Quaternion.identity,null);
            // Respawn uses the current level's start, and any collectible taken in this level is
            // lost.
            transform.position = posicionInicial[nivelActual];
            tapitaRecogida = false;

            sonidoMuerte.Play();
        }

        if (collision.gameObject.tag == "NivelSuperado")
        {
            // The level change waits 0.2 seconds for the canvas transition, and the goal is
            // disabled so it cannot fire again.
            Invoke("NivelSuperado",0.2f);
            animatorCanvas.Play("CambiarEscena");
            collision.gameObject.SetActive(false);
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.gameObject.tag == "PlataformaMovil")
        {
            // Parenting makes the player ride the platform; OnTriggerExit2D detaches it.
            transform.parent = collision.transform;
        }

        if (collision.gameObject.tag == "Recolectable")
        {
            // Only flagged here; Tapita hides itself from this flag, and NivelSuperado banks it.
            tapitaRecogida = true;
            Instantiate(particulasChapita, transform.position, Quaternion.identity, null);
            collision.gameObject.GetComponent<AudioSource>().Play();
        }

        if(collision.gameObject.tag == "FinalJuego")
        {
            GetComponent<Rigidbody2D>().velocity = new Vector2(0, 0);
            animator.enabled = false;
            // Disabling this script stops Update, so input no longer moves the player.
            this.enabled = false;
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "PlataformaMovil")
        {
            transform.parent = null;
        }
    }

    void NivelSuperado()
    {

        nivelActual += 1;
        // After level 6 the index wraps to 0; the camera moves on x only.
        if (nivelActual > 6)
        {
            nivelActual = 0;
        }
        transform.position = posicionInicial[nivelActual];
        camara.position = new Vector3(posicionInicialCamara[nivelActual], camara.position.y, camara.position.z);

        // A collectible counts only if still flagged when the level is finished.
        if (tapitaRecogida)
        {
            tapitas += 1;
            tapitaRecogida = false;
        }
    }
}
