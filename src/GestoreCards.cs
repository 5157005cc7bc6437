/*
 * Runs a timed card-matching exercise: a stimulus card shows some symbols, and the player must
 * pick the hand card with the same number of symbols before a time limit. Awake reads the session
 * parameters and starts the Run coroutine. Each Run deals one round by setting flags on Dorso and
 * Carta components, which animate the cards in their own Update. Update then runs the reaction
 * clock, handles a click or a timeout, records the outcome, and starts Run again. The count
 * corretti + errati is the index of the current round in every per-exercise array. When quantita
 * reaches zero, the results are posted in two chained requests, PostTE and then PostDE, before the
 * Preverbale scene loads.
 */
using Newtonsoft.Json.Linq;
using RestSharp;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// One instance drives the whole exercise scene and owns all counters; the Dorso and Carta
/// components only animate and reveal cards when their flags are set here.
/// </summary>
public class GestoreCards : MonoBehaviour
{
    public GameObject maincamera;
    public GameObject Emoticons;
    public GameObject popUpRiprova;
    public GameObject caricamento;    //indicatore di caricamento
    public Scurisci scurisci;
    /// <summary>
    /// Maps the difficolta parameter to the number of cards dealt per side, so difficolta 0 deals 2
    /// cards and difficolta 3 deals 5; any other difficolta value would index past this array.
    /// </summary>
    int[] step = { 2, 3, 4, 5 };
    public Animation animazioneSuggerimento;
    public Transform Mazzo;
    public Transform Mano;
    public Transform Avversario; //container delle carte dell'avversario
    /// <summary>
    /// Stimulus card. Its five children are symbol slots, and its name is set to the stimulus
    /// number as text so a click can compare it with hand card names.
    /// </summary>
    public Transform Carta; //posizione di confronto di carta

    public Sprite[] imgSemi;
    public Sprite[] imgEmoticon;

    /// <summary>
    /// Holds the sprite last given to the stimulus symbols, so AttivaSuggerimento can repaint the
    /// hand cards in the stimulus seme.
    /// </summary>
    Sprite semeCarta; //variabile di controllo del seme per il suggerimento
    /// <summary>
    /// True only from the end of dealing until a click or a timeout; it also guards the timeout
    /// branch so that branch fires once per round.
    /// </summary>
    bool treazioneattivo; //variabile di controllo per il cronometro
    bool prompt; //variabile di controllo per il promtp dei suggerimenti
    /// <summary>
    /// Remaining rounds. Run decrements it after each deal and ends the session when it reaches
    /// zero.
    /// </summary>
    int quantita; //numero di esercizi totali
    int difficolta; //numero di carte in gioco
    int corretti;
    int errati;
    /// <summary>
    /// One entry is added per finished round, in order, so entry i pairs with round i in the PostDE
    /// body.
    /// </summary>
    List<int> listaTreazione = new List<int>(); //lista dei tempi di reazione in ms
    /// <summary>
    /// Indexed by difficolta. Entry k holds k+2 slots, 2 units apart and centred on x = 0; the hand
    /// row sits at y = -3.3 and the opponent row uses the mirrored y = 3.3.
    /// </summary>
    List<Vector2[]> posizioni;  //lista disposizioni possibili per il giocatore
    List<Vector2[]> posizioniAvversario; //lista disposizioni possibili numero di esercizi per l'avversario
    Vector2[] posizioniAvversario2 = { new Vector2(-1, 3.3f), new Vector2(1, 3.3f) };
    Vector2[] posizioniAvversario3 = { new Vector2(-2, 3.3f), new Vector2(0, 3.3f), new Vector2(2, 3.3f) };
    Vector2[] posizioniAvversario4 = { new Vector2(-3, 3.3f), new Vector2(-1, 3.3f), new Vector2(1, 3.3f), new Vector2(3, 3.3f) };
    Vector2[] posizioniAvversario5 = { new Vector2(-4, 3.3f), new Vector2(-2, 3.3f), new Vector2(0, 3.3f), new Vector2(2, 3.3f), new Vector2(4, 3.3f) };
    Vector2[] posizioni2 = { new Vector2(-1, -3.3f), new Vector2(1, -3.3f) };//posizioni disponibili per 2 carte
    Vector2[] posizioni3 = { new Vector2(-2, -3.3f), new Vector2(0, -3.3f), new Vector2(2, -3.3f) }; //........3 carte
    Vector2[] posizioni4 = { new Vector2(-3, -3.3f), new Vector2(-1, -3.3f), new Vector2(1, -3.3f), new Vector2(3, -3.3f) };//.........4 carte
    Vector2[] posizioni5 = { new Vector2(-4, -3.3f), new Vector2(-2, -3.3f), new Vector2(0, -3.3f), new Vector2(2, -3.3f), new Vector2(4, -3.3f) };//.......5 carte

    /// <summary>
    /// Chosen in Run. The next Run reads it again to reset that same opponent card before a new
    /// index is drawn; it is 0 on the first round.
    /// </summary>
    int indiceCartaAvvesario; //variabile che indica l'indice della carta dell'avversario che verrÃ  girata
    float treazione; //variabile che immagazzina il tempo di reazione
    float tempoMax;

    //body
    bool[] suggerimentoUsatoBody;
    /// <summary>
    /// These per-round arrays are sized to quantita in Awake and filled at index corretti + errati
    /// while a round is in play; a slot that is never set stays false or 0.
    /// </summary>
    bool[] correttoUsatoBody;
    int[] numeroStimoliTargetBody;

    /// <summary>
    /// A width/height ratio below 1.4, such as 4:3 = 1.33, enlarges the orthographic view to 6 so
    /// the five-card rows fit on screen. The arrays must exist before Run starts, which is why
    /// StartCoroutine comes last.
    /// </summary>
    private void Awake()
    {
        if ((float)Screen.width / (float)Screen.height < 1.4f)
        {
            Camera.main.orthographicSize = 6f;
        }
        // This popup button leaves the exercise early with partial results; the mean reaction time
        // uses integer division, e.g. (1200 + 1500 + 1301) / 3 = 1333 ms.
        popUpRiprova.transform.GetChild(0).GetChild(1).GetComponent<Button>().onClick.AddListener(() =>
        {
            GestorePreverbale.risultati = "Esercizi corretti: " + corretti + "/" + (corretti + errati) + "\nTempo di reazione medio: " + (listaTreazione.Sum() / listaTreazione.Count) + "ms";
            SceneManager.LoadScene("Preverbale");
        });
        posizioni = new List<Vector2[]> { posizioni2, posizioni3, posizioni4, posizioni5 };
        posizioniAvversario = new List<Vector2[]> { posizioniAvversario2, posizioniAvversario3, posizioniAvversario4, posizioniAvversario5 };
        // Parameters come from the text of a scene object named JsonParametri(Clone). The tempo
        // value is in milliseconds and becomes seconds here, e.g. 3000 gives tempoMax = 3.
        JObject jsonParametri = JObject.Parse(GameObject.Find("JsonParametri(Clone)").GetComponent<Text>().text);
        difficolta = int.Parse(jsonParametri["difficoltà"].ToString());
        prompt = jsonParametri["prompt"].ToString() == "1";
        quantita = int.Parse(jsonParametri["quantità"].ToString());
        tempoMax = float.Parse(jsonParametri["tempo"].ToString()) / 1000;

        //body
        suggerimentoUsatoBody = new bool[quantita];
        correttoUsatoBody = new bool[quantita];
        numeroStimoliTargetBody = new int[quantita];
        StartCoroutine(Run());
    }
    /// <summary>
    /// Each frame advances the reaction clock, checks for a timeout, and checks for a click on a
    /// hand card.
    /// </summary>
    void Update()
    {
        // Accumulates seconds of frame time while the clock runs.
        if (treazioneattivo) { //sse cronometro attivo continua free running
            treazione += Time.deltaTime;
        }
        // A timeout counts as an error. correttoUsatoBody is left false, and the opponent's chosen
        // card flips through Dorso.ruota, which then reveals its first child as the answer.
        if (treazione >= tempoMax && treazioneattivo)
        { //raggiunto il tempo max di reazione
            for (int i = 0; i < 5; i++)
            {
                // Disabling the hand colliders keeps the click branch below from matching any card
                // until Carta.Update re-enables each collider after its next flip.
                Mano.GetChild(i).GetComponent<BoxCollider2D>().enabled = false;
            } //disabilita spostamento carte in mano
            // Clamps the recorded time to the limit, so a 3 s limit is stored as 3000 ms even if
            // the last frame overshot it.
            treazione = tempoMax; //setta il cronometro al max
            treazioneattivo = false; //interrompe il cronometro
            listaTreazione.Add((int)(treazione * 1000)); //aggiunge tempo in ms alla lista dei tempi
            GetComponent<AudioSource>().clip = Resources.Load<AudioClip>("Audio/AbilitaStrumentali/Calcolo/Cards/Errato"); //assegna la clip da attivare in caso di errore
            GetComponent<AudioSource>().Play(); //Attiva la clip
            errati += 1; //aggiorna la variabile di errati
            Avversario.GetChild(indiceCartaAvvesario).GetComponent<Dorso>().ruota = true; //dÃ  il comando di rotazione a carta determinata
            Avversario.GetChild(indiceCartaAvvesario).GetComponent<Dorso>().CartaDaAttivare = Avversario.GetChild(indiceCartaAvvesario).GetChild(0).gameObject; //determina la carta del retro da far attivare a fine della rotazione
            //attivazione grafica errore
            Emoticons.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = imgEmoticon[1];
            Emoticons.transform.GetChild(1).GetComponent<SpriteRenderer>().sprite = imgEmoticon[1];

            // A speed of 1 means the hint panel was last played forward (shown), so playing it
            // backward from its end hides it.
            if (prompt && animazioneSuggerimento["ApparizioneSuggerimento"].speed == 1)
            {
                animazioneSuggerimento["ApparizioneSuggerimento"].speed = -1;
                animazioneSuggerimento["ApparizioneSuggerimento"].time = animazioneSuggerimento["ApparizioneSuggerimento"].length;                
                animazioneSuggerimento.Play();
            }
            // Starts the next round, which begins after Run's 2 s pause.
            StartCoroutine(Run());
        }
        // The mouse position is converted to world space and tested against each of the five hand
        // colliders.
        if (Input.GetKeyDown(KeyCode.Mouse0))//se l'utente cicca un punto dello schermo
        {
            for (int i = 0; i < 5; i++) //Questo for serve per rilevare quale Ã¨ la carta della mano che hai cliccato. Cosa buona Ã¨ giusta si avvia la coroutine e si va avanti. 
            {
                if (Mano.GetChild(i).GetComponent<BoxCollider2D>().OverlapPoint(maincamera.GetComponent<Camera>().ScreenToWorldPoint(Input.mousePosition)))
                {
                    if (prompt && animazioneSuggerimento["ApparizioneSuggerimento"].speed == 1)
                    {
                        animazioneSuggerimento["ApparizioneSuggerimento"].speed = -1;
                        animazioneSuggerimento["ApparizioneSuggerimento"].time = animazioneSuggerimento["ApparizioneSuggerimento"].length;
                        animazioneSuggerimento.Play();
                    }
                    treazioneattivo = false;
                    Debug.Log((int)(treazione * 1000));
                    listaTreazione.Add((int)(treazione * 1000));
                    // The chosen card slides to the world origin through Carta.sposta, and Carta
                    // shows Emoticons when it arrives.
                    Mano.GetChild(i).GetComponent<Carta>().posizione = new Vector3(0, 0, 0);
                    Mano.GetChild(i).GetComponent<Carta>().sposta = true; //Attiva il movimento della carta verso il centro di mazzo

                    // Both names hold only the symbol count as text, so a hand card matches on
                    // number alone; its seme never matters.
                    if (Mano.GetChild(i).name == Carta.name) //Se il numero della carta Ã¨ uguale allo stimolo
                    {
                        GetComponent<AudioSource>().clip = Resources.Load<AudioClip>("Audio/AbilitaStrumentali/Calcolo/Cards/Corretto");
                        GetComponent<AudioSource>().Play();
                        // The index is read before corretti is incremented, so it is the index of
                        // the current round.
                        correttoUsatoBody[corretti + errati] = true;
                        corretti += 1;
                        Emoticons.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = imgEmoticon[0];
                        Emoticons.transform.GetChild(1).GetComponent<SpriteRenderer>().sprite = imgEmoticon[0];
                    }
                    else //Se Ã¨ sbagliata
                    {
                        GetComponent<AudioSource>().clip = Resources.Load<AudioClip>("Audio/AbilitaStrumentali/Calcolo/Cards/Errato");
                        GetComponent<AudioSource>().Play();
                        errati += 1;
                        Emoticons.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = imgEmoticon[1];
                        Emoticons.transform.GetChild(1).GetComponent<SpriteRenderer>().sprite = imgEmoticon[1];
                    }
                    // All five colliders are disabled, not only the step[difficolta] that were
                    // dealt, so no second answer can be given during the transition.
                    for (int j = 0; j < 5; j++) 
                    {
                        Mano.GetChild(j).GetComponent<BoxCollider2D>().enabled = false;
                    } //disabilitazione collider di spostamento delle carte

                    StartCoroutine(Run());
                    // The break stops after the first card hit, so one click records at most one
                    // answer.
                    break;
                }
            }

        }
    }
    /// <summary>
    /// Fisher–Yates shuffle done in place. UnityEngine.Random.Range with ints excludes the upper
    /// bound, so j lies in [i, Count). The list passed in is the same list returned.
    /// </summary>
    private List<carta> mischiaCarte(List<carta> list) //Metodo che mischia le 'carte'
    {
        for (int i = 0; i < list.Count; i++)
        {
            int j = UnityEngine.Random.Range(i, list.Count);
            carta swap = list[j];
            list[j] = list[i];
            list[i] = swap;
        }
        return list;
    }
    /// <summary>
    /// After 2 s this either deals a full round, in the order reset, stimulus, opponent, hand, then
    /// clock, or ends the session when quantita is 0.
    /// </summary>
    private IEnumerator Run()
    {
        yield return new WaitForSeconds(2);

        if (quantita > 0)
        {
            // Resets all five slots of each card group, whatever the difficulty, so cards from a
            // larger earlier deal never stay visible.
            this.Carta.gameObject.SetActive(false);
            for (int i = 0; i < 5; i++)
            {
                this.Carta.GetChild(i).gameObject.SetActive(false);

                //Riporta tutte le componenti nella posizione iniziale
                Mano.GetChild(i).rotation = Quaternion.Euler(0, 90, 0);
                this.Carta.transform.rotation = Quaternion.Euler(0, 90, 0);

                Mazzo.GetChild(i).GetComponent<Dorso>().posizione = Mazzo.GetChild(i).GetComponent<Dorso>().posizioneIniziale;
                Mazzo.GetChild(i).transform.localPosition = new Vector3(0, 0, 0);

                Mazzo.GetChild(i).GetComponent<Dorso>().avversario = false;
                Mazzo.GetChild(i).GetComponent<Dorso>().sposta = false;
                // numero = 0 makes Dorso place no symbols when it activates the stimulus or
                // opponent cards; those faces are set directly below instead.
                Mazzo.GetChild(i).GetComponent<Dorso>().numero = 0;

                Avversario.GetChild(indiceCartaAvvesario).GetChild(0).GetChild(i).gameObject.SetActive(false);
                Avversario.GetChild(indiceCartaAvvesario).rotation = Quaternion.Euler(0, 0, 0);

                Avversario.GetChild(i).gameObject.SetActive(false);

                Avversario.GetChild(indiceCartaAvvesario).GetChild(0).gameObject.SetActive(false);
                Avversario.GetChild(indiceCartaAvvesario).GetChild(0).rotation = Quaternion.Euler(0, 0, 0);
                Avversario.GetChild(indiceCartaAvvesario).GetChild(0).transform.localPosition = new Vector3(0, 0, 0);

                Mano.GetChild(i).gameObject.SetActive(false);
                //abbassa il collider delle carte

                for (int Simbolo = 0; Simbolo < 5; Simbolo++)
                {
                    Mano.GetChild(i).GetChild(Simbolo).gameObject.SetActive(false);
                }
                Emoticons.SetActive(false);
            }
            // Picks which opponent card will later reveal the answer, e.g. with 3 cards the index
            // is 0, 1 or 2.
            indiceCartaAvvesario = UnityEngine.Random.Range(0, step[difficolta]);//Numero random carta che verrÃ  girata dall'avversier
            // The number is 1 to 5 symbols and the seme is 0 to 2, an index into imgSemi.
            carta cartastimolo = new carta(UnityEngine.Random.Range(1, 6), UnityEngine.Random.Range(0, 3));//Numero e il suo seme stimolo
            //body
            numeroStimoliTargetBody[corretti + errati] = cartastimolo.numero;
            List<int> Simboli = new List<int>();
            for (int i = 0; i < 5; i++)
            {
                Simboli.Add(i);
            }
            // Draws distinct slots without replacement, e.g. numero 3 lights 3 of the 5 slots. The
            // same slots are lit on the face of the chosen opponent card, so the two layouts
            // match.
            for (int i = 0; i < cartastimolo.numero; i++)
            {
                int j = UnityEngine.Random.Range(0, Simboli.Count);
                this.Carta.GetChild(Simboli[j]).gameObject.SetActive(true);
                this.Carta.name = cartastimolo.numero.ToString();

                Avversario.GetChild(indiceCartaAvvesario).GetChild(0).GetChild(Simboli[j]).gameObject.SetActive(true);
                Avversario.GetChild(indiceCartaAvvesario).GetChild(0).transform.localPosition = new Vector3(0, 0, 0);

                // Every stimulus symbol gets the same seme sprite, which semeCarta keeps for the
                // hint.
                semeCarta = this.Carta.GetChild(Simboli[j]).gameObject.GetComponent<SpriteRenderer>().sprite = imgSemi[cartastimolo.seme]; //Assegno il seme
                Simboli.Remove(Simboli[j]);//Non assegnabile di nuovo un seme
            }
            yield return new WaitForSeconds(1);

            // The top deck card flies to the stimulus spot and flips, because avversario is false;
            // Dorso then activates the stimulus card and sets its Carta.ruota.
            Mazzo.GetChild(0).GetComponent<Dorso>().posizione = this.Carta.transform.position;
            Mazzo.GetChild(0).GetComponent<Dorso>().avversario = false;
            Mazzo.GetChild(0).GetComponent<Dorso>().CartaDaAttivare = this.Carta.gameObject;
            Mazzo.GetChild(0).GetComponent<Dorso>().sposta = true;
            yield return new WaitForSeconds(1);

            // Opponent cards are dealt half a second apart. With avversario true, Dorso skips the
            // flip and only activates each face-down card.
            for (int i = 0; i < step[difficolta]; i++)
            {
                Mazzo.GetChild(i).GetComponent<Dorso>().posizione = Avversario.GetChild(i).position = posizioniAvversario[difficolta][i];
                Mazzo.GetChild(i).GetComponent<Dorso>().avversario = true;
                Mazzo.GetChild(i).GetComponent<Dorso>().CartaDaAttivare = Avversario.GetChild(i).gameObject;
                Mazzo.GetChild(i).GetComponent<Dorso>().sposta = true;
                yield return new WaitForSeconds(0.5f);
            }
            yield return new WaitForSeconds(1);

            // Builds the hand: one card with the stimulus number but a different seme, plus
            // distractors whose numbers all differ from each other and from it. Four numbers
            // remain after the removal, exactly enough for the largest hand of five.
            List<carta> cartegiuste = new List<carta>();
            List<int> numeri = new List<int> { 1, 2, 3, 4, 5 };
            List<int> semi = new List<int> { 0, 1, 2 };
            numeri.Remove(cartastimolo.numero);
            semi.Remove(cartastimolo.seme);

            carta giusta;
            giusta.numero = cartastimolo.numero;
            // For stimulus 3 of seme 1, the correct card is 3 of seme 0 or 2, so the answer never
            // copies the stimulus picture exactly.
            giusta.seme = semi[UnityEngine.Random.Range(0, semi.Count)];

            for (int i = 0; i < 5; i++)
            {
                // The opponent's revealed card uses the correct card's seme, so it shows the same
                // answer the player had to find.
                Avversario.GetChild(indiceCartaAvvesario).GetChild(0).GetChild(i).gameObject.GetComponent<SpriteRenderer>().sprite = imgSemi[giusta.seme];
            }

            cartegiuste.Add(giusta);
            // The stimulus seme is added back, so distractors may share it with the stimulus.
            semi.Add(cartastimolo.seme);
            for (int i = 1; i < step[difficolta]; i++)//Numero randomico senza stessa carta e legando stesso seme sia ad avversario sia mano
            {
                carta x;
                int n = numeri[UnityEngine.Random.Range(0, numeri.Count)]; //Numero random escludento il numero giusto e se stesso
                x.numero = n;
                x.seme = semi[UnityEngine.Random.Range(0, semi.Count)];
                cartegiuste.Add(x);
                numeri.Remove(n);
            }
            // Shuffling puts the correct card in a random slot.
            cartegiuste = mischiaCarte(cartegiuste);

            for (int i = 0; i < step[difficolta]; i++)
            {
                // Each deck card flies to a hand slot. Dorso places numero symbols in random slots
                // with the img sprite, then flips the hand card through Carta.ruota.
                Mazzo.GetChild(i).GetComponent<Dorso>().posizione = Mano.GetChild(i).position = posizioni[difficolta][i];
                Mazzo.GetChild(i).GetComponent<Dorso>().avversario = false;
                Mazzo.GetChild(i).GetComponent<Dorso>().CartaDaAttivare = Mano.GetChild(i).gameObject;
                Mazzo.GetChild(i).GetComponent<Dorso>().numero = cartegiuste[i].numero;
                Mazzo.GetChild(i).GetComponent<Dorso>().seme = cartegiuste[i].seme;
                Mazzo.GetChild(i).GetComponent<Dorso>().img = imgSemi[cartegiuste[i].seme];
                Mazzo.GetChild(i).GetComponent<Dorso>().sposta = true;
                Mano.GetChild(i).name = cartegiuste[i].numero.ToString(); //IMPORTANTE ! Serve per controllare se gli elementi corrispondono o si mischiano male
            }
            treazione = 0; //riporta cronometro a 0
            quantita -= 1; //riduzione della quantitÃ  di esercizi
            // The clock starts only after this 1.4 s wait following the last deal order.
            yield return new WaitForSeconds(1.4f);
            // Shows the hint panel by playing its animation forward from the start; speed 1 is
            // what the hide checks in Update test for.
            if (prompt)
            {
                animazioneSuggerimento["ApparizioneSuggerimento"].speed = 1;
                animazioneSuggerimento["ApparizioneSuggerimento"].time = 0;
                animazioneSuggerimento.Play();
            }
            treazioneattivo = true;  //attiva cronometro
        }
        else
        {
            //Termine Body Esperimento
            scurisci.transform.GetChild(0).gameObject.SetActive(false);
            // The session is over: the screen is covered and the summary upload begins.
            scurisci.Attiva(true);
            StartCoroutine(this.PostTE());

        }
    }
    /// <summary>
    /// Removing earlier listeners first makes a retry press start only the coroutine from this
    /// failure; the caller passes a freshly created PostTE or PostDE enumerator for it.
    /// </summary>
    private IEnumerator ApriPopupRiprova(IEnumerator coroutinePost)
    {
        popUpRiprova.transform.GetChild(2).GetComponent<Button>().onClick.RemoveAllListeners();
        popUpRiprova.transform.GetChild(2).GetComponent<Button>().onClick.AddListener(() =>
        {
            popUpRiprova.SetActive(false);
            StartCoroutine(coroutinePost);
        });
        yield return new WaitForSeconds(0.05f);
        popUpRiprova.SetActive(true);
    }
    /// <summary>
    /// Posts the session summary. Every value is sent as a quoted string, and the bool prompt is
    /// formatted by C# as True or False. The request runs on a thread-pool task while the coroutine
    /// polls it with WaitUntil, so the Unity main thread is never blocked. On success, the id field
    /// of the JSON reply is passed to PostDE.
    /// </summary>
    private IEnumerator PostTE()
    {
        caricamento.SetActive(true);
        RestClient client = new RestClient("https://apps.edu-service.example/ted/edu/cards/esercizio");
        RestRequest request = new RestRequest("", Method.Post);
        request.AddHeader("Content-Type", "application/json");
        request.AddHeader("x-app-ted", "");
        request.AddHeader("authorization", PlayerPrefs.GetString("token"));
        // tempoMax is converted back to milliseconds, e.g. 3 becomes 3000.
        string body = "{\n    \"userId\": \"" + GestoreInterfaccia.idStudenteSelezionato + "\",\n    \"quantita\": \"" + (corretti + errati) + "\",\n    \"numCarte\": \"" + step[difficolta] + "\",\n    \"tempo\": \"" + tempoMax*1000 + "\",\n    \"suggerimentiConcessi\": \"" + prompt + "\"\n}";
        Debug.Log(body);
        request.AddParameter("application/json", body, ParameterType.RequestBody);
        RestResponse response = null;
        Task t = Task.Run(async () =>
        {
            response = await client.ExecuteAsync(request);
        });
        yield return new WaitUntil(() => t.IsCompleted);
        Debug.Log(response.Content);
        if (response.IsSuccessful)
        {
            StartCoroutine(this.PostDE(JObject.Parse(response.Content)["id"].ToString()));
        } else
        {
            caricamento.SetActive(false);
            // On failure the loader is hidden and the retry popup gets a new PostTE enumerator, so
            // the summary is sent again.
            StartCoroutine(ApriPopupRiprova(PostTE()));
        }
    }
    /// <summary>
    /// Posts one record per finished round and, on success, leaves for Preverbale with the summary
    /// text.
    /// </summary>
    private IEnumerator PostDE(string idTE)
    {
        caricamento.SetActive(true);
        RestClient client = new RestClient("https://apps.edu-service.example/ted/edu/cards/dati/" + idTE + "/new");
        RestRequest request = new RestRequest("", Method.Post);
        request.AddHeader("authorization", PlayerPrefs.GetString("token"));
        request.AddHeader("Content-Type", "application/json");
        request.AddHeader("x-app-ted", "");
        RestResponse response = null;
        string body = "  [\n";
        // Loops over finished rounds 0 to corretti + errati - 1, pairing the per-round arrays with
        // listaTreazione[i]. With 2 rounds it writes two objects, and only the first is followed
        // by a comma, which keeps the array valid JSON.
        for (int i = 0; i < (corretti + errati); i++)
        {
            body += "    {\n    \"numEsercizio\": \"" + (i + 1) + "\",\n    \"suggerimentoUsato\": \"" + suggerimentoUsatoBody[i] + "\",\n    \"numStimoliTarget\": \"" + numeroStimoliTargetBody[i] + "\",\n    \"corretto\": \"" + correttoUsatoBody[i] + "\",\n    \"tr\": \"" + listaTreazione[i] + "\"\n    }" + (i != corretti + errati - 1 ? "," : "") + "\n";
        }
        body += "  ]";
        Debug.Log(body);
        request.AddParameter("application/json", body, ParameterType.RequestBody);
        Task t = Task.Run(async () =>
        {
            response = await client.ExecuteAsync(request);
        });
        yield return new WaitUntil(() => t.IsCompleted);
        Debug.Log(response.Content);
        if (response.IsSuccessful) {
            // Same summary format as the popup exit in Awake.
            GestorePreverbale.risultati = "Esercizi corretti: " + corretti + "/" + (corretti + errati) + "\nTempo di reazione medio: " + (listaTreazione.Sum() / listaTreazione.Count) + "ms"; 
            SceneManager.LoadScene("Preverbale");
        }
        else
        {
            caricamento.SetActive(false);
            StartCoroutine(ApriPopupRiprova(PostDE(idTE)));
        }
    }
    /// <summary>
    /// Hides the hint panel and marks the current round as having used a hint. It then paints every
    /// hand card in the stimulus seme, so seme no longer distracts, and lays the active hand cards
    /// out left to right by number.
    /// </summary>
    public void AttivaSuggerimento() //funzione di attivazione suggerimenti
    {
        animazioneSuggerimento["ApparizioneSuggerimento"].speed = -1;
        animazioneSuggerimento["ApparizioneSuggerimento"].time = animazioneSuggerimento["ApparizioneSuggerimento"].length;
        animazioneSuggerimento.Play();
        suggerimentoUsatoBody[corretti + errati] = true;
        animazioneSuggerimento.GetComponent<AudioSource>().Play();
        List<int> numeri = new List<int>();
        for (int j = 0; j < 5; j++)
        {
            // Only the dealt cards are active, and they are children 0 to step - 1, so numeri has
            // one entry per occupied slot.
            if (Mano.GetChild(j).gameObject.activeSelf)
            {
                numeri.Add(int.Parse(Mano.GetChild(j).name));
            }
        }
        numeri.Sort();
        for (int j = 0; j < 5; j++)
        {
            if (Mano.GetChild(j).gameObject.activeSelf)
            {
                for (int i = 0; i < 5; i++)
                {
                    Mano.GetChild(j).GetChild(i).GetComponent<SpriteRenderer>().sprite = semeCarta;
                }
                // The j-th smallest number goes to the j-th slot, e.g. names 4, 1, 3 become 1, 3,
                // 4 from left to right; Find relies on the hand names being distinct.
                Mano.Find(numeri[j].ToString()).transform.position = posizioni[difficolta][j];
            }
        }
    }
    /// <summary>
    /// Value type holding a symbol count and a seme index into imgSemi; mischiaCarte therefore
    /// swaps copies inside the list.
    /// </summary>
    struct carta
    {
        public carta(int numero, int seme)
        {
            this.numero = numero;
            this.seme = seme;
        }
        public int numero;
        public int seme;
    }

}
