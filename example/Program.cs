// Example host, standing in for Unity's scenes and physics: builds the game's scenes and plays them from the console.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Escenas
{
    /// <summary>
    /// Creates an object and registers it in Engine.objects. The parent is set before the position,
    /// so x and y are local to padre, or world coordinates when padre is null. Only objects built
    /// with trigger get a Collider2D, and that decides how Tocar and Main report contacts with
    /// them.
    /// </summary>
    static GameObject Objeto(string nombre, float x = 0, float y = 0, string tag = "Untagged", GameObject padre = null, bool trigger = false)
    {
        var go = new GameObject(nombre) { tag = tag };
        go.transform.parent = padre?.transform;
        go.transform.localPosition = new Vector2(x, y);
        if (trigger) go.AddComponent<Collider2D>().isTrigger = true;
        return go;
    }

    /// <summary>
    /// Builds a disabled template holding a particle system and AutodestruirParticulas. Frame skips
    /// inactive objects, so only the instantiated copies, which start active, run.
    /// </summary>
    static GameObject Particulas(string nombre)
    {
        var prefab = Objeto(nombre);
        prefab.AddComponent<ParticleSystem>();
        prefab.AddComponent<AutodestruirParticulas>();
        prefab.SetActive(false);
        return prefab;
    }

    /// <summary>
    /// Handler for SceneManager.sceneLoaded, so it runs after LoadScene has cleared every object.
    /// Index 0 builds only the intro; any other index builds the one level with the player, its UI
    /// and its hazards.
    /// </summary>
    public static void Cargar(int escena)
    {
        if (escena == 0)
        {
            var intro = Objeto("Intro");
            intro.AddComponent<Animator>().enabled = false;
            intro.AddComponent<Intro>().sonidoTeclaSpace = intro.AddComponent<AudioSource>();
            return;
        }
        var jugador = Objeto("Player", -15, -5);
        jugador.AddComponent<Rigidbody2D>();
        jugador.AddComponent<Animator>();
        jugador.AddComponent<SpriteRenderer>();
        var player = jugador.AddComponent<Player>();
        player.sonidoJetPack = jugador.AddComponent<AudioSource>();
        player.sonidoMuerte = jugador.AddComponent<AudioSource>();
        player.sonidoSalto = jugador.AddComponent<AudioSource>();
        player.velocidad = 5;
        player.fuerzaSalto = 10;
        player.maxDuracionJetpack = 2;
        player.jetpack = Objeto("Jetpack", -0.48f, 0, padre: jugador);
        player.fuego = Objeto("Fuego", padre: player.jetpack);
        player.fuego.SetActive(false);
        var canvas = Objeto("Canvas");
        player.animatorCanvas = canvas.AddComponent<Animator>();
        player.barraJetpack = Objeto("BarraJetpack", padre: canvas).AddComponent<Image>();
        var win = jugador.AddComponent<PlayerWin>();
        win.cajaDialogos = Objeto("CajaDialogos", padre: canvas);
        win.dialogo = Objeto("Dialogo", padre: win.cajaDialogos).AddComponent<Text>();
        win.cajaDialogos.SetActive(false);
        player.camara = Objeto("Camara").transform;
        player.particulasMuerte = Particulas("ParticulasMuerte");
        player.particulasChapita = Particulas("ParticulasChapita");

        // Objeto("Nivel") is created first as the parent argument, so Suelo sits at (0,-6) under
        // it.
        Objeto("Suelo", 0, -6, "Floor", Objeto("Nivel"));
        var rompible = Objeto("PlataformaRompible", 5, -3, "PlataformaRompible");
        rompible.AddComponent<PlataformaRompible>();
        Objeto("SueloRompible", tag: "Floor", padre: rompible);
        var movil = Objeto("PlataformaMovil", -7.5f, 0, "PlataformaMovil", trigger: true);
        movil.AddComponent<Rigidbody2D>();
        movil.AddComponent<PlataformaMovil>();
        Objeto("Enemigo", 10, -5, "Enemigo");
        Objeto("Meta", 18, -5, "NivelSuperado");
        var tapita = Objeto("Tapita", 8, -2, "Recolectable", trigger: true);
        tapita.AddComponent<AudioSource>();
        tapita.AddComponent<Tapita>();
        Objeto("Pinches", 12, 0).AddComponent<PinchesGiratorios>().pivot = Objeto("Pivote", 12, 2).transform;
        // Inactive template handed to the generator. It shares the name Fuego with the jetpack's
        // flame, and Main picks whichever of the two is active first.
        var fuego = Objeto("Fuego", tag: "Enemigo");
        fuego.SetActive(false);
        var generador = Objeto("GeneradorFuego", 14, 4).AddComponent<GeneradorFuego>();
        generador.tiempo = 2;
        generador.fuego = fuego;
        var fondo = Objeto("Fondo");
        fondo.AddComponent<Renderer>();
        fondo.AddComponent<ScrollParallax>().velocidadX = 0.1f;
        Objeto("Final", 20, -5, "FinalJuego", trigger: true);
    }

    // The player starts or stops touching otro, as Unity's physics would tell it.
    public static void Tocar(GameObject otro, bool soltar = false)
    {
        // The player is looked up by name on every call, so after a reload it finds the new one;
        // with no player, as in the intro scene, nothing is sent.
        var jugador = Engine.objects.Find(o => o.name == "Player");
        var colisionador = otro.GetComponent<Collider2D>();
        // A null or destroyed collider counts as none through Object's bool conversion. Tapita, a
        // trigger, gets OnTriggerEnter2D, while Enemigo, with no collider, gets OnCollisionEnter2D
        // wrapping the object itself.
        if (soltar) jugador?.SendMessage("OnTriggerExit2D", colisionador);
        else if (colisionador && colisionador.isTrigger) jugador?.SendMessage("OnTriggerEnter2D", colisionador);
        else jugador?.SendMessage("OnCollisionEnter2D", new Collision2D(otro));
    }

    static void Main()
    {
        // Subscribed before the first load, so scene 0 is built by Cargar.
        SceneManager.sceneLoaded += Cargar;
        SceneManager.LoadScene(0);
        var teclas = new Dictionary<string, KeyCode> { ["space"] = KeyCode.Space, ["left"] = KeyCode.LeftArrow, ["right"] = KeyCode.RightArrow };
        var tocados = new List<GameObject>();
        // Each input line is one 0.5 s frame: words naming keys are held, and every other word
        // names an active object touched during this frame.
        for (string linea; (linea = Console.ReadLine()) != null;)
        {
            var palabras = linea.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            var ahora = new List<GameObject>();
            foreach (var palabra in palabras.Where(p => !teclas.ContainsKey(p)))
            {
                var otro = Engine.objects.Find(o => o.name == palabra && o.activeInHierarchy);
                if (otro == null) Console.WriteLine($"no hay {palabra}");
                else ahora.Add(otro);
            }
            // Contacts are diffed against the previous line and sent before Frame, so this frame's
            // Updates see them. Example: "Tapita space" then "space" sends OnTriggerEnter2D, then
            // OnTriggerExit2D, with Space held in both frames.
            foreach (var otro in ahora.Except(tocados)) Tocar(otro);
            // Exits go only to objects still alive and with a collider, so a collision with a
            // plain object such as Enemigo never gets an end message.
            foreach (var otro in tocados.Except(ahora).Where(o => o && o.GetComponent<Collider2D>())) Tocar(otro, true);
            tocados = ahora;
            Engine.Frame(0.5f, palabras.Where(teclas.ContainsKey).Select(p => teclas[p]).ToArray());
            Console.WriteLine($"{Time.time}s " + string.Join(" ", Engine.objects.Where(o => o.activeInHierarchy).Select(Mostrar)));
        }
    }

    /// <summary>
    /// Formats the name and world position with up to two decimals, e.g. Player(-15,-5); the player
    /// also shows its velocity, jetpack bar, tapitas and level.
    /// </summary>
    static string Mostrar(GameObject o)
    {
        var texto = $"{o.name}({o.transform.position.x:0.##},{o.transform.position.y:0.##})";
        var p = o.GetComponent<Player>();
        if (p == null) return texto;
        var v = o.GetComponent<Rigidbody2D>().velocity;
        return texto + $"[v=({v.x:0.##},{v.y:0.##}) barra={p.barraJetpack.fillAmount:0.##} tapitas={p.tapitas} nivel={p.nivelActual}]";
    }
}
