/*
 * Runs a word-recognition game in rounds: ten targets each show a picture drawn at random from one
 * vocabulary category, one of those words is shown and spoken, and the player clicks the matching
 * target. Awake reads the exercise settings from JSON text on a scene object and starts Run. Run
 * fills and opens the targets, picks the word, enables the colliders and starts the reaction
 * timer. Update turns a click on an enabled target into a reaction-time sample and starts
 * Verifica, which scores the answer, resets the targets and starts Run again, so rounds chain Run,
 * click, Verifica, Run. The counters quantità, corretti, errati and listaTreazione are shared
 * along that chain, and when quantità reaches zero Run writes a summary to
 * GestoreReadingSpeakingParametri.risultati and loads the settings scene.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Newtonsoft.Json.Linq;
using System.Linq;

/// <summary>
/// Every loop over the targets runs to ten, so the inspector arrays Bersagli, Oggetti and
/// animazioneBersaglio must each hold at least ten entries.
/// </summary>
public class GestoreReadingSpeaking : MonoBehaviour
{
    //Dati parametri
    private string[] classi = { "I", "II", "III", "IV", "V" };

    /// <summary>
    /// Category names, indexed by the JSON "categoria" value, so "3" gives "Animali". Run matches
    /// categoria against these exact strings with one branch per entry, so renaming an entry here
    /// needs the same rename in Run.
    /// </summary>
    private string[] categorie = { "Colori", "Numeri", "Oggetti scolastici", "Animali", "Giocattoli", "Parti del corpo", "Cibo", "Mobili", "Vestiti", "Nazionalità", "Veicoli", "Emozioni", "Famiglia", "Attività", "Sports", "Meteo", "Aspetto fisico", "Città", "Mestieri", "Paesaggi", "Salute"};
    private string categoria;
    private string classe;
    private string ordinamento;

    //Dati esercizio corrente
    private List<string> colori = new List<string> { "Red", "Black", "Blue", "Brown", "Green", "Orange", "Pink", "Purple", "White", "Yellow" };
    /// <summary>
    /// Each word list also supplies file names. Run appends an entry to the image folder path for
    /// the sprite and to the audio path for the spoken clip, and Verifica compares sprite names
    /// with the displayed entry. Run sizes its index pools to these lengths (27 here), so adding or
    /// removing an entry needs the matching loop bound changed too.
    /// </summary>
    private List<string> animali = new List<string> { "Bird", "Cat", "Cow", "Dog", "Fish", "Frog", "Hamster", "Pig", "Rabbit", "Sheep", "Mouse", "Hen", "Horse", "Chick", "Duck", "Turkey", "Donkey", "Whale", "Tiger", "Snake", "Giraffe", "Bear", "Elephant", "Crocodile", "Hippo", "Parrot", "Dolphin" };
    private List<string> oggettiScolastici = new List<string> { "Book", "Exercise book", "Glue", "Pen", "Pencil case", "Pencil", "Rubber", "Rucksack", "Ruler", "Sharpener", "Desk", "Bin", "Chair", "Door", "Window", "Clock", "Board" };
    private List<string> numeri = new List<string> { "One", "Two", "Three", "Four", "Five", "Six", "Seven", "Eight", "Nine", "Ten", "Eleven", "Twelve", "Thirteen", "Fourteen", "Fifteen", "Sixteen", "Seventeen", "Eighteen", "Nineteen", "Twenty", "Twenty-one", "Twenty-two", "Twenty-three", "Twenty-four", "Twenty-five", "Twenty-six", "Twenty-seven", "Twenty-eight", "Twenty-nine", "Thirty", "Thirty-one", "Thirty-two", "Thirty-three", "Thirty-four", "Thirty-five", "Thirty-six", "Thirty-seven", "Thirty-eight", "Thirty-nine", "Forty", "Forty-one", "Forty-two", "Forty-three", "Forty-four", "Forty-five", "Forty-six", "Forty-seven", "Forty-eight", "Forty-nine", "Fifty", "Fifty-one", "Fifty-two", "Fifty-three", "Fifty-four", "Fifty-five", "Fifty-six", "Fifty-seven", "Fifty-eight", "Fifty-nine", "Sixty", "Sixty-one", "Sixty-two", "Sixty-three", "Sixty-four", "Sixty-five", "Sixty-six", "Sixty-seven", "Sixty-eight", "Sixty-nine", "Seventy", "Seventy-one", "Seventy-two", "Seventy-three", "Seventy-four", "Seventy-five", "Seventy-six", "Seventy-seven", "Seventy-eight", "Seventy-nine", "Eighty", "Eighty-one", "Eighty-two", "Eighty-three", "Eighty-four", "Eighty-five", "Eighty-six", "Eighty-seven", "Eighty-eight", "Eighty-nine", "Ninety", "Ninety-one", "Ninety-two", "Ninety-three", "Ninety-four", "Ninety-five", "Ninety-six", "Ninety-seven", "Ninety-eight", "Ninety-nine", "One hundred" };
    private List<string> giocattoli = new List<string> { "Ball", "Bike", "Building blocks", "Cards", "Doll", "Robot", "Rollerblades", "Skate", "Teddy", "Videogame" };
    private List<string> emozioni = new List<string> { "Sad", "Worried", "Happy", "Cold", "Scared", "Hot", "Bored", "Angry", "Shy", "Tired" };
    private List<string> nazionalità = new List<string> { "United kingdom", "France", "China", "Germany", "Russia", "India", "Morocco", "Italy", "Spain", "Romania" };
    private List<string> partiDelCorpo = new List<string> { "Hair", "Ear", "Head", "Mouth", "Nose", "Eye", "Arm", "Legs", "Foot", "Hand" };
    private List<string> vestiti = new List<string> { "Dress", "Shoes", "Shirt", "Jacket", "Jumper", "Skirt", "Socks", "T-Shirt", "Trousers", "Cap" };
    /// <summary>
    /// Used when ordinamento is "Primaria", and ciboMedie otherwise. The two lists share words such
    /// as "Apple" but load their sprites from different folders.
    /// </summary>
    private List<string> ciboElementari = new List<string> { "Water", "Milk", "Meat", "Cake", "Salad", "Cheese", "Sandwiches", "Chips", "Apple", "Ice cream", "Chocolate", "Biscuit", "Carrot", "Tomato", "Jam", "Strawberry", "Fruit juice", "Egg" };
    private List<string> ciboMedie = new List<string> { "Apple", "Apricot", "Artichoke", "Bread", "Broccoli", "Carrot", "Cheese", "Chicken", "Chips", "Courgette", "Egg", "Grapes", "Icecream", "Lemon", "Melon", "Milk", "Orange juice", "Orange", "Peach", "Pear", "Pineapple", "Potato", "Salad", "Salmon", "Sweetcorn", "Tomato", "Tuna", "Water", "Watermelon" };
    private List<string> veicoli = new List<string> { "Bike", "Motor bike", "Truck", "Bus", "Plane", "Underground", "Car", "Boat", "Train", "Helicopter" };
    private List<string> mobili = new List<string> { "Fridge", "Shower", "Cooker", "Mirror", "Table", "Rug", "Bed", "Sofa", "Wardrobe", "Bookshelf" };
    private List<string> famiglia = new List<string> { "Aunt", "Brother", "Dad", "Grandfather", "Grandmother", "Mother", "Parents", "Sister", "Uncle", "Grandparents" };
    private List<string> sports = new List<string> { "Athletics", "Basketball", "Cricket", "Cycling", "Football", "Gymnastics", "Ice skating", "Karate", "Rugby", "Skiing", "Swimming", "Volleyball" };
    private List<string> attività = new List<string> { "Do homework", "Get dressed", "Get up", "Go to bed", "Go to school", "Have a shower", "Watch tv", "Play videogame", "Listen to music", "Have lunch" };
    private List<string> meteo = new List<string> { "Cloudy", "Foggy", "Raining", "Snowing", "Sunny", "Windy", "Rainbow", "Cold", "Hot", "Storm" };
    private List<string> aspettoFisico = new List<string> { "Bald", "Beard", "Curly", "Freckles", "Fringe", "Moustache", "Old", "Overweight", "Pony tail", "Scar", "Slim", "Straight", "Wavy", "Young" };
    private List<string> città = new List<string> { "Bank", "Bus stop", "Cafè", "Car park", "Church", "Hospital", "Library", "Market", "Park", "Police station", "Post office", "Sports center", "Train station" };
    private List<string> mestieri = new List<string> { "Accountant", "Builder", "Chef", "Factory worker", "Farmer", "Hairdresser", "Journalist", "Lawyer", "Mechanic", "Nurse", "Office worker", "Police officer", "Web developer" };
    private List<string> paesaggi = new List<string> { "Cliff", "Desert", "Forest", "Hill", "Island", "Lake", "Mountain", "River", "Rocks", "Sea", "Valley", "Volcano", "Waterfall" };
    private List<string> salute = new List<string> { "Backache", "Cold", "Cough", "Dizzy", "Flu", "Headache", "High temperature", "Rash", "Sore throat", "Stomach ache", "Toothache" };
    /// <summary>
    /// Picture renderers for the ten slots, filled in order by Run, so slot i gets the i-th drawn
    /// word. After a miss, Verifica searches them by sprite name to point out the right answer.
    /// </summary>
    public SpriteRenderer[] Oggetti;
    /// <summary>
    /// Rounds still to play. Run decrements it once per round and shows the results when it finds
    /// it at zero or below.
    /// </summary>
    private int quantità;
    /// <summary>
    /// Score counters. Only Verifica changes them, and both summary strings read them.
    /// </summary>
    private int corretti;
    private int errati;

    //Riferimenti ai singoli componenti
    public Scurisci scurisci;
    /// <summary>
    /// Shows the word to find. Its text is what Verifica and AttivaSuggerimento compare sprite
    /// names against, and it stays empty from the end of a check until Run picks the next word.
    /// </summary>
    public TextMeshPro display;
    public GameObject maincamera;
    public GameObject popUpRiprova;
    public GameObject caricamento;
    /// <summary>
    /// Hint icon animation. Its clip "ApparizioneSuggerimento" plays forward to show the icon and
    /// backwards (speed -1) to hide it. The same object carries the hint Button wired in Awake.
    /// </summary>
    public Animation animazioneSuggerimento;
    /// <summary>
    /// Opening animations, one per slot, which Run starts in slot order.
    /// </summary>
    public Animation[] animazioneBersaglio;
    public AudioSource corretto;
    public AudioSource errato;
    /// <summary>
    /// Plays the spoken word. Run swaps its clip every round.
    /// </summary>
    public AudioSource parola;
    /// <summary>
    /// Clickable targets, whose first child holds the picture sprite. Their colliders are disabled
    /// while a check runs and re-enabled by Run, and this is what stops clicks from counting while
    /// targets animate.
    /// </summary>
    public CircleCollider2D[] Bersagli;

    //Misurazione tempo di reazione
    private List<int> listaTreazione = new List<int>();
    /// <summary>
    /// Seconds since the targets were last enabled. Update advances it while treazioneattivo is
    /// true.
    /// </summary>
    private float treazione;
    /// <summary>
    /// Run sets it once the targets are live, and the first valid click clears it, so each round
    /// adds at most one sample.
    /// </summary>
    private bool treazioneattivo;

    //Modalità suggerimento
    private bool prompt;

    // Use this for initialization
    void Awake ()
    {
        //Se lo schermo è verticale allarga la camera senza deformare la visuale
        if ((float)Screen.width / (float)Screen.height < 1.4f)
        {
            // Aspect ratios below 1.4 count as narrow: 4:3 gives 1.33 and is widened, while 16:9
            // gives 1.78 and is left alone. A larger orthographic size shows more of the scene
            // without stretching it.
            Camera.main.orthographicSize = 6;
        }
        if ((float)Screen.width / (float)Screen.height < 1.4f)
        {
            // The same test, applied to a perspective camera's field of view. Both properties are
            // set whichever projection the camera uses.
            Camera.main.fieldOfView = 63;
        }

        //Recupero i dati del singolo esercizio
        JObject esercizio = JObject.Parse(GameObject.Find("JsonParametri(Clone)").GetComponent<Text>().text);

        //Setting popup
        popUpRiprova.transform.GetChild(0).GetChild(1).GetComponent<Button>().onClick.AddListener(() =>
        {
            // Ends the session early from the retry popup. The average is an integer division of
            // milliseconds, so samples of 751 and 1200 give 1951 / 2 = 975 ms. The summary is
            // stored in a static field, which keeps its value across the scene load that follows.
            GestoreReadingSpeakingParametri.risultati = "Esercizi corretti: " + corretti + "/" + (corretti + errati) + "\nTempo di reazione medio: " + listaTreazione.Sum() / listaTreazione.Count + "ms";
            // Loading another scene destroys this object, and its running coroutines stop with it.
            SceneManager.LoadScene("Reading-speakingParametri");
        });

        //Settaggio suggerimento
        animazioneSuggerimento.GetComponent<Button>().onClick.AddListener(() =>
        {
            // The hint button drops five wrong targets, as done in AttivaSuggerimento.
            AttivaSuggerimento();
        });

        //Settaggio esercizio
        prompt = esercizio["prompt"].ToString() == "1"; //Consiste nell'attivazione del messaggio di aiuto
        // Number of rounds. A value of 0 or less sends the first call to Run straight to the
        // results branch.
        quantità = int.Parse(esercizio["quantità"].ToString());
        // Index into categorie. A value outside 0–20 throws here, before any round starts.
        categoria = categorie[int.Parse(esercizio["categoria"].ToString())];
        // The settings screen sends the ordering's dropdown index; this value is compared only with
        // "Primaria", and only by the food category.
        ordinamento = new[] { "Primaria", "Media" }[int.Parse(esercizio["ordinamento"].ToString())]; //Primaria e Media
        // Index into classi, valid from 0 to 4.
        classe = classi[int.Parse(esercizio["classe"].ToString())];

        //Avvia il gioco
        StartCoroutine(Run());
    }

    /// <summary>
    /// Runs every frame. It advances the reaction timer and turns a left-button press on a collider
    /// into an answer.
    /// </summary>
    private void Update()
    {
        //Misurazione tempo di reazione
        if(treazioneattivo)
        {
            // Frame times add up in seconds here. The reset to zero happens in Run, not in this
            // method.
            treazione += Time.deltaTime;
        }

        // Only the frame of the press counts, so holding the button down answers once.
        if (Input.GetMouseButtonDown(0))
        {
            //Ray cast
            RaycastHit2D hit = Physics2D.GetRayIntersection(Camera.main.ScreenPointToRay(Input.mousePosition));
            // When nothing is under the pointer the hit has a null collider, and the press is
            // ignored without recording a sample.
            if (hit.collider != null)
            {
                // The sample is recorded only for a press on an enabled target. Seconds become
                // milliseconds here: 0.75 s is stored as 750.
                listaTreazione.Add((int)(treazione*1000));

                // Stopping the clock leaves treazione as it is until Run zeroes it. StartCoroutine
                // runs Verifica up to its first yield straight away, so the targets are disabled
                // within this same frame.
                treazioneattivo = false;

                //Verifica se l'oggetto è quello giusto
                StartCoroutine(Verifica(hit.collider.gameObject));
            }
        }
    }

    /// <summary>
    /// Scores one click. The hit target falls, and after 0.5 s its picture is compared with the
    /// displayed word. A miss highlights the right slot, and two seconds later the targets still
    /// standing are dropped. Two seconds after that the display is cleared and Run starts the next
    /// round, so a check takes about 4.5 s in all.
    /// </summary>
    IEnumerator Verifica(GameObject oggetto)
    {
        // Stays null on a correct answer. On a miss it holds the slot whose highlight must be
        // stopped later.
        GameObject OggettoCorretto = null;
        // This click sound comes from the manager's own AudioSource, separate from the corretto
        // and errato sources.
        GetComponent<AudioSource>().Play();

        //Se il suggerimento è stato chiamato lo ferma e fa sparire il pugno
        if(prompt && animazioneSuggerimento["ApparizioneSuggerimento"].speed!=-1)
        {
            // Runs only when hints are on and the hint has not already been put away. Playing the
            // clip backwards from its end reverses the icon's appearance. AttivaSuggerimento
            // leaves speed at -1, so a hint that was already used is not reversed a second time.
            animazioneSuggerimento["ApparizioneSuggerimento"].speed = -1;
            animazioneSuggerimento["ApparizioneSuggerimento"].time = animazioneSuggerimento["ApparizioneSuggerimento"].length;
            animazioneSuggerimento.Play();
        }

        //Effettua l'animazione del bersaglio colpito
        for (int i = 0; i<10; i++)
        {
            // Disabling all ten colliders locks out further answers until Run enables them again.
            Bersagli[i].enabled = false;
        }

        // Sorting orders 1 and 2 put the hit target below the others, which Run sets to 3 and 4.
        // Run restores this target's orders in the next round.
        oggetto.GetComponent<SpriteRenderer>().sortingOrder = 1;
        oggetto.transform.GetChild(0).GetComponent<SpriteRenderer>().sortingOrder = 2;
        oggetto.GetComponent<Animation>().Play("Colpo");
        // Lets the hit animation play before the verdict is shown.
        yield return new WaitForSeconds(0.5f);

        //Se un bersaglio è azzeccato
        if (oggetto.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite.name == display.text)
        {
            // The answer is correct when the picture's sprite name equals the displayed word. This
            // relies on Run loading each sprite with the same list string it writes to the
            // display.
            display.color = Color.green;
            corretti++;
            corretto.Play();
        }
        else
        {
            // On a wrong answer the word turns red, and the same name comparison finds the slot
            // that does hold it.
            display.color = Color.red;
            errati++;
            errato.Play();
            // Oggetti is searched here, not Bersagli. The break keeps the first match, and only
            // one slot can match because Run draws ten distinct entries.
            for(int i = 0; i < Oggetti.Length; i++)
            {
                if(Oggetti[i].GetComponent<SpriteRenderer>().sprite.name == display.text)
                {
                    OggettoCorretto = Oggetti[i].transform.gameObject;
                    // The animation on that slot's child points out the right answer. It is
                    // stopped and the child hidden two seconds later.
                    OggettoCorretto.transform.GetChild(0).GetComponent<Animation>().Play();
                    break;
                }
            }
        }
        // Started without waiting, so the blinking runs alongside the two-second pause below.
        StartCoroutine(animazioneDisplay());

        yield return new WaitForSeconds(2);
        if (OggettoCorretto)
        {
            // Stopping the animation alone would leave the highlight in whatever pose it had
            // reached, so the child renderer is hidden as well.
            OggettoCorretto.transform.GetChild(0).GetComponent<Animation>().Stop();
            OggettoCorretto.transform.GetChild(0).GetComponent<SpriteRenderer>().enabled = false;
        }
        
        // One sound for the whole reset, played from the first target's source.
        Bersagli[0].GetComponent<AudioSource>().Play();
        for (int i = 0; i < 10; i++)
        {
            // Targets are filtered on the x component of their rotation quaternion being exactly
            // zero. Any target whose rotation has a nonzero x is left as it is.
            if(Bersagli[i].transform.rotation.x == 0)
            {
                Bersagli[i].GetComponent<Animation>().Play("Colpo");
            }
        }

        // The display is cleared only after the 1.2 s blink has finished, so animazioneDisplay
        // cannot write the word back afterwards.
        yield return new WaitForSeconds(2);
        display.text = "";
        // Starts the next round. quantità was already decremented when this round began, so after
        // the last answer this call goes straight to the results.
        StartCoroutine(Run());
    }

    /// <summary>
    /// Blinks the display three times, switching off and on every 0.2 s for 1.2 s in all. It ends
    /// on the text it captured at the start and leaves the colour Verifica set unchanged.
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
    /// Drops five targets that do not show the displayed word, leaving five, one of them correct,
    /// and then hides the hint icon.
    /// </summary>
    private void AttivaSuggerimento()
    {
        Bersagli[0].GetComponent<AudioSource>().Play();

        //Sceglie 5 bersagli sbagliati da mettere su
        List<int> bersagliStart = new List<int> { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9 };

        //Li alza riducendo i bersagli a 5
        for (int i = 0; i < 5; i++)
        {
            // Random.Range with int arguments excludes the upper bound, so scelto is always a
            // valid position in the shrinking list.
            int scelto = Random.Range(0, bersagliStart.Count);

            //Fa in modo che non scelga quello corretto attualmente selezionato
            if (Bersagli[bersagliStart[scelto]].transform.GetChild(0).GetComponent<SpriteRenderer>().sprite.name != display.text)
            {
                // A wrong target falls and leaves the candidate list, so it cannot be picked
                // twice.
                Bersagli[bersagliStart[scelto]].GetComponent<Animation>().Play("Colpo");
                // Removing by value is exact here because the list holds the distinct slot numbers
                // 0–9.
                bersagliStart.Remove(bersagliStart[scelto]);
            }
            else
            {
                // Picking the correct slot repeats the same step. The correct slot never leaves
                // the list, and before the fifth pick six candidates remain, five of them wrong,
                // so a wrong pick is always possible.
                i--;
            }
        }

        //Fa sparire il pugno
        animazioneSuggerimento["ApparizioneSuggerimento"].speed = -1;
        // The same reverse-play step as in Verifica. speed stays at -1, which Verifica reads as
        // already hidden.
        animazioneSuggerimento["ApparizioneSuggerimento"].time = animazioneSuggerimento["ApparizioneSuggerimento"].length;
        animazioneSuggerimento.Play();
    }

    /// <summary>
    /// Plays one round, or shows the results when no rounds remain. Every category branch follows
    /// one pattern. It builds a pool of list indices 0..N-1, with N the length of that category's
    /// list. It then draws ten without replacement, filling Oggetti in order and opening one target
    /// every 0.3 s. Finally it picks one of the ten drawn words as the answer, shows it and speaks
    /// it. After the branch, the hint appears if enabled, the colliders are enabled and the timer
    /// starts.
    /// </summary>
    IEnumerator Run()
    {
        //Se la quantità è maggiore di 0
        if (quantità > 0)
        {
            //Genera esercizio in base alla categoria
            if (categoria == "Colori")
            {
                // The pool holds all 10 colours, so every round shows the whole list in a new
                // order.
                List<int> indici = new List<int>();
                List<int> indiciScelti = new List<int>();

                for(int i = 0; i < 10; i++)
                {
                    indici.Add(i);
                }

                for (int i = 0; i < 10; i++)
                {
                    // Draws without replacement. For example, with the pool {0..9} and scelto 3,
                    // "Brown" goes into slot 0, 3 is recorded, and 3 leaves the pool, leaving nine
                    // choices for slot 1.
                    int scelto = Random.Range(0, indici.Count);
                    Oggetti[i].sprite = Resources.Load<Sprite>("Immagini/DisciplineScolastiche/Inglese/Reading-speaking/Colori/" + colori[indici[scelto]]);
                    // indiciScelti[k] is the list index shown in slot k, and the answer pick below
                    // depends on that order.
                    indiciScelti.Add(indici[scelto]);
                    indici.Remove(indici[scelto]);

                    //Apertura bersaglio
                    animazioneBersaglio[i].Play();
                    // Each target plays its own opening sound.
                    Bersagli[i].GetComponent<AudioSource>().Play();
                    // Orders 3 and 4 undo the 1 and 2 that Verifica gave the last hit target.
                    Bersagli[i].GetComponent<SpriteRenderer>().sortingOrder = 3;
                    Bersagli[i].transform.GetChild(0).GetComponent<SpriteRenderer>().sortingOrder = 4;
                    // The child's animation is started only when it is not already running, so one
                    // still playing is not restarted.
                    if (!Bersagli[i].transform.GetChild(0).GetComponent<Animation>().isPlaying)
                    {
                        Bersagli[i].transform.GetChild(0).GetComponent<Animation>().Play();
                    }

                    // Spaces out the openings: the tenth target opens 2.7 s after the first.
                    yield return new WaitForSeconds(0.3f);
                }

                //Sceglie nome oggetto
                int declassato = Random.Range(0, 10);
                // declassato picks one of the ten slots, so the answer is always a word on screen.
                // The same string names the audio clip.
                display.text = colori[indiciScelti[declassato]];
                parola.clip = Resources.Load<AudioClip>("Audio/DisciplineScolastiche/Inglese/Reading-speaking/Parole/" + colori[indiciScelti[declassato]]);
                parola.Play();
                // White replaces the red or green left by the last check.
                display.color = Color.white;
            }
            else if (categoria == "Animali")
            {
                // The list names are swapped compared with the Colori branch: here indiciScelti is
                // the pool of 27 and indici records the draws.
                List<int> indiciScelti = new List<int>();
                List<int> indici = new List<int>();
                for (int i = 0; i < 27; i++)
                {
                    indiciScelti.Add(i);
                }

                // Only ten of the 27 animals appear in a round, so the set shown changes from
                // round to round.
                for (int i = 0; i < 10; i++)
                {
                    int scelto = Random.Range(0, indiciScelti.Count);
                    Oggetti[i].sprite = Resources.Load<Sprite>("Immagini/DisciplineScolastiche/Inglese/Reading-speaking/Animali/" + animali[indiciScelti[scelto]]);
                    indici.Add(indiciScelti[scelto]);
                    indiciScelti.Remove(indiciScelti[scelto]);

                    //Apertura bersaglio
                    animazioneBersaglio[i].Play();
                    Bersagli[i].GetComponent<AudioSource>().Play();
                    Bersagli[i].GetComponent<SpriteRenderer>().sortingOrder = 3;
                    Bersagli[i].transform.GetChild(0).GetComponent<SpriteRenderer>().sortingOrder = 4;
                    if (!Bersagli[i].transform.GetChild(0).GetComponent<Animation>().isPlaying)
                    {
                        Bersagli[i].transform.GetChild(0).GetComponent<Animation>().Play();
                    }

                    yield return new WaitForSeconds(0.3f);
                }

                //Sceglie nome oggetto
                int declassato = Random.Range(0, 10);
                // indici[declassato] is the animal shown in slot declassato.
                display.text = animali[indici[declassato]];
                parola.clip = Resources.Load<AudioClip>("Audio/DisciplineScolastiche/Inglese/Reading-speaking/Parole/" + animali[indici[declassato]]);
                parola.Play();
                display.color = Color.white;
            }
            else if (categoria == "Numeri")
            {
                List<int> indici = new List<int>();
                List<int> indiciScelti = new List<int>();

                //Genero elenco indici possibili
                if(classe == "I")
                {
                    for(int i = 0; i < 10; i++)
                    {
                        indici.Add(i);
                    }
                }
                else if(classe == "II")
                {
                    for (int i = 0; i < 20; i++)
                    {
                        indici.Add(i);
                    }
                }
                else
                {
                    // Years III, IV and V share the full range, up to "One hundred".
                    for (int i = 0; i < 100; i++)
                    {
                        indici.Add(i);
                    }
                }

                for (int i = 0; i < 10; i++)
                {
                    int scelto = Random.Range(0, indici.Count);
                    // Sprites are looked up by word, so index 13 loads "Fourteen".
                    Oggetti[i].sprite = Resources.Load<Sprite>("Immagini/DisciplineScolastiche/Inglese/Reading-speaking/Numeri/" + numeri[indici[scelto]]);
                    indiciScelti.Add(indici[scelto]);
                    indici.Remove(indici[scelto]);

                    //Apertura bersaglio
                    animazioneBersaglio[i].Play();
                    Bersagli[i].GetComponent<AudioSource>().Play();
                    Bersagli[i].GetComponent<SpriteRenderer>().sortingOrder = 3;
                    Bersagli[i].transform.GetChild(0).GetComponent<SpriteRenderer>().sortingOrder = 4;
                    if (!Bersagli[i].transform.GetChild(0).GetComponent<Animation>().isPlaying)
                    {
                        Bersagli[i].transform.GetChild(0).GetComponent<Animation>().Play();
                    }

                    yield return new WaitForSeconds(0.3f);
                }

                //Sceglie nome oggetto
                int declassato = Random.Range(0, 10);
                // As in Colori, the answer comes from indiciScelti, the list of drawn indices.
                display.text = numeri[indiciScelti[declassato]];
                parola.clip = Resources.Load<AudioClip>("Audio/DisciplineScolastiche/Inglese/Reading-speaking/Parole/" + numeri[indiciScelti[declassato]]);
                parola.Play();
                display.color = Color.white;
            }
            else if (categoria == "Cibo")
            {
                // The pool and record lists are named as in Animali.
                List<int> indiciScelti = new List<int>();
                List<int> indici = new List<int>();

                // Only the exact string "Primaria" selects the primary list. The other ordering
                // uses ciboMedie.
                if (ordinamento == "Primaria")
                {
                    // All 18 primary foods go into the pool.
                    for (int i = 0; i < 18; i++)
                    {
                        indiciScelti.Add(i);
                    }

                    for (int i = 0; i < 10; i++)
                    {
                        int scelto = Random.Range(0, indiciScelti.Count);
                        // Primary foods have their own image folder, but both lists share one
                        // Parole audio folder, so a word in both lists, such as "Apple", plays the
                        // same clip.
                        Oggetti[i].sprite = Resources.Load<Sprite>("Immagini/DisciplineScolastiche/Inglese/Reading-speaking/Cibo elementari/" + ciboElementari[indiciScelti[scelto]]);
                        indici.Add(indiciScelti[scelto]);
                        indiciScelti.Remove(indiciScelti[scelto]);

                        //Apertura bersaglio
                        animazioneBersaglio[i].Play();
                        Bersagli[i].GetComponent<AudioSource>().Play();
                        Bersagli[i].GetComponent<SpriteRenderer>().sortingOrder = 3;
                        Bersagli[i].transform.GetChild(0).GetComponent<SpriteRenderer>().sortingOrder = 4;
                        if (!Bersagli[i].transform.GetChild(0).GetComponent<Animation>().isPlaying)
                        {
                            Bersagli[i].transform.GetChild(0).GetComponent<Animation>().Play();
                        }

                        yield return new WaitForSeconds(0.3f);
                    }

                    //Sceglie nome oggetto
                    int declassato = Random.Range(0, 10);
                    display.text = ciboElementari[indici[declassato]];
                    parola.clip = Resources.Load<AudioClip>("Audio/DisciplineScolastiche/Inglese/Reading-speaking/Parole/" + ciboElementari[indici[declassato]]);
                    parola.Play();
                }
                else
                {
                    // All 29 middle-school foods go into the pool.
                    for (int i = 0; i < 29; i++)
                    {
                        indiciScelti.Add(i);
                    }

                    for (int i = 0; i < 10; i++)
                    {
                        int scelto = Random.Range(0, indiciScelti.Count);
                        Oggetti[i].sprite = Resources.Load<Sprite>("Immagini/DisciplineScolastiche/Inglese/Reading-speaking/Cibo medie/" + ciboMedie[indiciScelti[scelto]]);
                        indici.Add(indiciScelti[scelto]);
                        indiciScelti.Remove(indiciScelti[scelto]);

                        //Apertura bersaglio
                        animazioneBersaglio[i].Play();
                        Bersagli[i].GetComponent<AudioSource>().Play();
                        Bersagli[i].GetComponent<SpriteRenderer>().sortingOrder = 3;
                        Bersagli[i].transform.GetChild(0).GetComponent<SpriteRenderer>().sortingOrder = 4;
                        if (!Bersagli[i].transform.GetChild(0).GetComponent<Animation>().isPlaying)
                        {
                            Bersagli[i].transform.GetChild(0).GetComponent<Animation>().Play();
                        }

                        yield return new WaitForSeconds(0.3f);
                    }

                    //Sceglie nome oggetto
                    int declassato = Random.Range(0, 10);
                    display.text = ciboMedie[indici[declassato]];
                    parola.clip = Resources.Load<AudioClip>("Audio/DisciplineScolastiche/Inglese/Reading-speaking/Parole/" + ciboMedie[indici[declassato]]);
                    parola.Play();
                }
                // Set once, after whichever sub-branch ran, rather than inside each one.
                display.color = Color.white;
            }
            else if(categoria == "Giocattoli")
            {
                // All 10 toys are shown every round, only their order changes.
                List<int> indici = new List<int>();
                List<int> indiciScelti = new List<int>();
                for (int i = 0; i < 10; i++)
                {
                    indici.Add(i);
                }

                for (int i = 0; i < 10; i++)
                {
                    int scelto = Random.Range(0, indici.Count);
                    Oggetti[i].sprite = Resources.Load<Sprite>("Immagini/DisciplineScolastiche/Inglese/Reading-speaking/Giocattoli/" + giocattoli[indici[scelto]]);
                    indiciScelti.Add(indici[scelto]);
                    indici.Remove(indici[scelto]);

                    //Apertura bersaglio
                    animazioneBersaglio[i].Play();
                    Bersagli[i].GetComponent<AudioSource>().Play();
                    Bersagli[i].GetComponent<SpriteRenderer>().sortingOrder = 3;
                    Bersagli[i].transform.GetChild(0).GetComponent<SpriteRenderer>().sortingOrder = 4;
                    if (!Bersagli[i].transform.GetChild(0).GetComponent<Animation>().isPlaying)
                    {
                        Bersagli[i].transform.GetChild(0).GetComponent<Animation>().Play();
                    }

                    yield return new WaitForSeconds(0.3f);
                }

                //Sceglie nome oggetto
                int declassato = Random.Range(0, 10);
                display.text = giocattoli[indiciScelti[declassato]];
                parola.clip = Resources.Load<AudioClip>("Audio/DisciplineScolastiche/Inglese/Reading-speaking/Parole/" + giocattoli[indiciScelti[declassato]]);
                parola.Play();
                display.color = Color.white;
            }
            else if (categoria == "Mobili")
            {
                // All 10 furniture entries are shown every round.
                List<int> indiciScelti = new List<int>();
                List<int> indici = new List<int>();
                for (int i = 0; i < 10; i++)
                {
                    indiciScelti.Add(i);
                }

                for (int i = 0; i < 10; i++)
                {
                    int scelto = Random.Range(0, indiciScelti.Count);
                    Oggetti[i].sprite = Resources.Load<Sprite>("Immagini/DisciplineScolastiche/Inglese/Reading-speaking/Mobili/" + mobili[indiciScelti[scelto]]);
                    indici.Add(indiciScelti[scelto]);
                    indiciScelti.Remove(indiciScelti[scelto]);

                    //Apertura bersaglio
                    animazioneBersaglio[i].Play();
                    Bersagli[i].GetComponent<AudioSource>().Play();
                    Bersagli[i].GetComponent<SpriteRenderer>().sortingOrder = 3;
                    Bersagli[i].transform.GetChild(0).GetComponent<SpriteRenderer>().sortingOrder = 4;
                    if (!Bersagli[i].transform.GetChild(0).GetComponent<Animation>().isPlaying)
                    {
                        Bersagli[i].transform.GetChild(0).GetComponent<Animation>().Play();
                    }

                    yield return new WaitForSeconds(0.3f);
                }

                //Sceglie nome oggetto
                int declassato = Random.Range(0, 10);
                display.text = mobili[indici[declassato]];
                parola.clip = Resources.Load<AudioClip>("Audio/DisciplineScolastiche/Inglese/Reading-speaking/Parole/" + mobili[indici[declassato]]);
                parola.Play();
                display.color = Color.white;
            }
            else if (categoria == "Parti del corpo")
            {
                // All 10 body parts are shown every round.
                List<int> indici = new List<int>();
                List<int> indiciScelti = new List<int>();
                for (int i = 0; i < 10; i++)
                {
                    indici.Add(i);
                }

                for (int i = 0; i < 10; i++)
                {
                    int scelto = Random.Range(0, indici.Count);
                    Oggetti[i].sprite = Resources.Load<Sprite>("Immagini/DisciplineScolastiche/Inglese/Reading-speaking/Parti del corpo/" + partiDelCorpo[indici[scelto]]);
                    indiciScelti.Add(indici[scelto]);
                    indici.Remove(indici[scelto]);

                    //Apertura bersaglio
                    animazioneBersaglio[i].Play();
                    Bersagli[i].GetComponent<AudioSource>().Play();
                    Bersagli[i].GetComponent<SpriteRenderer>().sortingOrder = 3;
                    Bersagli[i].transform.GetChild(0).GetComponent<SpriteRenderer>().sortingOrder = 4;
                    if (!Bersagli[i].transform.GetChild(0).GetComponent<Animation>().isPlaying)
                    {
                        Bersagli[i].transform.GetChild(0).GetComponent<Animation>().Play();
                    }

                    yield return new WaitForSeconds(0.3f);
                }

                //Sceglie nome oggetto
                int declassato = Random.Range(0, 10);
                display.text = partiDelCorpo[indiciScelti[declassato]];
                parola.clip = Resources.Load<AudioClip>("Audio/DisciplineScolastiche/Inglese/Reading-speaking/Parole/" + partiDelCorpo[indiciScelti[declassato]]);
                parola.Play();
                display.color = Color.white;
            }
            else if (categoria == "Vestiti")
            {
                // All 10 clothes are shown every round.
                List<int> indiciScelti = new List<int>();
                List<int> indici = new List<int>();
                for (int i = 0; i < 10; i++)
                {
                    indiciScelti.Add(i);
                }

                for (int i = 0; i < 10; i++)
                {
                    int scelto = Random.Range(0, indiciScelti.Count);
                    Oggetti[i].sprite = Resources.Load<Sprite>("Immagini/DisciplineScolastiche/Inglese/Reading-speaking/Vestiti/" + vestiti[indiciScelti[scelto]]);
                    indici.Add(indiciScelti[scelto]);
                    indiciScelti.Remove(indiciScelti[scelto]);

                    //Apertura bersaglio
                    animazioneBersaglio[i].Play();
                    Bersagli[i].GetComponent<AudioSource>().Play();
                    Bersagli[i].GetComponent<SpriteRenderer>().sortingOrder = 3;
                    Bersagli[i].transform.GetChild(0).GetComponent<SpriteRenderer>().sortingOrder = 4;
                    if (!Bersagli[i].transform.GetChild(0).GetComponent<Animation>().isPlaying)
                    {
                        Bersagli[i].transform.GetChild(0).GetComponent<Animation>().Play();
                    }

                    yield return new WaitForSeconds(0.3f);
                }

                //Sceglie nome oggetto
                int declassato = Random.Range(0, 10);
                display.text = vestiti[indici[declassato]];
                parola.clip = Resources.Load<AudioClip>("Audio/DisciplineScolastiche/Inglese/Reading-speaking/Parole/" + vestiti[indici[declassato]]);
                parola.Play();
                display.color = Color.white;
            }
            else if (categoria == "Oggetti scolastici")
            {
                // Ten of the 17 school objects are shown per round.
                List<int> indici = new List<int>();
                List<int> indiciScelti = new List<int>();
                for (int i = 0; i < 17; i++)
                {
                    indici.Add(i);
                }

                for (int i = 0; i < 10; i++)
                {
                    int scelto = Random.Range(0, indici.Count);
                    Oggetti[i].sprite = Resources.Load<Sprite>("Immagini/DisciplineScolastiche/Inglese/Reading-speaking/Oggetti scolastici/" + oggettiScolastici[indici[scelto]]);
                    indiciScelti.Add(indici[scelto]);
                    indici.Remove(indici[scelto]);

                    //Apertura bersaglio
                    animazioneBersaglio[i].Play();
                    Bersagli[i].GetComponent<AudioSource>().Play();
                    Bersagli[i].GetComponent<SpriteRenderer>().sortingOrder = 3;
                    Bersagli[i].transform.GetChild(0).GetComponent<SpriteRenderer>().sortingOrder = 4;
                    if (!Bersagli[i].transform.GetChild(0).GetComponent<Animation>().isPlaying)
                    {
                        Bersagli[i].transform.GetChild(0).GetComponent<Animation>().Play();
                    }

                    yield return new WaitForSeconds(0.3f);
                }

                //Sceglie nome oggetto
                int declassato = Random.Range(0, 10);
                display.text = oggettiScolastici[indiciScelti[declassato]];
                parola.clip = Resources.Load<AudioClip>("Audio/DisciplineScolastiche/Inglese/Reading-speaking/Parole/" + oggettiScolastici[indiciScelti[declassato]]);
                parola.Play();
                display.color = Color.white;
            }
            else if(categoria == "Emozioni")
            {
                // All 10 emotions are shown. "Cold" and "Hot" also appear in the weather list but
                // load from this category's image folder.
                List<int> indiciScelti = new List<int>();
                List<int> indici = new List<int>();
                for (int i = 0; i < 10; i++)
                {
                    indiciScelti.Add(i);
                }

                for (int i = 0; i < 10; i++)
                {
                    int scelto = Random.Range(0, indiciScelti.Count);
                    Oggetti[i].sprite = Resources.Load<Sprite>("Immagini/DisciplineScolastiche/Inglese/Reading-speaking/Emozioni/" + emozioni[indiciScelti[scelto]]);
                    indici.Add(indiciScelti[scelto]);
                    indiciScelti.Remove(indiciScelti[scelto]);

                    //Apertura bersaglio
                    animazioneBersaglio[i].Play();
                    Bersagli[i].GetComponent<AudioSource>().Play();
                    Bersagli[i].GetComponent<SpriteRenderer>().sortingOrder = 3;
                    Bersagli[i].transform.GetChild(0).GetComponent<SpriteRenderer>().sortingOrder = 4;
                    if (!Bersagli[i].transform.GetChild(0).GetComponent<Animation>().isPlaying)
                    {
                        Bersagli[i].transform.GetChild(0).GetComponent<Animation>().Play();
                    }

                    yield return new WaitForSeconds(0.3f);
                }

                //Sceglie nome oggetto
                int declassato = Random.Range(0, 10);
                display.text = emozioni[indici[declassato]];
                parola.clip = Resources.Load<AudioClip>("Audio/DisciplineScolastiche/Inglese/Reading-speaking/Parole/" + emozioni[indici[declassato]]);
                parola.Play();
                display.color = Color.white;
            }
            else if (categoria == "Nazionalità")
            {
                // All 10 countries are shown. The accented category name is used as the image
                // folder.
                List<int> indici = new List<int>();
                List<int> indiciScelti = new List<int>();
                for (int i = 0; i < 10; i++)
                {
                    indici.Add(i);
                }

                for (int i = 0; i < 10; i++)
                {
                    int scelto = Random.Range(0, indici.Count);
                    Oggetti[i].sprite = Resources.Load<Sprite>("Immagini/DisciplineScolastiche/Inglese/Reading-speaking/Nazionalità/" + nazionalità[indici[scelto]]);
                    indiciScelti.Add(indici[scelto]);
                    indici.Remove(indici[scelto]);

                    //Apertura bersaglio
                    animazioneBersaglio[i].Play();
                    Bersagli[i].GetComponent<AudioSource>().Play();
                    Bersagli[i].GetComponent<SpriteRenderer>().sortingOrder = 3;
                    Bersagli[i].transform.GetChild(0).GetComponent<SpriteRenderer>().sortingOrder = 4;
                    if (!Bersagli[i].transform.GetChild(0).GetComponent<Animation>().isPlaying)
                    {
                        Bersagli[i].transform.GetChild(0).GetComponent<Animation>().Play();
                    }

                    yield return new WaitForSeconds(0.3f);
                }

                //Sceglie nome oggetto
                int declassato = Random.Range(0, 10);
                display.text = nazionalità[indiciScelti[declassato]];
                parola.clip = Resources.Load<AudioClip>("Audio/DisciplineScolastiche/Inglese/Reading-speaking/Parole/" + nazionalità[indiciScelti[declassato]]);
                parola.Play();
                display.color = Color.white;
            }
            else if(categoria == "Veicoli")
            {
                // All 10 vehicles are shown every round.
                List<int> indiciScelti = new List<int>();
                List<int> indici = new List<int>();
                for (int i = 0; i < 10; i++)
                {
                    indiciScelti.Add(i);
                }

                for (int i = 0; i < 10; i++)
                {
                    int scelto = Random.Range(0, indiciScelti.Count);
                    Oggetti[i].sprite = Resources.Load<Sprite>("Immagini/DisciplineScolastiche/Inglese/Reading-speaking/Veicoli/" + veicoli[indiciScelti[scelto]]);
                    indici.Add(indiciScelti[scelto]);
                    indiciScelti.Remove(indiciScelti[scelto]);

                    //Apertura bersaglio
                    animazioneBersaglio[i].Play();
                    Bersagli[i].GetComponent<AudioSource>().Play();
                    Bersagli[i].GetComponent<SpriteRenderer>().sortingOrder = 3;
                    Bersagli[i].transform.GetChild(0).GetComponent<SpriteRenderer>().sortingOrder = 4;
                    if (!Bersagli[i].transform.GetChild(0).GetComponent<Animation>().isPlaying)
                    {
                        Bersagli[i].transform.GetChild(0).GetComponent<Animation>().Play();
                    }

                    yield return new WaitForSeconds(0.3f);
                }

                //Sceglie nome oggetto
                int declassato = Random.Range(0, 10);
                display.text = veicoli[indici[declassato]];
                parola.clip = Resources.Load<AudioClip>("Audio/DisciplineScolastiche/Inglese/Reading-speaking/Parole/" + veicoli[indici[declassato]]);
                parola.Play();
                display.color = Color.white;
            }
            else if(categoria == "Famiglia")
            {
                // All 10 family words are shown every round.
                List<int> indici = new List<int>();
                List<int> indiciScelti = new List<int>();
                for (int i = 0; i < 10; i++)
                {
                    indici.Add(i);
                }

                for (int i = 0; i < 10; i++)
                {
                    int scelto = Random.Range(0, indici.Count);
                    Oggetti[i].sprite = Resources.Load<Sprite>("Immagini/DisciplineScolastiche/Inglese/Reading-speaking/Famiglia/" + famiglia[indici[scelto]]);
                    indiciScelti.Add(indici[scelto]);
                    indici.Remove(indici[scelto]);

                    //Apertura bersaglio
                    animazioneBersaglio[i].Play();
                    Bersagli[i].GetComponent<AudioSource>().Play();
                    Bersagli[i].GetComponent<SpriteRenderer>().sortingOrder = 3;
                    Bersagli[i].transform.GetChild(0).GetComponent<SpriteRenderer>().sortingOrder = 4;
                    if (!Bersagli[i].transform.GetChild(0).GetComponent<Animation>().isPlaying)
                    {
                        Bersagli[i].transform.GetChild(0).GetComponent<Animation>().Play();
                    }

                    yield return new WaitForSeconds(0.3f);
                }

                //Sceglie nome oggetto
                int declassato = Random.Range(0, 10);
                display.text = famiglia[indiciScelti[declassato]];
                parola.clip = Resources.Load<AudioClip>("Audio/DisciplineScolastiche/Inglese/Reading-speaking/Parole/" + famiglia[indiciScelti[declassato]]);
                parola.Play();
                display.color = Color.white;
            }
            else if (categoria == "Sports")
            {
                // The pool has 12 sports, so two are left out of each round.
                List<int> indiciScelti = new List<int>();
                List<int> indici = new List<int>();
                for (int i = 0; i < 12; i++)
                {
                    indiciScelti.Add(i);
                }

                for (int i = 0; i < 10; i++)
                {
                    int scelto = Random.Range(0, indiciScelti.Count);
                    Oggetti[i].sprite = Resources.Load<Sprite>("Immagini/DisciplineScolastiche/Inglese/Reading-speaking/Sports/" + sports[indiciScelti[scelto]]);
                    indici.Add(indiciScelti[scelto]);
                    indiciScelti.Remove(indiciScelti[scelto]);

                    //Apertura bersaglio
                    animazioneBersaglio[i].Play();
                    Bersagli[i].GetComponent<AudioSource>().Play();
                    Bersagli[i].GetComponent<SpriteRenderer>().sortingOrder = 3;
                    Bersagli[i].transform.GetChild(0).GetComponent<SpriteRenderer>().sortingOrder = 4;
                    if (!Bersagli[i].transform.GetChild(0).GetComponent<Animation>().isPlaying)
                    {
                        Bersagli[i].transform.GetChild(0).GetComponent<Animation>().Play();
                    }

                    yield return new WaitForSeconds(0.3f);
                }

                //Sceglie nome oggetto
                int declassato = Random.Range(0, 10);
                display.text = sports[indici[declassato]];
                parola.clip = Resources.Load<AudioClip>("Audio/DisciplineScolastiche/Inglese/Reading-speaking/Parole/" + sports[indici[declassato]]);
                parola.Play();
                display.color = Color.white;
            }
            else if (categoria == "Attività")
            {
                // Entries with spaces, such as "Do homework", are used unchanged as sprite and
                // clip names.
                List<int> indici = new List<int>();
                List<int> indiciScelti = new List<int>();
                for (int i = 0; i < 10; i++)
                {
                    indici.Add(i);
                }

                for (int i = 0; i < 10; i++)
                {
                    int scelto = Random.Range(0, indici.Count);
                    Oggetti[i].sprite = Resources.Load<Sprite>("Immagini/DisciplineScolastiche/Inglese/Reading-speaking/Attività/" + attività[indici[scelto]]);
                    indiciScelti.Add(indici[scelto]);
                    indici.Remove(indici[scelto]);

                    //Apertura bersaglio
                    animazioneBersaglio[i].Play();
                    Bersagli[i].GetComponent<AudioSource>().Play();
                    Bersagli[i].GetComponent<SpriteRenderer>().sortingOrder = 3;
                    Bersagli[i].transform.GetChild(0).GetComponent<SpriteRenderer>().sortingOrder = 4;
                    if (!Bersagli[i].transform.GetChild(0).GetComponent<Animation>().isPlaying)
                    {
                        Bersagli[i].transform.GetChild(0).GetComponent<Animation>().Play();
                    }

                    yield return new WaitForSeconds(0.3f);
                }

                //Sceglie nome oggetto
                int declassato = Random.Range(0, 10);
                display.text = attività[indiciScelti[declassato]];
                parola.clip = Resources.Load<AudioClip>("Audio/DisciplineScolastiche/Inglese/Reading-speaking/Parole/" + attività[indiciScelti[declassato]]);
                parola.Play();
                display.color = Color.white;
            }
            else if (categoria == "Meteo")
            {
                // All 10 weather words are shown every round.
                List<int> indiciScelti = new List<int>();
                List<int> indici = new List<int>();
                for (int i = 0; i < 10; i++)
                {
                    indiciScelti.Add(i);
                }

                for (int i = 0; i < 10; i++)
                {
                    int scelto = Random.Range(0, indiciScelti.Count);
                    Oggetti[i].sprite = Resources.Load<Sprite>("Immagini/DisciplineScolastiche/Inglese/Reading-speaking/Meteo/" + meteo[indiciScelti[scelto]]);
                    indici.Add(indiciScelti[scelto]);
                    indiciScelti.Remove(indiciScelti[scelto]);

                    //Apertura bersaglio
                    animazioneBersaglio[i].Play();
                    Bersagli[i].GetComponent<AudioSource>().Play();
                    Bersagli[i].GetComponent<SpriteRenderer>().sortingOrder = 3;
                    Bersagli[i].transform.GetChild(0).GetComponent<SpriteRenderer>().sortingOrder = 4;
                    if (!Bersagli[i].transform.GetChild(0).GetComponent<Animation>().isPlaying)
                    {
                        Bersagli[i].transform.GetChild(0).GetComponent<Animation>().Play();
                    }

                    yield return new WaitForSeconds(0.3f);
                }

                //Sceglie nome oggetto
                int declassato = Random.Range(0, 10);
                display.text = meteo[indici[declassato]];
                parola.clip = Resources.Load<AudioClip>("Audio/DisciplineScolastiche/Inglese/Reading-speaking/Parole/" + meteo[indici[declassato]]);
                parola.Play();
                display.color = Color.white;
            }
            else if (categoria == "Aspetto fisico")
            {
                List<int> indici = new List<int>();
                List<int> indiciScelti = new List<int>();

                // This pool draws ten of the 14 entries.
                for (int i = 0; i < 14; i++)
                {
                    indici.Add(i);
                }

                for (int i = 0; i < 10; i++)
                {
                    int scelto = Random.Range(0, indici.Count);
                    Oggetti[i].sprite = Resources.Load<Sprite>("Immagini/DisciplineScolastiche/Inglese/Reading-speaking/Aspetto fisico/" + aspettoFisico[indici[scelto]]);
                    indiciScelti.Add(indici[scelto]);
                    indici.Remove(indici[scelto]);

                    //Apertura bersaglio
                    animazioneBersaglio[i].Play();
                    Bersagli[i].GetComponent<AudioSource>().Play();
                    Bersagli[i].GetComponent<SpriteRenderer>().sortingOrder = 3;
                    Bersagli[i].transform.GetChild(0).GetComponent<SpriteRenderer>().sortingOrder = 4;
                    if (!Bersagli[i].transform.GetChild(0).GetComponent<Animation>().isPlaying)
                    {
                        Bersagli[i].transform.GetChild(0).GetComponent<Animation>().Play();
                    }

                    yield return new WaitForSeconds(0.3f);
                }

                //Sceglie nome oggetto
                int declassato = Random.Range(0, 10);
                // The answer is one of the ten appearance words drawn above.
                display.text = aspettoFisico[indiciScelti[declassato]];
                parola.clip = Resources.Load<AudioClip>("Audio/DisciplineScolastiche/Inglese/Reading-speaking/Parole/" + aspettoFisico[indiciScelti[declassato]]);
                parola.Play();
                display.color = Color.white;
            }
            else if (categoria == "Città")
            {
                // The pool has 13 places. "Cafè" keeps its accent in both the sprite and the audio
                // path.
                List<int> indiciScelti = new List<int>();
                List<int> indici = new List<int>();

                for (int i = 0; i < 13; i++)
                {
                    indiciScelti.Add(i);
                }

                for (int i = 0; i < 10; i++)
                {
                    int scelto = Random.Range(0, indiciScelti.Count);
                    Oggetti[i].sprite = Resources.Load<Sprite>("Immagini/DisciplineScolastiche/Inglese/Reading-speaking/Città/" + città[indiciScelti[scelto]]);
                    indici.Add(indiciScelti[scelto]);
                    indiciScelti.Remove(indiciScelti[scelto]);

                    //Apertura bersaglio
                    animazioneBersaglio[i].Play();
                    Bersagli[i].GetComponent<AudioSource>().Play();
                    Bersagli[i].GetComponent<SpriteRenderer>().sortingOrder = 3;
                    Bersagli[i].transform.GetChild(0).GetComponent<SpriteRenderer>().sortingOrder = 4;
                    if (!Bersagli[i].transform.GetChild(0).GetComponent<Animation>().isPlaying)
                    {
                        Bersagli[i].transform.GetChild(0).GetComponent<Animation>().Play();
                    }

                    yield return new WaitForSeconds(0.3f);
                }

                //Sceglie nome oggetto
                int declassato = Random.Range(0, 10);
                display.text = città[indici[declassato]];
                parola.clip = Resources.Load<AudioClip>("Audio/DisciplineScolastiche/Inglese/Reading-speaking/Parole/" + città[indici[declassato]]);
                parola.Play();
                display.color = Color.white;
            }
            else if (categoria == "Mestieri")
            {
                // The pool has 13 jobs, and ten are shown per round.
                List<int> indici = new List<int>();
                List<int> indiciScelti = new List<int>();

                for (int i = 0; i < 13; i++)
                {
                    indici.Add(i);
                }

                for (int i = 0; i < 10; i++)
                {
                    int scelto = Random.Range(0, indici.Count);
                    Oggetti[i].sprite = Resources.Load<Sprite>("Immagini/DisciplineScolastiche/Inglese/Reading-speaking/Mestieri/" + mestieri[indici[scelto]]);
                    indiciScelti.Add(indici[scelto]);
                    indici.Remove(indici[scelto]);

                    //Apertura bersaglio
                    animazioneBersaglio[i].Play();
                    Bersagli[i].GetComponent<AudioSource>().Play();
                    Bersagli[i].GetComponent<SpriteRenderer>().sortingOrder = 3;
                    Bersagli[i].transform.GetChild(0).GetComponent<SpriteRenderer>().sortingOrder = 4;
                    if (!Bersagli[i].transform.GetChild(0).GetComponent<Animation>().isPlaying)
                    {
                        Bersagli[i].transform.GetChild(0).GetComponent<Animation>().Play();
                    }

                    yield return new WaitForSeconds(0.3f);
                }

                //Sceglie nome oggetto
                int declassato = Random.Range(0, 10);
                display.text = mestieri[indiciScelti[declassato]];
                parola.clip = Resources.Load<AudioClip>("Audio/DisciplineScolastiche/Inglese/Reading-speaking/Parole/" + mestieri[indiciScelti[declassato]]);
                parola.Play();
                display.color = Color.white;
            }
            else if (categoria == "Paesaggi")
            {
                // The pool has 13 landscapes, and ten are shown per round.
                List<int> indiciScelti = new List<int>();
                List<int> indici = new List<int>();

                for (int i = 0; i < 13; i++)
                {
                    indiciScelti.Add(i);
                }

                for (int i = 0; i < 10; i++)
                {
                    int scelto = Random.Range(0, indiciScelti.Count);
                    Oggetti[i].sprite = Resources.Load<Sprite>("Immagini/DisciplineScolastiche/Inglese/Reading-speaking/Paesaggi/" + paesaggi[indiciScelti[scelto]]);
                    indici.Add(indiciScelti[scelto]);
                    indiciScelti.Remove(indiciScelti[scelto]);

                    //Apertura bersaglio
                    animazioneBersaglio[i].Play();
                    Bersagli[i].GetComponent<AudioSource>().Play();
                    Bersagli[i].GetComponent<SpriteRenderer>().sortingOrder = 3;
                    Bersagli[i].transform.GetChild(0).GetComponent<SpriteRenderer>().sortingOrder = 4;
                    if (!Bersagli[i].transform.GetChild(0).GetComponent<Animation>().isPlaying)
                    {
                        Bersagli[i].transform.GetChild(0).GetComponent<Animation>().Play();
                    }

                    yield return new WaitForSeconds(0.3f);
                }

                //Sceglie nome oggetto
                int declassato = Random.Range(0, 10);
                display.text = paesaggi[indici[declassato]];
                parola.clip = Resources.Load<AudioClip>("Audio/DisciplineScolastiche/Inglese/Reading-speaking/Parole/" + paesaggi[indici[declassato]]);
                parola.Play();
                display.color = Color.white;
            }
            else if (categoria == "Salute")
            {
                // The pool has 11 entries, so only one is left out of each round.
                List<int> indici = new List<int>();
                List<int> indiciScelti = new List<int>();

                for (int i = 0; i < 11; i++)
                {
                    indici.Add(i);
                }

                for (int i = 0; i < 10; i++)
                {
                    int scelto = Random.Range(0, indici.Count);
                    Oggetti[i].sprite = Resources.Load<Sprite>("Immagini/DisciplineScolastiche/Inglese/Reading-speaking/Salute/" + salute[indici[scelto]]);
                    indiciScelti.Add(indici[scelto]);
                    indici.Remove(indici[scelto]);

                    //Apertura bersaglio
                    animazioneBersaglio[i].Play();
                    Bersagli[i].GetComponent<AudioSource>().Play();
                    Bersagli[i].GetComponent<SpriteRenderer>().sortingOrder = 3;
                    Bersagli[i].transform.GetChild(0).GetComponent<SpriteRenderer>().sortingOrder = 4;
                    if (!Bersagli[i].transform.GetChild(0).GetComponent<Animation>().isPlaying)
                    {
                        Bersagli[i].transform.GetChild(0).GetComponent<Animation>().Play();
                    }

                    yield return new WaitForSeconds(0.3f);
                }

                //Sceglie nome oggetto
                int declassato = Random.Range(0, 10);
                display.text = salute[indiciScelti[declassato]];
                parola.clip = Resources.Load<AudioClip>("Audio/DisciplineScolastiche/Inglese/Reading-speaking/Parole/" + salute[indiciScelti[declassato]]);
                parola.Play();
                display.color = Color.white;
            }

            //Suggerimento
            if (prompt)
            {
                // Shows the hint by playing its appearance forward from the start. This happens
                // after the word is shown and before the targets become clickable.
                animazioneSuggerimento["ApparizioneSuggerimento"].speed = 1;
                animazioneSuggerimento["ApparizioneSuggerimento"].time = 0;
                animazioneSuggerimento.Play();
            }

            //Reattiva i bersagli
            yield return new WaitForSeconds(0.3f);
            // Targets become clickable only now, 0.3 s after the word appears, and timing starts
            // at the same moment.
            for (int i = 0; i < 10; i++)
            {
                Bersagli[i].enabled = true;
            }

            //Riabilita misurazione tempo reazione
            treazione = 0;
            // The next valid click in Update stores treazione as milliseconds and stops the clock.
            treazioneattivo = true;

            // With quantità 3, rounds run at 3, 2 and 1, and the fourth call takes the results
            // branch.
            quantità--;
        }
        else
        {
            // Results branch, reached when quantità is zero or below.
            scurisci.transform.GetChild(0).gameObject.SetActive(false);
            scurisci.Attiva(true);
            // The same summary as the retry popup. For example, 7 correct, 3 wrong and samples
            // totalling 9000 ms over ten rounds give "7/10" and "900ms".
            GestoreReadingSpeakingParametri.risultati = "Esercizi corretti: " + corretti + "/" + (corretti + errati) + "\nTempo di reazione medio: " + listaTreazione.Sum() / listaTreazione.Count + "ms";
            SceneManager.LoadScene("Reading-speakingParametri");
            // The scene load has already been requested. This yield only completes the coroutine's
            // last step.
            yield return null;
        }
    }
}
