/*
 * Runs a French vocabulary game in rounds. Settings arrive as JSON from a text object, and each
 * round loads ten random pictures from one word category onto ten targets, then shows and speaks
 * one of the words. Awake parses the settings and starts the Run coroutine. Run fills the targets
 * and enables their colliders, Update times the player and turns a click into a Verifica call, and
 * Verifica scores the answer and starts Run again. The remaining-round counter, the two score
 * counters and the list of reaction times are shared by these calls; when the counter is used up,
 * Run writes a summary into GestoreLectureParlerParametri.risultati and loads the settings scene.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;
using Newtonsoft.Json.Linq;

/// <summary>
/// Only a click on an enabled target collider starts Verifica, which disables all ten before its
/// first wait, so each round takes one answer and the loop Run → click → Verifica → Run repeats
/// until the rounds run out.
/// </summary>
public class GestoreLectureParler : MonoBehaviour
{

    /*Variabili per la scelta delle categorie nel menù*/
    private string[] classi = { "I", "II", "III" };

    /// <summary>
    /// The JSON "categoria" value is an index into this array (0 to 14); each name must match one
    /// of the string tests in Run exactly, accents and spaces included, or Run fills no targets for
    /// that round.
    /// </summary>
    private string[] categorie = { "Colori", "Numeri", "Oggetti scolastici", "Animali", "Materie", "Sports", "Nazionalità", "Città", "Famiglia", "Aspetto fisico", "Parti del corpo", "Emozioni", "Vestiti", "Cibo", "Mestieri" };

    /// <summary>
    /// Category name picked once in Awake and used by every round of the session.
    /// </summary>
    private string categoria;

    /// <summary>
    /// Holds "I", "II" or "III" after Awake.
    /// </summary>
    private string classe;


    /*Variabili immagini*/

    /*Array degli sprite*/
    public SpriteRenderer[] Oggetti;

    /*Liste delle parole per categoria*/
    private List<string> colori = new List<string>{ "Blanc", "Bleu", "Jaune", "Marron", "Noir", "Orange", "Rose", "Rouge", "Vert", "Violet"};
    /// <summary>
    /// Each word is also a file name: Run appends it to a Resources folder path to load the picture
    /// and the spoken clip, and Verifica compares the loaded sprite's name with the displayed word,
    /// so renaming an entry needs matching assets. Every list needs at least ten words because Run
    /// places ten different words per round.
    /// </summary>
    private List<string> animali = new List<string> { "Ane", "Baleine", "Chat", "Cheval", "Chien", "Cochon", "Crocodile", "Dauphin", "Dindle", "Eléphant", "Girafe", "Grenouille", "Hamster", "Hippopotame", "Lapin", "Mouton", "Oie", "Oiseau", "Ours", "Parrot", "Poisson", "Poulet", "Poussin", "Serpent", "Souris", "Tigre", "Vache" };
    private List<string> oggettiScolastici = new List<string>{"Cahier","Chaise","Colle","Crayon","Fenetre","Gomme","Horloge", "Livre","Porte-crayons","Porte","Poubelle","Règle","Sac à dos","Stylo","Table du professeur","Tableau","Taille crayon" };
    /// <summary>
    /// Index 0 holds "Un", so index n holds the French name of n + 1; for example numeri[19] is
    /// "Vingt". Run draws from the first 20, 50 or all 100 entries depending on classe.
    /// </summary>
    private List<string> numeri = new List<string>{ "Un", "Deux", "Trois", "Quatre", "Cinq", "Six", "Sept", "Huit", "Neuf", "Dix", "Onze", "Douze", "Treize", "Quatorze", "Quinze", "Seize", "Dix-sept", "Dix-huit", "Dix-neuf", "Vingt", "Vingt et un", "Vingt-deux", "Vingt-trois", "Vingt-quatre", "Vingt-cinq", "Vingt-six", "Vingt-sept", "Vingt-huit", "Vingt-neuf", "Trente", "Trente et un", "Trente-deux", "Trente-trois", "Trente-quatre", "Trente-cinq", "Trente-six", "Trente-sept", "Trente-huit", "Trente-neuf", "Quarante", "Quarante et un", "Quarante-deux", "Quarante-trois", "Quarante-quatre", "Quarante-cinq", "Quarante-six", "Quarante-sept", "Quarante-huit", "Quarante-neuf", "Cinquante", "Cinquante et un", "Cinquante-deux", "Cinquante-trois", "Cinquante-quatre", "Cinquante-cinq", "Cinquante-six", "Cinquante-sept", "Cinquante-huit", "Cinquante-neuf", "Soixante", "Soixante et un", "Soixante-deux", "Soixante-trois", "Soixante-quatre", "Soixante-cinq", "Soixante-six", "Soixante-sept", "Soixante-huit", "Soixante-neuf", "Soixante-dix", "Soixante et onze", "Soixante-douze", "Soixante-treize", "Soixante-quatorze", "Soixante-quinze", "Soixante-seize", "Soixante-dix-sept", "Soixante-dix-huit", "Soixante-dix-neuf", "Quatre-vingts", "Quatre-vingt-un", "Quatre-vingt-deux", "Quatre-vingt-trois", "Quatre-vingt-quatre", "Quatre-vingt-cinq", "Quatre-vingt-six", "Quatre-vingt-sept", "Quatre-vingt-huit", "Quatre-vingt-neuf", "Quatre-vingt-dix", "Quatre-vingt-onze", "Quatre-vingt-douze", "Quatre-vingt-treize", "Quatre-vingt-quatorze", "Quatre-vingt-quinze", "Quatre-vingt-seize", "Quatre-vingt-dix-sept", "Quatre-vingt-dix-huit", "Quatre-vingt-dix-neuf", "Cent" };
    /// <summary>
    /// This list has exactly ten words, as do colori, vestiti, famiglia, partiDelCorpo, nazionalità
    /// and materie, so each round in these categories shows all of them in a new random order.
    /// </summary>
    private List<string> emozioni = new List<string> { "Chaud", "Effrayé", "Embarrassé", "En colère","Ennuyé","Fatigué","Froid","Heureux","Inquiet","Triste" };
    private List<string> vestiti = new List<string> { "Blouson", "Chapeau", "Chausseres", "Chaussettes", "Chemise","Combinaison", "Jupe", "Pantalons","Robe","Sweat" };
    private List<string> cibo = new List<string> { "Abricot", "Ananas", "Biscuit", "Carotte", "Chocolat","Citron","Eau", "Frites","Fromage","Gateau","Glace","Jus d'orange","Lait","Melon","Oeuf","Orange","Pain","Pastéque","Peche","Poire","Pomme","Potato","Pulet","Raisin","Salade","Saumon","Thon","Tomate","Viande" };
    private List<string> famiglia = new List<string> { "Frère", "Grand-mère", "Grand-père", "Grands-parents", "Mère","Oncle","Parents", "Père","Soeur","Tante" };
    /// <summary>
    /// Twelve words here, so each round leaves two of them out; the same happens in larger lists
    /// such as animali, with 27 words, where 17 are left out per round.
    /// </summary>
    private List<string> sports = new List<string> { "Athlétisme", "Basketball", "Cricket", "Cyclisme", "Football","Gymnastique","Karaté","Natation","Patinage artistique","Rugby","Ski", "Volleyball"};
    private List<string> aspettoFisico = new List<string> { "Barbe", "Chauve", "Cicatrice", "Frange", "Frisée","Gros","Jeune","Lisses","Mince","Moustache","Ondulés","Taches de rousseur","Vieux" };
    private List<string> città = new List<string> { "Banque", "Bar", "Eglise", "Gare routière", "Gare","Hopital","Librairie","Parc","Poste de police","Poste","Salle de sport","Stationnement","Supermarché" };
    private List<string> mestieri = new List<string> { "Avocat", "Coiffeuse", "Comptable", "Constructeur", "Cuisinier","Dèveloppeur","Fermier","Infirmière","Journaliste","Mécanicien","Policier","Secrétaire" };
    private List<string> partiDelCorpo = new List<string> { "Bouche", "Bras", "Cheveux", "Jambes", "Main","Nez" ,"Oreilles","Pied","Tete","Yeux" };
    private List<string> nazionalità = new List<string> { "Allemagne", "Chine", "Espagne", "France", "Inde","Italie","Maroc","Roumanie","Royaume-Uni","Russie" };
    private List<string> materie = new List<string> { "Anglais", "Arts", "Education musicale", "Education physique et sportives", "Francais","Geographie","Histoire","Mathematiques","Sciences","Technologie" };

    /// <summary>
    /// Rounds still to play. It is set from the JSON in Awake and lowered at the end of each Run
    /// that fills the targets; Run ends the session when it finds the counter at zero or below.
    /// </summary>
    private int quantità = 0;

    /// <summary>
    /// Incremented only in Verifica; corretti plus errati is the number of answered rounds shown in
    /// the summary.
    /// </summary>
    private int corretti = 0;
    private int errati = 0;

    /*Variabili componenti*/
    public Scurisci scurisci;
    /// <summary>
    /// Its text is the word asked for; Verifica and AttivaSuggerimento compare sprite names against
    /// it, so it must hold exactly the word while a round is open.
    /// </summary>
    public TextMeshPro display;
    public GameObject maincamera;
    /// <summary>
    /// The button at child path 0 then 1 of this object gets a listener in Awake that ends the
    /// session early with the current score.
    /// </summary>
    public GameObject popUpRiprova;
    public GameObject caricamento;
    /// <summary>
    /// Its "ApparizioneSuggerimento" clip is played forward to show the hint button and backward,
    /// from the end at speed -1, to hide it. The speed value -1 also tells Verifica that the button
    /// is already hidden.
    /// </summary>
    public Animation animazioneSuggerimento;
    /// <summary>
    /// One animation per target, indexed like Bersagli and played as each picture is placed.
    /// </summary>
    public Animation[] animazioneBersaglio;
    /// <summary>
    /// corretto and errato are the feedback sounds; parola plays the spoken word for the round.
    /// </summary>
    public AudioSource corretto;
    public AudioSource errato;
    public AudioSource parola;
    /// <summary>
    /// The code indexes entries 0 to 9 everywhere, so ten are needed. Each needs an AudioSource, an
    /// Animation with a "Colpo" clip and a first child with a SpriteRenderer and an Animation. The
    /// enabled flag of each collider decides whether clicks on that target are taken.
    /// </summary>
    public CircleCollider2D[] Bersagli;

    /*Variabili reazione*/
    List<int> listaTreazione = new List<int>();
    /// <summary>
    /// Seconds since the targets were enabled, added up in Update and stored as milliseconds in
    /// listaTreazione when a target is clicked.
    /// </summary>
    private float treazione = 0;
    /// <summary>
    /// Set by Run once the targets are clickable and cleared by the click, so the time spent
    /// placing pictures and checking answers is not counted.
    /// </summary>
    private bool treazioneattivo = false;

    /// <summary>
    /// Must run before any round, because Run reads quantità, categoria, classe and prompt, which
    /// are all set here.
    /// </summary>
    private void Awake()
    {
        /*Settaggio telecamera*/
        if ((float)Screen.width / (float)Screen.height < 1.4f)
        {
            Camera.main.orthographicSize = 6f;
        }
        if ((float)Screen.width / (float)Screen.height < 1.4f)
        {
            Camera.main.fieldOfView = 63f;
        }

        /*Prelevo input dal menu*/
        var ricevuto = JObject.Parse(GameObject.Find("JsonParametri(Clone)").GetComponent<Text>().text);
        /*Setto listener sul popup*/
        popUpRiprova.transform.GetChild(0).GetChild(1).GetComponent<Button>().onClick.AddListener(() => {
                // The average uses integer division, so times of 1249 and 1250 ms give 2499 / 2 =
                // 1249 ms; the '/' is a char appended to the string, not a division.
                GestoreLectureParlerParametri.risultati = "Esercizi corretti: " + corretti + '/' + (corretti + errati) + "\nTempo di reazione medio: " + listaTreazione.Sum() / listaTreazione.Count + "ms";
                SceneManager.LoadScene("Lecture-parlerParametri");
        });
        /*Setto listener sul bottone suggerimento*/
        animazioneSuggerimento.GetComponent<Button>().onClick.AddListener(() => {
            AttivaSuggerimento();
        });
        // Hints are on only when the value's text is exactly "1"; any other value turns them off
        // for the whole session.
        prompt = ricevuto["prompt"].ToString() == "1";
        quantità = int.Parse(ricevuto["quantità"].ToString());
        // An index outside the array throws IndexOutOfRangeException here, before StartCoroutine
        // is reached, so no round starts.
        categoria = categorie[int.Parse(ricevuto["categoria"].ToString())];
        classe = classi[int.Parse(ricevuto["classe"].ToString())];
        /*Entro nel gioco*/
        StartCoroutine(Run());
    }
    /// <summary>
    /// Whether the hint button appears each round; Run shows the button and Verifica hides it.
    /// </summary>
    private bool prompt;

    /// <summary>
    /// Narrows the choice by knocking down five targets whose picture is not the asked word, then
    /// hides the hint button so it can be used once per round.
    /// </summary>
    private void AttivaSuggerimento() {
        /*Eseguo audio*/
        Bersagli[0].GetComponent<AudioSource>().Play();
        /*Animazioni e audio suggerimento*/
        List<int> indici = new List<int> { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9 };
        // When the drawn target shows the asked word, i-- repeats this step without removing it,
        // so the correct target stays a candidate and the loop ends only after five wrong targets
        // have been knocked.
        for(int i = 0; i < 5; i++) {
            // The integer Range excludes its upper bound, so puntatore covers exactly the
            // candidates left, for example 0 to 9 on the first step and 0 to 5 on the last.
            int puntatore = Random.Range(0, indici.Count);
            if(Bersagli[indici[puntatore]].transform.GetChild(0).GetComponent<SpriteRenderer>().sprite.name != display.text) {
                    Bersagli[indici[puntatore]].GetComponent<Animation>().Play("Colpo");
                    indici.Remove(indici[puntatore]);
                }
                else {
                    i--;
                }
        }
        // Playing the clip backward from its end hides the button; leaving speed at -1 is what
        // makes Verifica skip hiding it a second time.
        animazioneSuggerimento["ApparizioneSuggerimento"].speed = -1f;
        animazioneSuggerimento["ApparizioneSuggerimento"].time = animazioneSuggerimento["ApparizioneSuggerimento"].length;
        animazioneSuggerimento.Play();
    }

    /// <summary>
    /// Plays one round, or ends the session when no rounds remain. The ten pictures appear one
    /// every 0.3 s, so placement takes about 3 s before the word is shown and spoken.
    /// </summary>
    System.Collections.IEnumerator Run()
    {
        /*Posizionamento degli oggetti*/
        int i;
        int luogo;
        // With quantità 3, rounds are played on the calls that find 3, 2 and 1, and the fourth
        // call goes to the end branch.
        if (quantità > 0) {

            /*Scelta oggetti da inserire*/
            if(categoria == "Colori") {
                // indici is the pool of unused word indices, and indiciScelti collects the ten
                // picked words in placement order, so indiciScelti[i] is the word whose picture
                // goes on Oggetti[i].
                List<int> indici = new List<int>();
                List<int> indiciScelti = new List<int>();
                /*Riempio indici*/
                for (i = 0; i < 10; i++) {
                    indici.Add(i);
                }
                
                /*Scelta dei 10 oggetti da mettere per ciclo*/
                for (i = 0; i < 10;i++) {
                    // The pick is any position still in the pool; removing it afterwards keeps the
                    // ten words in a round distinct.
                    int rand = UnityEngine.Random.Range(0, indici.Count);
                    // The path is the category folder plus the word, and the sprite's name is what
                    // Verifica and the hint compare with display.text.
                    Oggetti[i].sprite = Resources.Load<Sprite>("Immagini/DisciplineScolastiche/Francese/Lecture-parler/Colori/" + colori[indici[rand]]);
                    indiciScelti.Add(indici[rand]);;
                    // Remove deletes the first entry equal to the value; pool values are unique,
                    // so exactly the picked entry goes.
                    indici.Remove(indici[rand]);
                    animazioneBersaglio[i].Play();
                    Bersagli[i].GetComponent<AudioSource>().Play();
                    // Sorting orders 3 and 4 draw each picture above its target body; this also
                    // resets the lower orders that Verifica gave the target clicked in the
                    // previous round.
                    Bersagli[i].GetComponent<SpriteRenderer>().sortingOrder = 3;
                    Bersagli[i].transform.GetChild(0).GetComponent<SpriteRenderer>().sortingOrder = 4;
                    // The check keeps a child animation that is already running from being started
                    // again.
                    if (!Bersagli[i].transform.GetChild(0).GetComponent<Animation>().isPlaying)
                    {
                        Bersagli[i].transform.GetChild(0).GetComponent<Animation>().Play();
                    }
                    // The 0.3 s pause before each target gives the staggered appearance.
                    yield return new WaitForSeconds(0.3f);
                }
                
                /*Estrazione della parola da far pronunciare*/
                luogo = UnityEngine.Random.Range(0, 10);
                display.text = colori[indiciScelti[luogo]];
                // Spoken clips for every category share one folder and are named by the word
                // alone.
                parola.clip = Resources.Load<AudioClip>("Audio/DisciplineScolastiche/Francese/Lecture-parler/Parole/" + colori[indiciScelti[luogo]]);
                parola.Play();
                // White marks an open round; Verifica turns the text green or red once it has
                // checked the answer.
                display.color = Color.white;
            }
            else if (categoria == "Animali")
            {
                // The names swap roles here: indiciScelti is the pool and indici collects the
                // picked words. The same swap appears in the Cibo, Nazionalità, Materie, Famiglia,
                // Aspetto fisico and Mestieri branches.
                List<int> indiciScelti = new List<int>();
                List<int> indici = new List<int>();
                /*Riempio indici*/
                for (i = 0; i < animali.Count; i++) {
                    indiciScelti.Add(i);
                }

                /*Scelta dei 10 oggetti da mettere per ciclo*/
                for (i = 0; i < 10; i++) {
                    int rand = UnityEngine.Random.Range(0, indiciScelti.Count);
                    Oggetti[i].sprite = Resources.Load<Sprite>("Immagini/DisciplineScolastiche/Francese/Lecture-parler/Animali/" + animali[indiciScelti[rand]]);
                    indici.Add(indiciScelti[rand]); ;
                    indiciScelti.Remove(indiciScelti[rand]);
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

                /*Estrazione della parola da far pronunciare*/
                luogo = UnityEngine.Random.Range(0, 10);
                // In this branch indici holds the placed words, so indici[luogo] is the word asked
                // for.
                display.text = animali[indici[luogo]];
                parola.clip = Resources.Load<AudioClip>("Audio/DisciplineScolastiche/Francese/Lecture-parler/Parole/" + animali[indici[luogo]]);
                parola.Play();
                display.color = Color.white;
            }
            else if (categoria == "Numeri")
            {
                List<int> indici = new List<int>();
                List<int> indiciScelti = new List<int>();
                /*Riempio indici*/
                if (classe == "I") {
                    for (i = 0; i < 20; i++) {
                        indici.Add(i);
                    }
                }
                else if (classe == "II") {
                    for (i = 0; i < 50; i++) {
                        indici.Add(i);
                    }
                }
                else {
                    for (i = 0; i < 100; i++) {
                        indici.Add(i);
                    }
                }
       
                /*Scelta dei 10 oggetti da mettere per ciclo*/
                for (i = 0; i < 10; i++) {
                    int rand = UnityEngine.Random.Range(0, indici.Count);
                    // A pool index of 19 loads the picture named "Vingt".
                    Oggetti[i].sprite = Resources.Load<Sprite>("Immagini/DisciplineScolastiche/Francese/Lecture-parler/Numeri/" + numeri[indici[rand]]);
                    indiciScelti.Add(indici[rand]);
                    indici.Remove(indici[rand]);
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

                /*Estrazione della parola da far pronunciare*/
                luogo = UnityEngine.Random.Range(0, 10);
                display.text = numeri[indiciScelti[luogo]];
                parola.clip = Resources.Load<AudioClip>("Audio/DisciplineScolastiche/Francese/Lecture-parler/Parole/" + numeri[indiciScelti[luogo]]);
                parola.Play();
                display.color = Color.white;
            }
            else if (categoria == "Cibo")
            {
                List<int> indiciScelti = new List<int>();
                List<int> indici = new List<int>();
                /*Riempio indici*/
                for (i = 0; i < cibo.Count; i++) {
                    indiciScelti.Add(i);
                }
                

                /*Scelta dei 10 oggetti da mettere per ciclo*/
                for (i = 0; i < 10; i++) {
                    int rand = UnityEngine.Random.Range(0, indiciScelti.Count);
                    Oggetti[i].sprite = Resources.Load<Sprite>("Immagini/DisciplineScolastiche/Francese/Lecture-parler/Cibo/" + cibo[indiciScelti[rand]]);
                    indici.Add(indiciScelti[rand]);
                    indiciScelti.Remove(indiciScelti[rand]);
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

                /*Estrazione della parola da far pronunciare*/
                luogo = UnityEngine.Random.Range(0, 10);
                display.text = cibo[indici[luogo]];
                parola.clip = Resources.Load<AudioClip>("Audio/DisciplineScolastiche/Francese/Lecture-parler/Parole/" + cibo[indici[luogo]]);
                parola.Play();
                display.color = Color.white;
            }
            else if (categoria == "Vestiti")
            {
                List<int> indici = new List<int>();
                List<int> indiciScelti = new List<int>();
                /*Riempio indici*/
                for (i = 0; i < vestiti.Count; i++) {
                    indici.Add(i);
                }

                /*Scelta dei 10 oggetti da mettere per ciclo*/
                for (i = 0; i < 10; i++) {
                    int rand = UnityEngine.Random.Range(0, indici.Count);
                    Oggetti[i].sprite = Resources.Load<Sprite>("Immagini/DisciplineScolastiche/Francese/Lecture-parler/Vestiti/" + vestiti[indici[rand]]);
                    indiciScelti.Add(indici[rand]);
                    indici.Remove(indici[rand]);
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

                /*Estrazione della parola da far pronunciare*/
                luogo = UnityEngine.Random.Range(0, 10);
                display.text = vestiti[indiciScelti[luogo]];
                parola.clip = Resources.Load<AudioClip>("Audio/DisciplineScolastiche/Francese/Lecture-parler/Parole/" + vestiti[indiciScelti[luogo]]);
                parola.Play();
                display.color = Color.white;
            }
            else if (categoria == "Nazionalità")
            {
                List<int> indiciScelti = new List<int>();
                List<int> indici = new List<int>();
                /*Riempio indici*/
                for (i = 0; i < nazionalità.Count;i++) {
                    indiciScelti.Add(i);
                }
                

                /*Scelta dei 10 oggetti da mettere per ciclo*/
                for (i = 0; i < 10; i++) {
                    int rand = UnityEngine.Random.Range(0, indiciScelti.Count);
                    // The folder name repeats the category name, accent included.
                    Oggetti[i].sprite = Resources.Load<Sprite>("Immagini/DisciplineScolastiche/Francese/Lecture-parler/Nazionalità/" + nazionalità[indiciScelti[rand]]);
                    indici.Add(indiciScelti[rand]);
                    indiciScelti.Remove(indiciScelti[rand]);
                    animazioneBersaglio[i].Play();
                    Bersagli[i].GetComponent<AudioSource>().Play();
                    Bersagli[i].GetComponent<SpriteRenderer>().sortingOrder = 3;
                    Bersagli[i].transform.GetChild(0).GetComponent<SpriteRenderer>().sortingOrder = 4;
                    if (!Bersagli[i].transform.GetChild(0).GetComponent<Animation>().isPlaying) {
                        Bersagli[i].transform.GetChild(0).GetComponent<Animation>().Play();
                    }
                    yield return new WaitForSeconds(0.3f);
                }

                /*Estrazione della parola da far pronunciare*/
                luogo = UnityEngine.Random.Range(0, 10);
                display.text = nazionalità[indici[luogo]];
                parola.clip = Resources.Load<AudioClip>("Audio/DisciplineScolastiche/Francese/Lecture-parler/Parole/" + nazionalità[indici[luogo]]);
                parola.Play();
                display.color = Color.white;
            }
            else if (categoria == "Oggetti scolastici")
            {
                List<int> indici = new List<int>();
                List<int> indiciScelti = new List<int>();
                /*Riempio indici*/
                for (i = 0; i < oggettiScolastici.Count; i++) {
                    indici.Add(i);
                }
     

                /*Scelta dei 10 oggetti da mettere per ciclo*/
                for (i = 0; i < 10; i++) {
                    int rand = UnityEngine.Random.Range(0, indici.Count);
                    // This folder name contains a space, as in the category name.
                    Oggetti[i].sprite = Resources.Load<Sprite>("Immagini/DisciplineScolastiche/Francese/Lecture-parler/Oggetti scolastici/" + oggettiScolastici[indici[rand]]);
                    indiciScelti.Add(indici[rand]);
                    indici.Remove(indici[rand]);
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

                /*Estrazione della parola da far pronunciare*/
                luogo = UnityEngine.Random.Range(0, 10);
                display.text = oggettiScolastici[indiciScelti[luogo]];
                parola.clip = Resources.Load<AudioClip>("Audio/DisciplineScolastiche/Francese/Lecture-parler/Parole/" + oggettiScolastici[indiciScelti[luogo]]);
                parola.Play();
                display.color = Color.white;
            }
            else if (categoria == "Materie")
            {
                List<int> indiciScelti = new List<int>();
                List<int> indici = new List<int>();
                /*Riempio indici*/
                for (i = 0; i < materie.Count;i++) {
                    indiciScelti.Add(i);
                }
                

                /*Scelta dei 10 oggetti da mettere per ciclo*/
                for (i = 0; i < 10; i++) {
                    int rand = UnityEngine.Random.Range(0, indiciScelti.Count);
                    Oggetti[i].sprite = Resources.Load<Sprite>("Immagini/DisciplineScolastiche/Francese/Lecture-parler/Materie/" + materie[indiciScelti[rand]]);
                    indici.Add(indiciScelti[rand]);
                    indiciScelti.Remove(indiciScelti[rand]);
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

                /*Estrazione della parola da far pronunciare*/
                luogo = UnityEngine.Random.Range(0, 10);
                display.text = materie[indici[luogo]];
                parola.clip = Resources.Load<AudioClip>("Audio/DisciplineScolastiche/Francese/Lecture-parler/Parole/" + materie[indici[luogo]]);
                parola.Play();
                display.color = Color.white;
            }
            else if (categoria == "Emozioni")
            {
                List<int> indici = new List<int>();
                List<int> indiciScelti = new List<int>();
                /*Riempio indici*/
                for (i = 0; i < emozioni.Count; i++) {
                    indici.Add(i);
                }
            

                /*Scelta dei 10 oggetti da mettere per ciclo*/
                for (i = 0; i < 10; i++) {
                    int rand = UnityEngine.Random.Range(0, indici.Count);
                    Oggetti[i].sprite = Resources.Load<Sprite>("Immagini/DisciplineScolastiche/Francese/Lecture-parler/Emozioni/" + emozioni[indici[rand]]);
                    indiciScelti.Add(indici[rand]);
                    indici.Remove(indici[rand]);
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

                /*Estrazione della parola da far pronunciare*/
                luogo = UnityEngine.Random.Range(0, 10);
                display.text = emozioni[indiciScelti[luogo]];
                parola.clip = Resources.Load<AudioClip>("Audio/DisciplineScolastiche/Francese/Lecture-parler/Parole/" + emozioni[indiciScelti[luogo]]);
                parola.Play();
                display.color = Color.white;
            }
            else if (categoria == "Famiglia")
            {
                List<int> indiciScelti = new List<int>();
                List<int> indici = new List<int>();
                /*Riempio indici*/
                for (i = 0; i < famiglia.Count; i++) {
                    indiciScelti.Add(i);
                }
                

                /*Scelta dei 10 oggetti da mettere per ciclo*/
                for (i = 0; i < 10; i++) {
                    int rand = UnityEngine.Random.Range(0, indiciScelti.Count);
                    Oggetti[i].sprite = Resources.Load<Sprite>("Immagini/DisciplineScolastiche/Francese/Lecture-parler/Famiglia/" + famiglia[indiciScelti[rand]]);
                    indici.Add(indiciScelti[rand]);
                    indiciScelti.Remove(indiciScelti[rand]);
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

                /*Estrazione della parola da far pronunciare*/
                luogo = UnityEngine.Random.Range(0, 10);
                display.text = famiglia[indici[luogo]];
                parola.clip = Resources.Load<AudioClip>("Audio/DisciplineScolastiche/Francese/Lecture-parler/Parole/" + famiglia[indici[luogo]]);
                parola.Play();
                display.color = Color.white;
            }
            else if (categoria == "Sports")
            {
                List<int> indici = new List<int>();
                List<int> indiciScelti = new List<int>();
                /*Riempio indici*/
                for (i = 0; i < sports.Count; i++) {
                    indici.Add(i);
                }
                

                /*Scelta dei 10 oggetti da mettere per ciclo*/
                for (i = 0; i < 10; i++) {
                    int rand = UnityEngine.Random.Range(0, indici.Count);
                    Oggetti[i].sprite = Resources.Load<Sprite>("Immagini/DisciplineScolastiche/Francese/Lecture-parler/Sports/" + sports[indici[rand]]);
                    indiciScelti.Add(indici[rand]);
                    indici.Remove(indici[rand]);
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

                /*Estrazione della parola da far pronunciare*/
                luogo = UnityEngine.Random.Range(0, 10);
                display.text = sports[indiciScelti[luogo]];
                parola.clip = Resources.Load<AudioClip>("Audio/DisciplineScolastiche/Francese/Lecture-parler/Parole/" + sports[indiciScelti[luogo]]);
                parola.Play();
                display.color = Color.white;

            }
            else if (categoria == "Aspetto fisico")
            {
                List<int> indiciScelti = new List<int>();
                List<int> indici = new List<int>();
                /*Riempio indici*/
                for (i = 0; i < aspettoFisico.Count;i++) {
                    indiciScelti.Add(i);
                }
                

                /*Scelta dei 10 oggetti da mettere per ciclo*/
                for (i = 0; i < 10; i++) {
                    int rand = UnityEngine.Random.Range(0, indiciScelti.Count);
                    Oggetti[i].sprite = Resources.Load<Sprite>("Immagini/DisciplineScolastiche/Francese/Lecture-parler/Aspetto fisico/" + aspettoFisico[indiciScelti[rand]]);
                    indici.Add(indiciScelti[rand]);
                    indiciScelti.Remove(indiciScelti[rand]);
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

                /*Estrazione della parola da far pronunciare*/
                luogo = UnityEngine.Random.Range(0, 10);
                display.text = aspettoFisico[indici[luogo]];
                parola.clip = Resources.Load<AudioClip>("Audio/DisciplineScolastiche/Francese/Lecture-parler/Parole/" + aspettoFisico[indici[luogo]]);
                parola.Play();
                display.color = Color.white;
            }
            else if (categoria == "Città")
            {
                List<int> indici = new List<int>();
                List<int> indiciScelti = new List<int>();
                /*Riempio indici*/
                for (i = 0; i < città.Count; i++) {
                    indici.Add(i);
                }
                

                /*Scelta dei 10 oggetti da mettere per ciclo*/
                for (i = 0; i < 10; i++) {
                    int rand = UnityEngine.Random.Range(0, indici.Count);
                    Oggetti[i].sprite = Resources.Load<Sprite>("Immagini/DisciplineScolastiche/Francese/Lecture-parler/Città/" + città[indici[rand]]);
                    indiciScelti.Add(indici[rand]);
                    indici.Remove(indici[rand]);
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

                /*Estrazione della parola da far pronunciare*/
                luogo = UnityEngine.Random.Range(0, 10);
                display.text = città[indiciScelti[luogo]];
                parola.clip = Resources.Load<AudioClip>("Audio/DisciplineScolastiche/Francese/Lecture-parler/Parole/" + città[indiciScelti[luogo]]);
                parola.Play();
                display.color = Color.white;

            } else if (categoria == "Mestieri") {
                List<int> indiciScelti = new List<int>();
                List<int> indici = new List<int>();
                /*Riempio indici*/
                for (i = 0; i < mestieri.Count; i++) {
                    indiciScelti.Add(i);
                }
                

                /*Scelta dei 10 oggetti da mettere per ciclo*/
                for (i = 0; i < 10; i++) {
                    int rand = UnityEngine.Random.Range(0, indiciScelti.Count);
                    Oggetti[i].sprite = Resources.Load<Sprite>("Immagini/DisciplineScolastiche/Francese/Lecture-parler/Mestieri/" + mestieri[indiciScelti[rand]]);
                    indici.Add(indiciScelti[rand]);
                    indiciScelti.Remove(indiciScelti[rand]);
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

                /*Estrazione della parola da far pronunciare*/
                luogo = UnityEngine.Random.Range(0, 10);
                display.text = mestieri[indici[luogo]];
                parola.clip = Resources.Load<AudioClip>("Audio/DisciplineScolastiche/Francese/Lecture-parler/Parole/" + mestieri[indici[luogo]]);
                parola.Play();
                display.color = Color.white;
            } else if (categoria == "Parti del corpo")
            {
                List<int> indici = new List<int>();
                List<int> indiciScelti = new List<int>();
                /*Riempio indici*/
                for (i = 0; i < partiDelCorpo.Count; i++) {
                    indici.Add(i);
                }
                

                /*Scelta dei 10 oggetti da mettere per ciclo*/
                for (i = 0; i < 10; i++) {
                    int rand = UnityEngine.Random.Range(0, indici.Count);
                    Oggetti[i].sprite = Resources.Load<Sprite>("Immagini/DisciplineScolastiche/Francese/Lecture-parler/Parti del corpo/" + partiDelCorpo[indici[rand]]);
                    indiciScelti.Add(indici[rand]);
                    indici.Remove(indici[rand]);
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

                /*Estrazione della parola da far pronunciare*/
                luogo = UnityEngine.Random.Range(0, 10);
                display.text = partiDelCorpo[indiciScelti[luogo]];
                parola.clip = Resources.Load<AudioClip>("Audio/DisciplineScolastiche/Francese/Lecture-parler/Parole/" + partiDelCorpo[indiciScelti[luogo]]);
                parola.Play();
                display.color = Color.white;
            }
            /*Mostro il suggerimento e riattivo i bersagli*/
            if (prompt) {
                animazioneSuggerimento["ApparizioneSuggerimento"].speed = 1f;
                animazioneSuggerimento["ApparizioneSuggerimento"].time = 0;
                animazioneSuggerimento.Play();
            }
            // The targets start taking clicks only after this short pause.
            yield return new WaitForSeconds(0.3f);
            // Enabling the colliders is what lets the raycast in Update hit a target; Verifica
            // disables them again on the first click.
            for(i = 0; i < 10; i++) {
                Bersagli[i].enabled = true;
            }
            /*Parto a contare i ms di reazione*/
            treazione = 0;
            treazioneattivo = true;
            /*Sottraggo una quantità*/
            quantità--;

            /*Quando termino gli esercizi deve tornare nel menu*/
        } else {
            // Reached on the call after the last round; the summary uses the same text as the
            // popup button in Awake.
            scurisci.transform.GetChild(0).gameObject.SetActive(false);
            scurisci.Attiva(true);
            // listaTreazione holds one entry per answered round, so the average covers the same
            // rounds as the score.
            GestoreLectureParlerParametri.risultati = "Esercizi corretti: " + corretti + '/' + (corretti + errati) + "\nTempo di reazione medio: " + listaTreazione.Sum() / listaTreazione.Count + "ms";
            SceneManager.LoadScene("Lecture-parlerParametri");
            yield return null;
        }
    }

    /// <summary>
    /// Runs every frame: it advances the reaction timer and turns a left-click press on a target
    /// into a Verifica call.
    /// </summary>
    private void Update()
    {
        // The timer only runs between Run enabling the targets and the click, because both the
        // click and Run set treazioneattivo.
        if (treazioneattivo)
        {
            // deltaTime is in seconds, so at 60 frames per second, 75 frames add up to about 1.25
            // s.
            treazione += Time.deltaTime;
        }
        /*Registra il ms di pressione del mouse*/
        if (Input.GetKeyDown(KeyCode.Mouse0))
        {
            /*Compila un raycast che esce dalla telecamera*/
            RaycastHit2D hit = Physics2D.GetRayIntersection(Camera.main.ScreenPointToRay(Input.mousePosition), Mathf.Infinity);
            /*Se vieni colpito da un collider ed è un oggetto avvia l'animazione relativa e esce dall'attesa di click*/
            if (hit.collider != null)
            {
                // Only a press on an enabled target is recorded. The casts truncate, so 1.2499 s
                // is stored as 1249 ms.
                listaTreazione.Add((int)(treazione * 1000));
                /*Disabilito la possibilità di fare click*/
                treazioneattivo = false;
                /*Avvio la verifica dell'esattezza della risposta*/
                StartCoroutine(Verifica(hit.collider.gameObject));
            }
        }

    }

    /// <summary>
    /// Scores the clicked target, shows the feedback, raises the targets again and starts the next
    /// round; from the click to the new Run call takes about 4.5 s.
    /// </summary>
    IEnumerator Verifica(GameObject oggetto)
    {
        // Stays null on a correct answer, so the cleanup after the first 2 s wait only touches a
        // target that was highlighted after a wrong answer.
        GameObject oggettoCorretto = null;
        GetComponent<AudioSource>().Play();
        /*Se il suggerimento è acceso lo nascondo*/
        if (prompt && animazioneSuggerimento["ApparizioneSuggerimento"].speed != -1) {
            animazioneSuggerimento["ApparizioneSuggerimento"].speed = -1f;
            animazioneSuggerimento["ApparizioneSuggerimento"].time = animazioneSuggerimento["ApparizioneSuggerimento"].length;
            animazioneSuggerimento.Play();
        }
        /*Disattiva i collider*/
        for (int i = 0;i < 10;i++) {
            // With every collider disabled, later clicks hit nothing until Run enables them again,
            // so only one answer per round is counted.
            Bersagli[i].enabled = false;
        }
        /*Cambio il layer per farlo stare sopra*/
        oggetto.GetComponent<SpriteRenderer>().sortingOrder = 1;
        // With the line above, the clicked target gets sorting orders 1 and 2 while the others
        // keep the 3 and 4 set by Run, which resets them in the next round.
        oggetto.transform.GetChild(0).GetComponent<SpriteRenderer>().sortingOrder = 2;
        /*Avvia l'animazione*/
        oggetto.GetComponent<Animation>().Play("Colpo");
        /*Aspetta in funzione dell'animazione che dura 1 secondo, colpirà al mezzo secondo*/
        yield return new WaitForSeconds(0.5f);
        /*Verifico se l'oggetto è corretto o errato*/
        if (oggetto.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite.name == display.text) {
            /*Detto giusto*/
            display.color = Color.green;
            // Correct answer: green text, a point in corretti and the success sound.
            corretti++;
            corretto.Play();
        }
        else {
            // Wrong answer: red text, a point in errati and the error sound, then the correct
            // picture is searched for.
            display.color = Color.red;
            errati++;
            errato.Play();
            /*Cerco quale è quello giusto e lo evidenzio*/
            for (int j = 0; j < Oggetti.Length; j++) {
                // Matching uses the same sprite-name-to-text test as the answer check; break stops
                // at the first match.
                if (Oggetti[j].GetComponent<SpriteRenderer>().sprite.name == display.text) {
                    oggettoCorretto = Oggetti[j].transform.gameObject;
                    // Playing the child animation on the matching object highlights where the
                    // right answer was.
                    oggettoCorretto.transform.GetChild(0).GetComponent<Animation>().Play();
                    break;
                }
            }
        }
        // The blink runs alongside this coroutine and takes 1.2 s, so it ends within the following
        // 2 s wait.
        StartCoroutine(animazioneDisplay());
        yield return new WaitForSeconds(2f);
        /*Fermo l'evidenziazione dell'oggetto corretto*/
        if (oggettoCorretto) {
            // Stops the highlight and hides the child SpriteRenderer of the object that was
            // highlighted after a wrong answer.
            oggettoCorretto.transform.GetChild(0).GetComponent<Animation>().Stop();
            oggettoCorretto.transform.GetChild(0).GetComponent<SpriteRenderer>().enabled = false;
        }
        /*Animazione bersagli che vanno su*/
        Bersagli[0].GetComponent<AudioSource>().Play();
        for (int i = 0; i < 10; i++) {
            // rotation is a quaternion, so this tests its x component rather than an angle in
            // degrees; only targets where it is zero play "Colpo" here.
            if (Bersagli[i].transform.rotation.x == 0) {
                Bersagli[i].GetComponent<Animation>().Play("Colpo");
            }
        }
        // Waiting lets the targets finish before the next round; clearing the text keeps the
        // screen blank while Run places new pictures.
        yield return new WaitForSeconds(2f);
        display.text = "";
        /*Avvia nuovo giro*/
        StartCoroutine(Run());
    }

    /// <summary>
    /// Makes the displayed word blink three times, in 0.2 s steps over 1.2 s, and ends with the
    /// text shown again.
    /// </summary>
    System.Collections.IEnumerator animazioneDisplay()
    {
        // The text is copied before the first clear, because display.text itself is blanked
        // between the steps.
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
        // Restoring the saved text last leaves the word visible until Verifica clears it before
        // the next round.
        display.text = testo;
    }
}
