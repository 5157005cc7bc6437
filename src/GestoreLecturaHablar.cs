/*
 * Runs a Spanish vocabulary round game in a Unity scene: each round shows ten pictures drawn from
 * one word category, shows and plays one target word, and waits for a click on the matching
 * picture. Awake reads the game settings from JSON, wires two buttons and starts Run. Run fills
 * the targets and enables their colliders. A click caught in Update times the answer and hands it
 * to Verifica, which scores it, animates the result and starts Run again. This repeats until
 * quantità reaches zero, when the score and average reaction time go into a static string and a
 * settings scene loads.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Linq;

public class GestoreLecturaHablar : MonoBehaviour
{
    /// <summary>
    /// Labels selected by the integer "classe" setting; index 0, 1 or 2 gives "I", "II" or "III",
    /// and the Numeri branch uses the label to size its number pool.
    /// </summary>
    string[] classi = new string[] { "I", "II", "III"};
    /// <summary>
    /// Word lists are read by position: the index Run draws picks the word, and the same word is
    /// the sprite file name, the audio clip name and the display text. Verifica compares the text
    /// with sprite names, so a word and its asset file must be spelled the same.
    /// </summary>
    private List<string> colori = new List<string>
    { "Amarillo", "Azul", "Blanco", "Marron", "Naranja", "Negro", "Rojo", "Rosa", "Verde", "Violeta" };

    /// <summary>
    /// Category labels selected by the integer "categoria" setting. Run matches the label against
    /// fixed strings, so renaming one entry here needs the same change in Run's comparisons.
    /// </summary>
    string[] categorie = new string[] { "Colori", "Numeri", "Oggetti scolastici", "Animali", "Aspetto fisico", "Famiglia", "Nazionalità", "Meteo", "Città", "Cibo", "Vestiti", "Parti del corpo", "Mestieri"};
    
    private List<string> animali = new List<string>
    { "Elefante", "Tigre", "Oso", "Cocodrilo", "Jirafa", "Hipopotamo", "Papagayo", "Vaca", "Burro", "Caballo", "Cerdo", "Conejo", "Delfìn", "Gato", "Hamster", 
    "Oca", "Oveja", "Pavo", "Perro", "Pez", "Pollito", "Pollo", "Pàjaro", "Rana", "Serpiente", "Topo", "Ballena" };

    private List<string> oggettiScolastici = new List<string>
    { "Boligrafo", "Borrador", "Cuaderno", "Estuche", "Lapiz", "Libro", "Mochila", "Papelera", "Pegamento", "Pizarra", "Puerta", "Pupitre del profesor", "Regla", "Reloj", "Sacapuntas", "Silla", "Ventana" };

    /// <summary>
    /// Index n holds the word for n + 1, so index 0 is "Uno" and index 99 is "Cien". The Numeri
    /// branch takes the first 20, 50 or 100 entries depending on the class.
    /// </summary>
    private List<string> numeri = new List<string>
    {"Uno", "Dos", "Tres", "Cuatro", "Cinco", "Seis", "Siete", "Ocho", "Nueve", "Diez", "Once", "Doce", "Trece", "Catorce", "Quince",
    "Dieciseis", "Diecisiete", "Dieciocho", "Diecinueve", "Veinte", "Veintiuno", "Veintidos", "Veintitres", "Veinticuatro", "Veinticinco", "Veintiseis", "Veintisiete", "Veintiocho", "Veintinueve", "Treinta",
    "Treinta y uno", "Treinta y dos", "Treinta y tres", "Treinta y cuatro", "Treinta y cinco", "Treinta y seis", "Treinta y siete", "Treinta y ocho", "Treinta y nueve", "Cuarenta", "Cuaranta y uno", "Cuarenta y dos", "Cuarenta y tres", "Cuarenta y cuatro", "Cuarenta y cinco",
    "Cuarenta y seis", "Cuarenta y siete", "Cuarenta y ocho", "Cuarenta y ueve", "Cincuenta", "Cincuenta y uno", "Cincuenta y dos", "Cincuenta y tres", "Cincuenta y cuatro", "Cincuenta y cinco", "Cincuenta y seis", "Cincuenta y siete", "Cincuenta y ocho", "Cincuenta y nueve", "Sesanta",
    "Sesanta y uno", "Sesanta y dos", "Sesanta y tres", "Sesanta y cuatro", "Sesanta y cinco", "Sesanta y seis", "Sesanta y siete", "Sesanta y ocho", "Sesanta y nueve", "Setenta", "Setenta y uno", "Setenta y dos", "Setenta y tres", "Setenta y cuatro", "Setenta y cinco",
    "Setenta y seis", "Setenta y siete", "Setenta y ocho", "Setenta y nueve", "Ochenta", "Ochenta y uno", "Ochenta y dos", "Ochenta y tres", "Ochenta y cuatro", "Ochenta y cinco", "Ochenta y seis", "Ochenta y siete", "Ochenta y ocho", "Ochanta y nueve", "Noventa",
    "Noventa y uno", "Noventa y dos", "Noventa y tres", "Noventa y cuatro", "Noventa y cinco", "Noventa y seis", "Noventa y siete", "Noventa y ocho", "Noventa y nueve", "Cien",};

    private List<string> emozioni = new List<string>
    { "Aburrimiento", "Calor", "Cansancio", "Enojo", "Felicidad", "Frio", "Miedo", "Preocupacion", "Tristeza", "Verguenza" };

    private List<string> vestiti = new List<string>
    { "Abrigo", "Calcetines", "Camisa", "Camiseta", "Falda", "Pantalones", "Sombrero", "Traje", "Vestido", "Zapatos" };

    private List<string> cibo = new List<string>
    { "Agua", "Albaricoque", "Atun", "Carne", "Chocolate", "Galleta", "Helado", "Huevo", "Leche", "Lechuga", "Limon", "Manzana", "Melocoton", "Melon", "Naranja", "Pan", "Pastel", "Patata", "Patatas fritas", "Pera", "Pina", "Pollo", "Queso", "Salmon", "Sandia", "Tomate", "Uvas", "Zanahoria", "Zumo de naranja" };

    private List<string> famiglia = new List<string>
    { "Abuela", "Abuelo", "Abuelos", "Hermana", "Hermano", "Madre", "Padre", "Padres", "Tia", "Tio" };

    private List<string> sport = new List<string>
    { "Artes marciales", "Atletismo", "Baloncesto", "Ciclismo", "Criquet", "Esqui", "Futbol", "Gimnasia", "Natacion", "Patinaje", "Rugby", "Voleibol" };

    private List<string> aspettoFisico = new List<string>
    { "Anciano", "Barba", "Bigote", "Calvo", "Cicatriz", "Delgado","Flequillo", "Gordo", "Joven", "Liso",  "Ondulados", "Pecas", "Rizada" };

    private List<string> città = new List<string>
    { "Aparcamiento", "Banco", "Bar", "Comisaria", "Estacion de autobuses", "Estacion de tren", "Gimnasio","Hospital", "Iglesia", "Libreria", "Oficina de correos", "Parque", "Supermercado" };

    private List<string> mestieri = new List<string>
    { "Abogado", "Campesino", "Cocinero", "Constructor", "Contador", "Enfermera", "Journalista", "Mecanico", "Office worker", "Peluquera", "Policia", "Programador" };

    private List<string> partiDelCorpo = new List<string>
    { "Boca", "Brazo", "Cabeza", "Mano", "Nariz", "Ojo", "Oreja", "Pelo", "Pie", "Piernas" };

    private List<string> nazionalità = new List<string>
    { "Alemania", "China", "Espana", "Francia", "India", "Italia", "Marruecos", "Reino Unido", "Rumania", "Rusia" };

    private List<string> meteo = new List<string>
    { "Arcoiris", "Calor", "Cold", "Lluvia", "Niebla", "Nieve", "Nublado", "Soleado", "Tormenta", "Viento" };

    /// <summary>
    /// Category label chosen in Awake; it picks which branch of Run builds each round.
    /// </summary>
    private string categoria;
    private string classe;
    /// <summary>
    /// Ten picture renderers whose sprites Run replaces each round. Their positions line up with
    /// Bersagli and animazioneBersaglio, so Oggetti[w], Bersagli[w] and animazioneBersaglio[w] all
    /// refer to the same slot.
    /// </summary>
    public SpriteRenderer[] Oggetti;
    public Animation animazioneSuggerimento;
    /// <summary>
    /// Per-slot entry animations, started one after another as Run fills the slots.
    /// </summary>
    public Animation[] animazioneBersaglio;
    /// <summary>
    /// Rounds still to play. Run lowers it once per round and ends the game when it finds it at
    /// zero or below.
    /// </summary>
    private int quantità;
    /// <summary>
    /// corretti and errati count answers over the whole game; their sum is the number of rounds
    /// answered.
    /// </summary>
    private int corretti;
    private int errati;
    public AudioSource corretto;
    public AudioSource errato;
    /// <summary>
    /// Plays the spoken form of the target word. Run loads its clip by the same name shown on the
    /// display.
    /// </summary>
    public AudioSource parola;
    public Scurisci scurisci;
    /// <summary>
    /// Clickable colliders, one per slot. Every loop in the class assumes exactly ten entries, and
    /// their enabled flag decides when clicks count.
    /// </summary>
    public CircleCollider2D[] Bersagli;
    /// <summary>
    /// Holds the current target word. Verifica compares it with sprite names, and an empty text
    /// means no round is open.
    /// </summary>
    public TextMeshPro display;
    public GameObject maincamera;
    /// <summary>
    /// Retry popup; Awake gives its button a handler that saves the current score before leaving
    /// the scene.
    /// </summary>
    public GameObject popUpRiprova;

    public GameObject caricamento;

    
    //controlli Treazione
    private List<int> listaTreazione = new List<int>();
    /// <summary>
    /// Seconds since the targets became clickable, advanced in Update only while treazioneattivo is
    /// true.
    /// </summary>
    private float treazione;
    private bool treazioneattivo;

    /// <summary>
    /// True when the "prompt" setting is "1"; it enables the hint button animation each round.
    /// </summary>
    private bool prompt;

    void Awake()
    {
        
        // Below a 1.4 width-to-height ratio, for example 4:3 = 1.33, the camera is set up for a
        // narrower screen. A 16:9 screen (1.78) keeps the scene's values.
        if ((float)Screen.width / (float)Screen.height < 1.4f)
        {
            Camera.main.orthographicSize = 6f;
        }
        if ((float)Screen.width / (float)Screen.height < 1.4f)
        {
            Camera.main.fieldOfView = 63f;
        }
        
        // The settings come as JSON text in a Text component on an object named
        // "JsonParametri(Clone)". That object must exist when Awake runs, or Find returns null and
        // the component lookup fails.
        JObject parametriGioco = JObject.Parse(GameObject.Find("JsonParametri(Clone)").GetComponent<Text>().text);
        // The lambda reads corretti, errati and listaTreazione when the button is clicked, not
        // now, so the saved score reflects every round answered so far. The average is whole
        // milliseconds from integer division.
        popUpRiprova.transform.GetChild(0).GetChild(1).GetComponent<Button>().onClick.AddListener(() => { GestoreLecturaHablarParametri.risultati = "Esercizi corretti: " + corretti.ToString() + "/" + (corretti + errati).ToString() + "\nTempo di reazione medio: " + (listaTreazione.Sum() / listaTreazione.Count).ToString() + "ms"; SceneManager.LoadScene("Lectura-hablarParametri"); });

        // The hint button triggers AttivaSuggerimento, which knocks out five wrong pictures.
        animazioneSuggerimento.GetComponent<Button>().onClick.AddListener(() => AttivaSuggerimento());
        // The setting is compared as text, so only a value whose string form is exactly "1" turns
        // the hint on.
        prompt = parametriGioco["prompt"].ToString() == "1";
        // int.Parse throws when the setting is missing or not a whole number. The value sets how
        // many rounds Run plays.
        quantità = int.Parse(parametriGioco["quantità"].ToString());
        // The integer is an index into categorie, so it must be from 0 to 12; a larger value
        // throws.
        categoria = categorie[int.Parse(parametriGioco["categoria"].ToString())];
        classe = classi[int.Parse(parametriGioco["classe"].ToString())];
        // Run is started last, after the settings it reads are in place.
        StartCoroutine(Run());
    }
    // Update is called once per frame
    void Update()
    {
        if (treazioneattivo)
        {
            // Time.deltaTime adds the length of each frame, so treazione holds elapsed seconds
            // since Run reset it.
            treazione += Time.deltaTime;
        }
        // GetKeyDown on Mouse0 is true only in the frame the left button goes down, so a held
        // button counts once.
        if (Input.GetKeyDown(KeyCode.Mouse0))
        {
            // The ray runs from the camera through the cursor and reports the first 2D collider it
            // meets. Disabled colliders are ignored, which is how Verifica and Run gate clicks.
            RaycastHit2D hit = Physics2D.GetRayIntersection(Camera.main.ScreenPointToRay(Input.mousePosition));
            if (hit.collider != null)
            {
                // Only a click on an enabled target records the elapsed time in milliseconds.
                // Example: treazione 1.25 s gives 1250.
                listaTreazione.Add((int)(treazione*1000f));
                treazioneattivo = false;
                // Verifica runs over several seconds as a coroutine, so Update keeps running. The
                // colliders it disables stop a second click from starting another check.
                StartCoroutine(Verifica(hit.collider.gameObject));
            }
        }
    }
    /// <summary>
    /// Scores one click, shows the result, then hands back to Run. It takes about 4.5 seconds of
    /// waits: 0.5 for the hit animation, 2 while the result shows, and 2 after the remaining
    /// targets are knocked.
    /// </summary>
    IEnumerator Verifica(GameObject oggetto)
    {
        GameObject OggettoCorretto = null;
        GetComponent<AudioSource>().Play();
        // A speed of -1 marks the hint as already hidden, either by AttivaSuggerimento or earlier
        // here. Otherwise it is played in reverse from its end so it leaves the screen.
        if (prompt && animazioneSuggerimento["ApparizioneSuggerimento"].speed != -1)
        {
            animazioneSuggerimento["ApparizioneSuggerimento"].speed = -1;
            animazioneSuggerimento["ApparizioneSuggerimento"].time = animazioneSuggerimento["ApparizioneSuggerimento"].length;
            animazioneSuggerimento.Play();
        }
        // Disabling all ten colliders stops further clicks until Run enables them for the next
        // round.
        for (int i = 0; i < 10; i++)
        {
            Bersagli[i].enabled = false;
        }
        // The clicked slot gets sorting orders 1 and 2; Run sets every slot back to 3 and 4 when
        // it refills the targets.
        oggetto.GetComponent<SpriteRenderer>().sortingOrder = 1;
        oggetto.transform.GetChild(0).GetComponent<SpriteRenderer>().sortingOrder = 2;
        oggetto.GetComponent<Animation>().Play("Colpo");
        yield return new WaitForSeconds(0.5f);
        // The check works because Run loaded each sprite by its word, so a sprite's name equals
        // the word shown when the right slot is clicked.
        if (oggetto.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite.name == display.text)
        {
            display.color = Color.green;
            corretti++;
            corretto.Play();
        }
        else
        {
            display.color = Color.red;
            errati++;
            errato.Play();
            // On a wrong answer the slot holding the target word is found by sprite name and its
            // picture animated, showing the player the right choice.
            for (int i = 0; i < Oggetti.Length; i++)
            {
                if (Oggetti[i].GetComponent<SpriteRenderer>().sprite.name == display.text)
                {
                    OggettoCorretto = Oggetti[i].transform.gameObject;
                    OggettoCorretto.transform.GetChild(0).GetComponent<Animation>().Play();
                    break;
                }
            }
        }
        StartCoroutine(animazioneDisplay());
        yield return new WaitForSeconds(2);
        // OggettoCorretto is set only in the wrong-answer branch, so this cleanup runs only after
        // a miss.
        if (OggettoCorretto) // Check if OggettoCorretto was found
        {
            OggettoCorretto.transform.GetChild(0).GetComponent<Animation>().Stop();
            OggettoCorretto.transform.GetChild(0).GetComponent<SpriteRenderer>().enabled = false;
        }

        // One shared sound plays for the whole knock-down, taken from the first target's
        // AudioSource.
        Bersagli[0].GetComponent<AudioSource>().Play();
        for (int y = 0; y < 10; y++)
        {
            // Only targets whose rotation quaternion has an x component of exactly zero get the
            // Colpo animation here.
            if (Bersagli[y].transform.rotation.x == 0)
            { Bersagli[y].GetComponent<Animation>().Play("Colpo"); }
        }
        yield return new WaitForSeconds(2);
        // Clearing the text before Run is restarted leaves the display empty while the next ten
        // pictures come in.
        display.text = "";
        StartCoroutine(Run());
    }
    /// <summary>
    /// Blinks the display three times in 0.2 s steps, 1.2 s in all, and ends with the original text
    /// back. It finishes within Verifica's 2 s wait, so it cannot restore the text after Verifica
    /// clears it.
    /// </summary>
    IEnumerator animazioneDisplay()
    {
        string testo = display.text;
        yield return new WaitForSeconds(0.2f);
        display.text = "";
        yield return new WaitForSeconds(0.2f);
        display.text = testo;
        yield return new WaitForSeconds(0.2f);
        display.text = "";
        yield return new WaitForSeconds(0.2f);
        display.text = testo;
        yield return new WaitForSeconds(0.2f);
        display.text = "";
        yield return new WaitForSeconds(0.2f);
        display.text = testo;
    }
    /// <summary>
    /// Knocks down five of the ten targets, never the one that shows the displayed word, then hides
    /// the hint button by playing its animation in reverse.
    /// </summary>
    void AttivaSuggerimento()
    {
        Bersagli[0].GetComponent<AudioSource>().Play();
        // Candidate slot indices; a slot is removed once it has been knocked, so no slot is chosen
        // twice in one call.
        List<int> indici = new List<int> { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9 };
        for (int i=0; i<5; i++)
        {
            // Random.Range with int arguments excludes the upper bound, so j is always a valid
            // position in indici.
            int j = Random.Range(0, indici.Count);
            if (Bersagli[indici[j]].transform.GetChild(0).GetComponent<SpriteRenderer>().sprite.name != display.text)
            {
                Bersagli[indici[j]].GetComponent<Animation>().Play("Colpo");
                indici.Remove(indici[j]);
            }
            else
            {
                // Drawing the correct slot does not count: i is stepped back and the draw is
                // repeated. With nine wrong slots among ten, five wrong ones are always left to
                // find, so the loop ends.
                i--;
            }
        }
        // The reverse-play settings also act as the marker Verifica checks before hiding the hint
        // again.
        animazioneSuggerimento["ApparizioneSuggerimento"].speed=-1;
        animazioneSuggerimento["ApparizioneSuggerimento"].time = animazioneSuggerimento["ApparizioneSuggerimento"].length;
        animazioneSuggerimento.Play();
    }
    
    /// <summary>
    /// Sets up one round, or ends the game when no rounds remain. Each branch draws ten different
    /// words from its list into the ten slots, staggering the slots 0.3 s apart (about 3 s in all).
    /// It then picks one of the ten as the target to show and speak, and finally enables clicking
    /// and starts the reaction timer.
    /// </summary>
    IEnumerator Run()
    {
        
        // For example, quantità 3 runs three rounds; the fourth call sees 0 and takes the ending
        // branch.
        if (quantità > 0)
        {
            int i, j, number;
            
            // Colori has exactly ten words, so every colour appears each round and only their
            // order is random.
            if (categoria == "Colori")
            {
                List<int> indici;
                List<int> indiciScelti = new List<int> { };
                indici = new List<int> { };
                for (j = 0; j < 10; j++)
                {
                    indici.Add(j);
                }
                for (i = 0; i < 10; i++)
                {
                    // Drawing without replacement: with pool [0..9] and index 3, slot i gets word
                    // 3 and the pool becomes [0,1,2,4,...,9]. Another draw of 3 then gives word 4.
                    // The pool must hold at least ten words for all ten slots to be filled.
                    int index = Random.Range(0, indici.Count);
                    Oggetti[i].sprite = Resources.Load<Sprite>("Immagini/DisciplineScolastiche/Spagnolo/Lectura-hablar/Colori/" + colori[indici[index]]);
                    // indiciScelti[i] records the word in slot i, so later reading index number
                    // gives the word of slot number.
                    indiciScelti.Add(indici[index]);
                    // Remove deletes the first matching value; since the values are unique, this
                    // drops exactly the entry just drawn.
                    indici.Remove(indici[index]);
                    animazioneBersaglio[i].Play();
                    Bersagli[i].GetComponent<AudioSource>().Play();
                    // Sorting orders 3 and 4 restore the draw order that Verifica lowered on a
                    // clicked slot.
                    Bersagli[i].GetComponent<SpriteRenderer>().sortingOrder = 3;
                    Bersagli[i].transform.GetChild(0).GetComponent<SpriteRenderer>().sortingOrder = 4;
                    // The child animation is started only if it is not already running, so a
                    // running one is not restarted from its first frame.
                    if (!Bersagli[i].transform.GetChild(0).GetComponent<Animation>().isPlaying)
                    { Bersagli[i].transform.GetChild(0).GetComponent<Animation>().Play(); }
                    // Waiting between slots makes the targets appear one after another instead of
                    // all at once.
                    yield return new WaitForSeconds(0.3f);
                }
                // A random slot from 0 to 9 becomes the answer, so the right picture is always
                // among the ten shown.
                number = Random.Range(0, 10);
                display.text = colori[indiciScelti[number]];
                // The clip is loaded by the same word as the display text, so each word needs an
                // audio file with that exact name.
                parola.clip = Resources.Load<AudioClip>("Audio/DisciplineScolastiche/Spagnolo/LecturaHablar/Parole/" + colori[indiciScelti[number]]);
                parola.Play();
                display.color = Color.white;
            }
            else if (categoria == "Animali")
            {
                // Here the roles of the two lists are swapped: indiciScelti is the pool of all 27
                // animals, and indici collects the ten drawn, in slot order.
                List<int> indiciScelti = new List<int> { };
                List<int> indici = new List<int> { };
                for (int x = 0; x < 27; x++)
                {
                    indiciScelti.Add(x);
                }
                for (int w = 0; w < 10; w++)
                {
                    int index = Random.Range(0, indiciScelti.Count);
                    Oggetti[w].sprite = Resources.Load<Sprite>("Immagini/DisciplineScolastiche/Spagnolo/Lectura-hablar/Animali/" + animali[indiciScelti[index]]);
                    indici.Add(indiciScelti[index]);
                    indiciScelti.Remove(indiciScelti[index]);
                    animazioneBersaglio[w].Play();
                    Bersagli[w].GetComponent<AudioSource>().Play();
                    Bersagli[w].GetComponent<SpriteRenderer>().sortingOrder = 3;
                    Bersagli[w].transform.GetChild(0).GetComponent<SpriteRenderer>().sortingOrder = 4;
                    if (!Bersagli[w].transform.GetChild(0).GetComponent<Animation>().isPlaying)
                    { Bersagli[w].transform.GetChild(0).GetComponent<Animation>().Play(); }
                    yield return new WaitForSeconds(0.3f);
                }
                number = Random.Range(0, 10);
                display.text = animali[indici[number]];
                parola.clip = Resources.Load<AudioClip>("Audio/DisciplineScolastiche/Spagnolo/LecturaHablar/Parole/" + animali[indici[number]]);
                parola.Play();
                display.color = Color.white;
            }
            else if (categoria == "Numeri")
            {
                List<int> indici = new List<int> { };
                List<int> indiciScelti = new List<int> { };
                
                // The class sets the number range: "I" uses 1 to 20, "II" 1 to 50, and any other
                // label 1 to 100. With class "I", indices 0 to 19 map to "Uno" to "Veinte".
                if (classe == "I") { for (j = 0; j < 20; j++) { indici.Add(j); } }
                else if (classe == "II") { for (j = 0; j < 50; j++) { indici.Add(j); } }
                else { for (j = 0; j < 100; j++) { indici.Add(j); } }
                for (i = 0; i < 10; i++)
                {
                    int index= Random.Range(0, indici.Count);
                    Oggetti[i].sprite = Resources.Load<Sprite>("Immagini/DisciplineScolastiche/Spagnolo/Lectura-hablar/Numeri/" + numeri[indici[index]]);
                    indiciScelti.Add(indici[index]);
                    indici.Remove(indici[index]);
                    animazioneBersaglio[i].Play();
                    Bersagli[i].GetComponent<AudioSource>().Play();
                    Bersagli[i].GetComponent<SpriteRenderer>().sortingOrder = 3;
                    Bersagli[i].transform.GetChild(0).GetComponent<SpriteRenderer>().sortingOrder = 4;
                    if (!Bersagli[i].transform.GetChild(0).GetComponent<Animation>().isPlaying)
                    { Bersagli[i].transform.GetChild(0).GetComponent<Animation>().Play(); }
                    yield return new WaitForSeconds(0.3f);
                }
                number = Random.Range(0, 10);
                // Shows the number as a word, for example "Quince" when the chosen slot holds
                // index 14.
                display.text = numeri[indiciScelti[number]];
                parola.clip = Resources.Load<AudioClip>("Audio/DisciplineScolastiche/Spagnolo/LecturaHablar/Parole/" + numeri[indiciScelti[number]]);
                parola.Play();
                display.color = Color.white;
            }
            else if (categoria == "Cibo")
            {
                // Ten foods are drawn from 29. Pictures come from the "Cibo medie" folder, while
                // the audio uses the shared word folder.
                List<int> indiciScelti = new List<int> { };
                List<int> indici = new List<int> { };
                for (int x = 0; x < 29; x++)
                {
                    indiciScelti.Add(x);
                }
                for (int w = 0; w < 10; w++)
                {
                    int index = Random.Range(0, indiciScelti.Count);
                    Oggetti[w].sprite = Resources.Load<Sprite>("Immagini/DisciplineScolastiche/Spagnolo/Lectura-hablar/Cibo medie/" + cibo[indiciScelti[index]]);
                    indici.Add(indiciScelti[index]);
                    indiciScelti.Remove(indiciScelti[index]);
                    animazioneBersaglio[w].Play();
                    Bersagli[w].GetComponent<AudioSource>().Play();
                    Bersagli[w].GetComponent<SpriteRenderer>().sortingOrder = 3;
                    Bersagli[w].transform.GetChild(0).GetComponent<SpriteRenderer>().sortingOrder = 4;
                    if (!Bersagli[w].transform.GetChild(0).GetComponent<Animation>().isPlaying)
                    { Bersagli[w].transform.GetChild(0).GetComponent<Animation>().Play(); }
                    yield return new WaitForSeconds(0.3f);
                }
                number = Random.Range(0, 10);
                display.text = cibo[indici[number]];
                parola.clip = Resources.Load<AudioClip>("Audio/DisciplineScolastiche/Spagnolo/LecturaHablar/Parole/" + cibo[indici[number]]);
                parola.Play();
                display.color = Color.white;
            }
            else if (categoria == "Vestiti")
            {
                // Vestiti has ten words, so all ten appear each round in random order.
                List<int> indici = new List<int> { };
                List<int> indiciScelti = new List<int> { };
                for (int x = 0; x < 10; x++)
                {
                    indici.Add(x);
                }
                for (int w = 0; w < 10; w++)
                {
                    int index = Random.Range(0, indici.Count);
                    Oggetti[w].sprite = Resources.Load<Sprite>("Immagini/DisciplineScolastiche/Spagnolo/Lectura-hablar/Vestiti/" + vestiti[indici[index]]);
                    indiciScelti.Add(indici[index]);
                    indici.Remove(indici[index]);
                    animazioneBersaglio[w].Play();
                    Bersagli[w].GetComponent<AudioSource>().Play();
                    Bersagli[w].GetComponent<SpriteRenderer>().sortingOrder = 3;
                    Bersagli[w].transform.GetChild(0).GetComponent<SpriteRenderer>().sortingOrder = 4;
                    if (!Bersagli[w].transform.GetChild(0).GetComponent<Animation>().isPlaying)
                    { Bersagli[w].transform.GetChild(0).GetComponent<Animation>().Play(); }
                    yield return new WaitForSeconds(0.3f);
                }
                number = Random.Range(0, 10);
                display.text = vestiti[indiciScelti[number]];
                parola.clip = Resources.Load<AudioClip>("Audio/DisciplineScolastiche/Spagnolo/LecturaHablar/Parole/" + vestiti[indiciScelti[number]]);
                parola.Play();
                display.color = Color.white;
            }
            else if (categoria == "Nazionalità")
            {
                // Nazionalità has ten entries, so every one is shown each round; indiciScelti is
                // the pool and indici the drawn order.
                List<int> indiciScelti = new List<int> { };
                List<int> indici = new List<int> { };
                for (int x = 0; x < 10; x++)
                {
                    indiciScelti.Add(x);
                }
                for (int w = 0; w < 10; w++)
                {
                    int index = Random.Range(0, indiciScelti.Count);
                    Oggetti[w].sprite = Resources.Load<Sprite>("Immagini/DisciplineScolastiche/Spagnolo/Lectura-hablar/Nazionalità/" + nazionalità[indiciScelti[index]]);
                    indici.Add(indiciScelti[index]);
                    indiciScelti.Remove(indiciScelti[index]);
                    animazioneBersaglio[w].Play();
                    Bersagli[w].GetComponent<AudioSource>().Play();
                    Bersagli[w].GetComponent<SpriteRenderer>().sortingOrder = 3;
                    Bersagli[w].transform.GetChild(0).GetComponent<SpriteRenderer>().sortingOrder = 4;
                    if (!Bersagli[w].transform.GetChild(0).GetComponent<Animation>().isPlaying)
                    { Bersagli[w].transform.GetChild(0).GetComponent<Animation>().Play(); }
                    yield return new WaitForSeconds(0.3f);
                }
                number = Random.Range(0, 10);
                display.text = nazionalità[indici[number]];
                parola.clip = Resources.Load<AudioClip>("Audio/DisciplineScolastiche/Spagnolo/LecturaHablar/Parole/" + nazionalità[indici[number]]);
                parola.Play();
                display.color = Color.white;
            }
            else if (categoria == "Oggetti scolastici")
            {
                // Ten of the seventeen school objects are drawn each round.
                List<int> indici = new List<int> { };
                List<int> indiciScelti = new List<int> { };
                for (int x = 0; x < 17; x++)
                {
                    indici.Add(x);
                }
                for (int w = 0; w < 10; w++)
                {
                    int index = Random.Range(0, indici.Count);
                    Oggetti[w].sprite = Resources.Load<Sprite>("Immagini/DisciplineScolastiche/Spagnolo/Lectura-hablar/Oggetti scolastici/" + oggettiScolastici[indici[index]]);
                    indiciScelti.Add(indici[index]);
                    indici.Remove(indici[index]);
                    animazioneBersaglio[w].Play();
                    Bersagli[w].GetComponent<AudioSource>().Play();
                    Bersagli[w].GetComponent<SpriteRenderer>().sortingOrder = 3;
                    Bersagli[w].transform.GetChild(0).GetComponent<SpriteRenderer>().sortingOrder = 4;
                    if (!Bersagli[w].transform.GetChild(0).GetComponent<Animation>().isPlaying)
                    { Bersagli[w].transform.GetChild(0).GetComponent<Animation>().Play(); }
                    yield return new WaitForSeconds(0.3f);
                }
                number = Random.Range(0, 10);
                display.text = oggettiScolastici[indiciScelti[number]];
                parola.clip = Resources.Load<AudioClip>("Audio/DisciplineScolastiche/Spagnolo/LecturaHablar/Parole/" + oggettiScolastici[indiciScelti[number]]);
                parola.Play();
                display.color = Color.white;
            }
            else if (categoria == "Emozioni")
            {
                List<int> indiciScelti = new List<int> { };
                List<int> indici = new List<int> { };
                for (int x = 0; x < 10; x++)
                {
                    indiciScelti.Add(x);
                }
                for (int w = 0; w < 10; w++)
                {
                    int index = Random.Range(0, indiciScelti.Count);
                    Oggetti[w].sprite = Resources.Load<Sprite>("Immagini/DisciplineScolastiche/Spagnolo/Lectura-hablar/Emozioni/" + emozioni[indiciScelti[index]]);
                    indici.Add(indiciScelti[index]);
                    indiciScelti.Remove(indiciScelti[index]);
                    animazioneBersaglio[w].Play();
                    Bersagli[w].GetComponent<AudioSource>().Play();
                    Bersagli[w].GetComponent<SpriteRenderer>().sortingOrder = 3;
                    Bersagli[w].transform.GetChild(0).GetComponent<SpriteRenderer>().sortingOrder = 4;
                    if (!Bersagli[w].transform.GetChild(0).GetComponent<Animation>().isPlaying)
                    { Bersagli[w].transform.GetChild(0).GetComponent<Animation>().Play(); }
                    yield return new WaitForSeconds(0.3f);
                }
                number = Random.Range(0, 10);
                display.text = emozioni[indici[number]];
                parola.clip = Resources.Load<AudioClip>("Audio/DisciplineScolastiche/Spagnolo/LecturaHablar/Parole/" + emozioni[indici[number]]);
                parola.Play();
                display.color = Color.white;
            }
            else if (categoria == "Famiglia")
            {
                // Famiglia has ten words, so only their order and the chosen target change between
                // rounds.
                List<int> indici = new List<int> { };
                List<int> indiciScelti = new List<int>{ };
                for (int x = 0; x < 10; x++)
                {
                    indici.Add(x);
                }
                for (int w = 0; w < 10; w++)
                {
                    int index = Random.Range(0, indici.Count);
                    Oggetti[w].sprite = Resources.Load<Sprite>("Immagini/DisciplineScolastiche/Spagnolo/Lectura-hablar/Famiglia/" + famiglia[indici[index]]);
                    indiciScelti.Add(indici[index]);
                    indici.Remove(indici[index]);
                    animazioneBersaglio[w].Play();
                    Bersagli[w].GetComponent<AudioSource>().Play();
                    Bersagli[w].GetComponent<SpriteRenderer>().sortingOrder = 3;
                    Bersagli[w].transform.GetChild(0).GetComponent<SpriteRenderer>().sortingOrder = 4;
                    if (!Bersagli[w].transform.GetChild(0).GetComponent<Animation>().isPlaying)
                    { Bersagli[w].transform.GetChild(0).GetComponent<Animation>().Play(); }
                    yield return new WaitForSeconds(0.3f);
                }
                number = Random.Range(0, 10);
                display.text = famiglia[indiciScelti[number]];
                parola.clip = Resources.Load<AudioClip>("Audio/DisciplineScolastiche/Spagnolo/LecturaHablar/Parole/" + famiglia[indiciScelti[number]]);
                parola.Play();
                display.color = Color.white;
            }
            else if (categoria == "Sport")
            {
                List<int> indiciScelti = new List<int> { };
                List<int> indici = new List<int> { };
                for (int x = 0; x < 12; x++)
                {
                    indiciScelti.Add(x);
                }
                for (int w = 0; w < 10; w++)
                {
                    int index = Random.Range(0, indiciScelti.Count);
                    Oggetti[w].sprite = Resources.Load<Sprite>("Immagini/DisciplineScolastiche/Spagnolo/Lectura-hablar/Sport/" + sport[indiciScelti[index]]);
                    indici.Add(indiciScelti[index]);
                    indiciScelti.Remove(indiciScelti[index]);
                    animazioneBersaglio[w].Play();
                    Bersagli[w].GetComponent<AudioSource>().Play();
                    Bersagli[w].GetComponent<SpriteRenderer>().sortingOrder = 3;
                    Bersagli[w].transform.GetChild(0).GetComponent<SpriteRenderer>().sortingOrder = 4;
                    if (!Bersagli[w].transform.GetChild(0).GetComponent<Animation>().isPlaying)
                    { Bersagli[w].transform.GetChild(0).GetComponent<Animation>().Play(); }
                    yield return new WaitForSeconds(0.3f);
                }
                number = Random.Range(0, 10);
                display.text = sport[indici[number]];
                parola.clip = Resources.Load<AudioClip>("Audio/DisciplineScolastiche/Spagnolo/LecturaHablar/Parole/" + sport[indici[number]]);
                parola.Play();
                display.color = Color.white;
            }
            else if (categoria == "Aspetto fisico")
            {
                // Ten of the thirteen appearance words are drawn, so three are left out each
                // round.
                List<int> indici = new List<int> { };
                List<int> indiciScelti = new List<int> { };
                for (int x = 0; x < 13; x++)
                {
                    indici.Add(x);
                }
                for (int w = 0; w < 10; w++)
                {
                    int index = Random.Range(0, indici.Count);
                    Oggetti[w].sprite = Resources.Load<Sprite>("Immagini/DisciplineScolastiche/Spagnolo/Lectura-hablar/Aspetto fisico/" + aspettoFisico[indici[index]]);
                    indiciScelti.Add(indici[index]);
                    indici.Remove(indici[index]);
                    animazioneBersaglio[w].Play();
                    Bersagli[w].GetComponent<AudioSource>().Play();
                    Bersagli[w].GetComponent<SpriteRenderer>().sortingOrder = 3;
                    Bersagli[w].transform.GetChild(0).GetComponent<SpriteRenderer>().sortingOrder = 4;
                    if (!Bersagli[w].transform.GetChild(0).GetComponent<Animation>().isPlaying)
                    { Bersagli[w].transform.GetChild(0).GetComponent<Animation>().Play(); }
                    yield return new WaitForSeconds(0.3f);
                }
                number = Random.Range(0, 10);
                display.text = aspettoFisico[indiciScelti[number]];
                parola.clip = Resources.Load<AudioClip>("Audio/DisciplineScolastiche/Spagnolo/LecturaHablar/Parole/" + aspettoFisico[indiciScelti[number]]);
                parola.Play();
                display.color = Color.white;
            }
            else if (categoria == "Città")
            {
                // Ten of the thirteen places are drawn, again with indiciScelti as the pool and
                // indici as the slot order.
                List<int> indiciScelti = new List<int> { };
                List<int> indici = new List<int> { };
                for (int x = 0; x < 13; x++)
                {
                    indiciScelti.Add(x);
                }
                for (int w = 0; w < 10; w++)
                {
                    int index = Random.Range(0, indiciScelti.Count);
                    Oggetti[w].sprite = Resources.Load<Sprite>("Immagini/DisciplineScolastiche/Spagnolo/Lectura-hablar/Città/" + città[indiciScelti[index]]);
                    indici.Add(indiciScelti[index]);
                    indiciScelti.Remove(indiciScelti[index]);
                    animazioneBersaglio[w].Play();
                    Bersagli[w].GetComponent<AudioSource>().Play();
                    Bersagli[w].GetComponent<SpriteRenderer>().sortingOrder = 3;
                    Bersagli[w].transform.GetChild(0).GetComponent<SpriteRenderer>().sortingOrder = 4;
                    if (!Bersagli[w].transform.GetChild(0).GetComponent<Animation>().isPlaying)
                    { Bersagli[w].transform.GetChild(0).GetComponent<Animation>().Play(); }
                    yield return new WaitForSeconds(0.3f);
                }
                number = Random.Range(0, 10);
                display.text = città[indici[number]];
                parola.clip = Resources.Load<AudioClip>("Audio/DisciplineScolastiche/Spagnolo/LecturaHablar/Parole/" + città[indici[number]]);
                parola.Play();
                display.color = Color.white;
            }
            else if (categoria == "Mestieri")
            {
                // Ten of the twelve jobs are drawn each round.
                List<int> indici = new List<int> { };
                List<int> indiciScelti = new List<int> { };
                for (int x = 0; x < 12; x++)
                {
                    indici.Add(x);
                }
                for (int w = 0; w < 10; w++)
                {
                    int index = Random.Range(0, indici.Count);
                    Oggetti[w].sprite = Resources.Load<Sprite>("Immagini/DisciplineScolastiche/Spagnolo/Lectura-hablar/Mestieri/" + mestieri[indici[index]]);
                    indiciScelti.Add(indici[index]);
                    indici.Remove(indici[index]);
                    animazioneBersaglio[w].Play();
                    Bersagli[w].GetComponent<AudioSource>().Play();
                    Bersagli[w].GetComponent<SpriteRenderer>().sortingOrder = 3;
                    Bersagli[w].transform.GetChild(0).GetComponent<SpriteRenderer>().sortingOrder = 4;
                    if (!Bersagli[w].transform.GetChild(0).GetComponent<Animation>().isPlaying)
                    { Bersagli[w].transform.GetChild(0).GetComponent<Animation>().Play(); }
                    yield return new WaitForSeconds(0.3f);
                }
                number = Random.Range(0, 10);
                display.text = mestieri[indiciScelti[number]];
                parola.clip = Resources.Load<AudioClip>("Audio/DisciplineScolastiche/Spagnolo/LecturaHablar/Parole/" + mestieri[indiciScelti[number]]);
                parola.Play();
                display.color = Color.white;
            }
            else if (categoria == "Parti del corpo")
            {
                // Parti del corpo has ten words, all shown each round in shuffled slots.
                List<int> indiciScelti = new List<int> { };
                List<int> indici = new List<int> { };
                for (int x = 0; x < 10; x++)
                {
                    indiciScelti.Add(x);
                }
                for (int w = 0; w < 10; w++)
                {
                    int index = Random.Range(0, indiciScelti.Count);
                    Oggetti[w].sprite = Resources.Load<Sprite>("Immagini/DisciplineScolastiche/Spagnolo/Lectura-hablar/Parti del corpo/" + partiDelCorpo[indiciScelti[index]]);
                    indici.Add(indiciScelti[index]);
                    indiciScelti.Remove(indiciScelti[index]);
                    animazioneBersaglio[w].Play();
                    Bersagli[w].GetComponent<AudioSource>().Play();
                    Bersagli[w].GetComponent<SpriteRenderer>().sortingOrder = 3;
                    Bersagli[w].transform.GetChild(0).GetComponent<SpriteRenderer>().sortingOrder = 4;
                    if (!Bersagli[w].transform.GetChild(0).GetComponent<Animation>().isPlaying)
                    { Bersagli[w].transform.GetChild(0).GetComponent<Animation>().Play(); }
                    yield return new WaitForSeconds(0.3f);
                }
                number = Random.Range(0, 10);
                display.text = partiDelCorpo[indici[number]];
                parola.clip = Resources.Load<AudioClip>("Audio/DisciplineScolastiche/Spagnolo/LecturaHablar/Parole/" + partiDelCorpo[indici[number]]);
                parola.Play();
                display.color = Color.white;
            }
            else if (categoria == "Meteo")
            {
                // Meteo has ten words, so each round shows all of them in a new order.
                List<int> indici = new List<int> { };
                List<int> indiciScelti = new List<int> { };
                for (int x = 0; x < 10; x++)
                {
                    indici.Add(x);
                }
                for (int w = 0; w < 10; w++)
                {
                    int index = Random.Range(0, indici.Count);
                    Oggetti[w].sprite = Resources.Load<Sprite>("Immagini/DisciplineScolastiche/Spagnolo/Lectura-hablar/Meteo/" + meteo[indici[index]]);
                    indiciScelti.Add(indici[index]);
                    indici.Remove(indici[index]);
                    animazioneBersaglio[w].Play();
                    Bersagli[w].GetComponent<AudioSource>().Play();
                    Bersagli[w].GetComponent<SpriteRenderer>().sortingOrder = 3;
                    Bersagli[w].transform.GetChild(0).GetComponent<SpriteRenderer>().sortingOrder = 4;
                    if (!Bersagli[w].transform.GetChild(0).GetComponent<Animation>().isPlaying)
                    { Bersagli[w].transform.GetChild(0).GetComponent<Animation>().Play(); }
                    yield return new WaitForSeconds(0.3f);
                }
                number = Random.Range(0, 10);
                display.text = meteo[indiciScelti[number]];
                parola.clip = Resources.Load<AudioClip>("Audio/DisciplineScolastiche/Spagnolo/LecturaHablar/Parole/" + meteo[indiciScelti[number]]);
                parola.Play();
                display.color = Color.white;
            }
            // The hint button plays forward from time 0 each round, resetting the reversed state
            // left by Verifica or AttivaSuggerimento.
            if (prompt)
            {
                animazioneSuggerimento["ApparizioneSuggerimento"].speed = 1;
                animazioneSuggerimento["ApparizioneSuggerimento"].time = 0;
                animazioneSuggerimento.Play();
            }
            // The short pause lets the hint start before the targets become clickable.
            yield return new WaitForSeconds(0.3f);
            for (int count=0; count < 10; count++)
            {
                // Clicks count only from here, after all ten slots are filled and the target word
                // is shown.
                Bersagli[count].enabled = true;
            }
            // Resetting the timer as clicking is enabled means the reaction time covers only the
            // wait for a click, not the 3 s spawn.
            treazione = 0;
            treazioneattivo = true;
            // The round is counted here, when it is set up, not when it is answered.
            quantità--;
        }
        else
        {
            // The first child of the Scurisci object is turned off before Attiva(true) is called
            // on it.
            scurisci.transform.GetChild(0).gameObject.SetActive(false);
            scurisci.Attiva(true);
            // The average reaction time uses integer division of total milliseconds by the number
            // of clicks. For example, 1200, 900 and 1500 sum to 3600, divided by 3 gives 1200 ms;
            // 1000 and 1001 give 1000. The string goes into a static field, so it is still there
            // after the scene changes.
            GestoreLecturaHablarParametri.risultati="Esercizi corretti: " + corretti.ToString() + "/" + (corretti + errati).ToString() + "\nTempo di reazione medio: " + (listaTreazione.Sum() / listaTreazione.Count).ToString() + "ms";
            // The settings scene replaces this one, ending the round loop between Run and
            // Verifica.
            SceneManager.LoadScene("Lectura-hablarParametri");
            yield return null;
        }  
    }
}
