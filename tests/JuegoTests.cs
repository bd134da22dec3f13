/*
 * xUnit checks of the game's behaviours, driven straight through the stub engine rather than the
 * console loop. The constructor rebuilds scene 1 through Escenas.Cargar and runs one frame so
 * every Start has run. It then reports a floor contact and runs another, so each test begins after
 * the player has touched Suelo. Frame advances 0.5 s, Tocar delivers a contact at once without
 * advancing time, and Objeto finds the first object of that name whether active or not.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// One class: the engine's state is static, so the tests run one at a time.
public class JuegoTests
{
    const KeyCode Space = KeyCode.Space;

    static GameObject Objeto(string nombre) => Engine.objects.Find(o => o.name == nombre);
    static Player Jugador => Objeto("Player").GetComponent<Player>();
    static Rigidbody2D Cuerpo => Jugador.GetComponent<Rigidbody2D>();
    static void Tocar(string nombre, bool soltar = false) => Escenas.Tocar(Objeto(nombre), soltar);
    static void Frame(params KeyCode[] teclas) => Engine.Frame(0.5f, teclas);
    static void Frames(int n) { for (var i = 0; i < n; i++) Frame(); }

    public JuegoTests()
    {
        // xUnit builds a new instance per test while the event is static; removing first keeps
        // Cargar subscribed exactly once.
        SceneManager.sceneLoaded -= Escenas.Cargar;
        SceneManager.sceneLoaded += Escenas.Cargar;
        SceneManager.LoadScene(1);
        Frame();
        Tocar("Suelo");
        Frame();
    }

    [Fact]
    public void Intro()
    {
        SceneManager.LoadScene(0);
        // The test expects the level to load on the fifth frame after this press: absent after
        // four more frames, present after the next.
        Frame(Space);
        var intro = Objeto("Intro");
        Assert.True(intro.GetComponent<AudioSource>().isPlaying);
        Assert.True(intro.GetComponent<Animator>().enabled);
        Frames(4);
        Assert.Null(Objeto("Player"));
        Frame();
        Assert.NotNull(Objeto("Player"));
    }

    [Fact]
    public void Correr()
    {
        Frame(KeyCode.RightArrow);
        Frame(KeyCode.RightArrow);
        Assert.Equal(5, Cuerpo.velocity.x);
        Assert.Equal(-0.48f, Jugador.jetpack.transform.localPosition.x);
        Assert.True(Jugador.GetComponent<Animator>().GetBool("Moviendo"));
        Frame(KeyCode.LeftArrow);
        Assert.Equal(-5, Cuerpo.velocity.x);
        Assert.True(Jugador.GetComponent<SpriteRenderer>().flipX);
        Assert.Equal(0.5f, Jugador.jetpack.transform.localPosition.x);
    }

    [Fact]
    public void SaltarSoloDesdeElSuelo()
    {
        Frame(Space);
        Assert.Equal(10, Cuerpo.velocity.y);
        Assert.True(Jugador.sonidoSalto.isPlaying);
        // A frame without Space between presses is needed because GetKeyDown compares with the
        // previous frame. The second press, now in the air, gives no full jump.
        Frame();
        Assert.True(Jugador.GetComponent<Animator>().GetBool("Saltando"));
        Frame(Space);
        Assert.Equal(10 / 1.5f, Cuerpo.velocity.y);
        Assert.Equal(0.65, Jugador.barraJetpack.fillAmount, 3);
    }

    [Fact]
    public void JetpackVuelaSeAgotaYSeRecarga()
    {
        Frame(Space);
        Frame();
        Frame(Space);
        Assert.Equal(0, Cuerpo.gravityScale);
        Assert.True(Jugador.fuego.activeSelf);
        Assert.True(Jugador.sonidoJetPack.isPlaying);
        Frame();
        Assert.Equal(4, Cuerpo.gravityScale);
        Assert.False(Jugador.fuego.activeSelf);
        Assert.False(Jugador.sonidoJetPack.isPlaying);
        // A third airborne use leaves the jetpack hidden until a new floor contact refills the
        // bar.
        Frame(Space);
        Frame();
        Frame(Space);
        Assert.False(Jugador.jetpack.activeSelf);
        Tocar("Suelo");
        Frame();
        Assert.True(Jugador.jetpack.activeSelf);
        Assert.Equal(1, Jugador.barraJetpack.fillAmount);
    }

    [Fact]
    public void MorirVuelveAlInicioDelNivelYPierdeLaTapita()
    {
        Tocar("Meta");
        Frame();
        Tocar("Tapita");
        Frame();
        // The player is moved away first so that the death clearly sends it back to (26,9), the
        // start of the level reached after one Meta.
        Jugador.transform.position = new Vector2(30, 0);
        Tocar("Enemigo");
        Assert.Equal(new Vector3(26, 9), Jugador.transform.position);
        Assert.NotNull(Objeto("ParticulasMuerte(Clone)"));
        Assert.True(Jugador.sonidoMuerte.isPlaying);
        Frame();
        Assert.Equal(new Vector3(8, -2), Objeto("Tapita").transform.position);
        Tocar("Meta");
        Frame();
        Assert.Equal(0, Jugador.tapitas);
    }

    [Fact]
    public void NivelSuperadoCuentaLaTapitaYTrasElSeisVuelveAlCero()
    {
        Tocar("Tapita");
        Tocar("Meta");
        Assert.Equal("CambiarEscena", Objeto("Canvas").GetComponent<Animator>().currentState);
        Assert.False(Objeto("Meta").activeSelf);
        Frame();
        Assert.Equal(new Vector3(26, 9), Jugador.transform.position);
        Assert.Equal(41, Jugador.camara.position.x);
        Assert.Equal(1, Jugador.tapitas);
        // Six more Metas, levels 2 to 7, wrap back to the first level's start at (-15,-5), with
        // the collected tapita still counted.
        for (var nivel = 2; nivel <= 7; nivel++)
        {
            Tocar("Meta");
            Frame();
        }
        Assert.Equal(new Vector3(-15, -5), Jugador.transform.position);
        Assert.Equal(1, Jugador.tapitas);
    }

    [Fact]
    public void RecogerTapita()
    {
        Tocar("Tapita");
        Assert.True(Jugador.tapitaRecogida);
        Assert.NotNull(Objeto("ParticulasChapita(Clone)"));
        Assert.True(Objeto("Tapita").GetComponent<AudioSource>().isPlaying);
        Frame();
        Assert.Equal(50, Objeto("Tapita").transform.position.y);
    }

    [Fact]
    public void PlataformaMovilLlevaAlJugador()
    {
        var x = Jugador.transform.position.x;
        Tocar("PlataformaMovil");
        // Four frames are 2 s, in which the platform goes from -7.5 to 7.5. The player rides the
        // same 15 units and keeps them after release.
        Frames(4);
        Assert.Equal(7.5f, Objeto("PlataformaMovil").transform.position.x);
        Frame();
        Assert.Equal(x + 7.5f, Jugador.transform.position.x);
        Tocar("PlataformaMovil", true);
        Frame();
        Assert.Equal(x + 7.5f, Jugador.transform.position.x);
    }

    [Fact]
    public void PlataformaRompibleSeOcultaYVuelve()
    {
        Tocar("SueloRompible");
        Frames(3);
        Assert.False(Objeto("SueloRompible").activeInHierarchy);
        Frame();
        Assert.True(Objeto("SueloRompible").activeInHierarchy);
    }

    [Fact]
    public void GeneradorDeFuego()
    {
        Frames(3);
        // The constructor already ran two frames, so the first copy exists by the fifth frame of
        // this scene, at the generator's position.
        Assert.Equal(new Vector3(14, 4), Objeto("Fuego(Clone)").transform.position);
        Frames(4);
        Assert.Equal(2, Engine.objects.FindAll(o => o.name == "Fuego(Clone)").Count);
    }

    [Fact]
    public void LasParticulasSeDestruyen()
    {
        Tocar("Enemigo");
        // The stub's particle system lives 1 s from when it is copied, two 0.5 s frames, and
        // destroyed objects leave Engine.objects at the end of Frame.
        Frame();
        Assert.NotNull(Objeto("ParticulasMuerte(Clone)"));
        Frame();
        Assert.Null(Objeto("ParticulasMuerte(Clone)"));
    }

    [Fact]
    public void PinchesSiguenSuPivote()
    {
        Objeto("Pivote").transform.position = new Vector2(3, 4);
        Frame();
        Assert.Equal(new Vector3(3, 4), Objeto("Pinches").transform.position);
    }

    [Fact]
    public void FondoParallax()
    {
        Frame();
        // Compared with Time.time rather than a constant because the static clock never resets
        // between tests or scenes.
        Assert.Equal(new Vector2(Time.time * 0.1f, 0), Objeto("Fondo").GetComponent<Renderer>().material.mainTextureOffset);
    }

    [Fact]
    public void FinalMuestraLosDialogosYVuelveALaIntro()
    {
        Frame(Space);
        Assert.False(Objeto("CajaDialogos").activeSelf);
        Tocar("Final");
        Assert.Equal(new Vector2(0, 0), Cuerpo.velocity);
        Assert.False(Jugador.enabled);
        Assert.False(Jugador.GetComponent<Animator>().enabled);
        foreach (var dialogo in new[] { "Fue demasiado", "Entiendo", "Creo que" })
        {
            // A frame without Space before each press makes it a fresh GetKeyDown, and each press
            // advances to the next line of dialogue.
            Frame();
            Frame(Space);
            Assert.StartsWith(dialogo, Objeto("Dialogo").GetComponent<Text>().text);
        }
        Assert.True(Objeto("CajaDialogos").activeSelf);
        Frame();
        Frame(Space);
        Assert.NotNull(Objeto("Intro"));
    }
}
