/*
 * Runs a room-sorting game for as many rounds as the JSON parameters ask. Each round draws random
 * object ids for three rooms and lets the player pick a room sign, then lays that room's target
 * and distractor sprites out in shuffled slots. Awake reads the parameters and calls
 * InitPosizioni, which starts Run; every round ends in LoadRun, which calls InitPosizioni again
 * until quantità is spent. Update times each round and routes sign clicks to a Settore coroutine
 * or to Errore. At the end PostTE posts a summary, chains PostDE with per-round rows and loads the
 * Autonomie scene, with a retry popup on failure.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;
using Newtonsoft.Json.Linq;
using RestSharp;
using System.Threading.Tasks;
using System.Linq;

/// <summary>
/// Needs stanze with at least four entries, target with at least eight, distra with at least ten
/// and scenari with three. The code indexes stanze up to 3, and step and distrattore reach 8 and 10
/// at the top difficulty. Each target also needs a second child, which serves as its hint marker.
/// </summary>
public class GestoreRiordina : MonoBehaviour
{
    /// <summary>
    /// Room signs. Indices 0 to 2 are moved for each scenario, with one of them parked at y -20
    /// below the view; index 3 is shown only on the opening layout built by InitPosizioni. Update
    /// hit-tests the first four on a click and picks the branch by GameObject name, not by index.
    /// </summary>
    public GameObject[] stanze;
    /// <summary>
    /// Target objects. A round uses the first step[difficolta] of them: each takes its sprite from
    /// the open room's target id array at the same index and is reparented under the active
    /// scenario.
    /// </summary>
    public GameObject[] target;
    /// <summary>
    /// Distractor objects. A round uses the first distrattore[difficolta], with sprites from the
    /// open room's distractor id array at the same index.
    /// </summary>
    public GameObject[] distra;
    /// <summary>
    /// Three scene containers, one for each Settore coroutine by index. Only one is left active at
    /// a time, and ContinueRun reads which one it is to decide which two signs to re-enable.
    /// </summary>
    public GameObject[] scenari;
    public GameObject maincamera;
    public GameObject sfondo;
    public GameObject errato;
    public GameObject corretto;
    public GameObject blur;
    public GameObject popUpRiprova;
    public GameObject caricamento;
    public Scurisci scurisci;
    /// <summary>
    /// Object ids for each room, used as sprite names under the Oggetti resources folder. Target
    /// arrays have 8 slots and distractor arrays 10, matching the largest step and distrattore
    /// entries. Run fills them with -1 and then overwrites only the slots the difficulty uses.
    /// </summary>
    private int[] arrayTargetBagno;
    private int[] arrayTargetCucina;
    private int[] arrayTargetLetto;
    private int[] arrayDistrattoreBagno;
    private int[] arrayDistrattoreCucina;
    private int[] arrayDistrattoreLetto;
    /// <summary>
    /// Rounds still to play. It is read from JSON in Awake and decremented by Run at each round
    /// start, so Run posts the results once it reaches zero.
    /// </summary>
    private int quantità;
    private int difficolta;
    /// <summary>
    /// Round outcomes. Their sum is the index of the round in progress, used for
    /// suggerimentoUsatoBody and correttoUsatoBody, and it is also the number of rows PostDE sends.
    /// </summary>
    private int corretti;
    private int errati;
    /// <summary>
    /// How many times each sign was clicked in the current round. Run zeroes them, and a second
    /// click on the same sign fails the count &lt; 2 test in Update.
    /// </summary>
    private int countC0;
    private int countC1;
    private int countC2;
    /// <summary>
    /// Targets left to place in each room, set to step[difficolta] by Run. ContinueRun treats all
    /// three at zero as a solved round, and Update opens a room only while its count is above zero.
    /// </summary>
    public int targetBagno;
    public int targetCucina;
    public int targetLetto;
    /// <summary>
    /// Seconds accumulated by Update while onsetattivo or treazioneattivo is set. They are stored
    /// as whole milliseconds in listaOnset and listaTreazione.
    /// </summary>
    private float onset;
    private float treazione;
    /// <summary>
    /// Whether each room's sign has been picked this round; InitPosizioni clears them. Update
    /// compares each flag with whether that room's targets are done, so a new room opens only after
    /// every visited room is finished.
    /// </summary>
    private bool checkSettore0;
    private bool checkSettore1;
    private bool checkSettore2;
    /// <summary>
    /// Set by AttivaSuggerimento for the rest of the round and cleared by Run. The Settore
    /// coroutines read it so the hint markers stay visible after the scene changes.
    /// </summary>
    private bool attivaSuggerimento;
    public bool onsetattivo;
    public bool treazioneattivo;
    public bool prompt;
    public Animation animazioneSuggerimento;
    /// <summary>
    /// Per-round flags sent by PostDE, sized to the starting quantità in Awake and indexed by
    /// corretti + errati. correttoUsatoBody is set to true only in ContinueRun, so rounds ended by
    /// Errore keep the default false.
    /// </summary>
    private bool[] suggerimentoUsatoBody;
    private bool[] correttoUsatoBody;
    /// <summary>
    /// Targets per room for difficulty 0 to 3; difficolta indexes this directly, so it must be 0..3
    /// or the lookup throws. Example: difficulty 2 gives 6 targets per room.
    /// </summary>
    private int[] step = {5, 5, 6, 8};
    /// <summary>
    /// Distractors per room for each difficulty. Added to step, it gives the child count each
    /// Settore layout expects: 5+3=8, 5+4=9, 6+6=12 and 8+10=18.
    /// </summary>
    private int[] distrattore = {3, 4, 6, 10};

    /// <summary>
    /// Per-round timings in milliseconds. An onset entry is added at the first sign click and a
    /// reaction entry by LoadRun; PostDE reads entry i as round i + 1, and the summary averages
    /// them.
    /// </summary>
    private List<int> listaTreazione = new List<int>();
    private List<int> listaOnset = new List<int>();

    /// <summary>
    /// Reads the session parameters and wires the popup's exit button. The JSON text comes from the
    /// Text component of a GameObject found by the exact name JsonParametri(Clone), which must
    /// exist when Awake runs.
    /// </summary>
    private void Awake()
    {
        //Dimensione della Main Camera
        if ((float)Screen.width / (float)Screen.height < 1.4f)
        {
            // Aspect ratios below 1.4 set orthographic size 6. For example 4:3 gives 1.33 and gets
            // size 6, while 16:9 gives 1.78 and keeps the scene's value.
            Camera.main.orthographicSize = 6;
        }

        // Parsed once; the keys difficoltà, prompt and quantità are read from this object below.
        JObject json = JObject.Parse(GameObject.Find("JsonParametri(Clone)").GetComponent<Text>().text);
        // The button at child 0, child 1 of the retry popup leaves without uploading. It writes
        // the same summary a successful PostDE writes into GestoreAutonomie.risultati and loads
        // the Autonomie scene.
        popUpRiprova.transform.GetChild(0).GetChild(1).GetComponent<Button>().onClick.AddListener(() =>
        {
            // Averages use integer division on millisecond sums: onsets 800 and 1300 give 2100 / 2
            // = 1050 ms. The score reads corretti over all rounds played, such as 3/4.
            GestoreAutonomie.risultati = "Esercizi corretti: " + corretti
                                        + "/" + (corretti + errati)
                                        + "\nOnset medio: " + (int)(listaOnset.Sum() / listaOnset.Count) + "ms"
                                        + "\nTempo di reazione medio: " + (int)(listaTreazione.Sum() / listaTreazione.Count) + "ms";
            SceneManager.LoadScene("Autonomie");
        });

        //Prendo le difficolta e la quantità del json dalla chiave per la difficoltà e la quantità
        difficolta = int.Parse(json["difficoltà"].ToString());
        // prompt is true only when the value's text is exactly 1; any other text disables hints.
        prompt = json["prompt"].ToString() == "1";
        quantità = int.Parse(json["quantità"].ToString());
        // Sized here, before the first Run decrements quantità, so each array keeps one slot per
        // round of the session.
        suggerimentoUsatoBody = new bool[quantità];
        correttoUsatoBody = new bool[quantità];

        //Inizializzazione delle posizioni del gioco
        InitPosizioni();
    }

    /// <summary>
    /// Rebuilds the opening layout at the start of every round. It resets the signs' positions,
    /// scales and hit boxes, clears the checkSettore flags and hides the blur, then starts Run.
    /// Called from Awake and from LoadRun; enabling the sign colliders is left to Run.
    /// </summary>
    private void InitPosizioni()
    {
        //Trasformazione degli sprite del gioco
        sfondo.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Immagini/Abilità strumentali/Autonomie/Riordina/Sfondo");

        //Posizione di partenza dei cartelli
        stanze[0].transform.position = new Vector2(-3.64f, -0.5f);
        stanze[1].transform.position = new Vector2(3.9f, -0.5f);
        // Sign 2 starts below the view at y -20 and is left inactive below, so the opening choice
        // uses signs 0, 1 and 3.
        stanze[2].transform.position = new Vector2(4f, -20f);

        //Riposizione e ridimensionamento del collider 2D
        stanze[0].GetComponent<BoxCollider2D>().offset = new Vector2(0.1f, -0.3f);
        stanze[0].GetComponent<BoxCollider2D>().size = new Vector2(2f, 7f);
        // Settore0 and Settore1 resize sign 1's box to 1.5 by 8, so it is set back here to 2 by 7
        // with offset (0.1, -0.3).
        stanze[1].GetComponent<BoxCollider2D>().offset = new Vector2(0.1f, -0.3f);
        stanze[1].GetComponent<BoxCollider2D>().size = new Vector2(2f, 7f);

        //Resetta il controllo settori
        checkSettore0 = false;
        checkSettore1 = false;
        checkSettore2 = false;

        //Inizializzazione posizioni cartelli stanza
        stanze[0].SetActive(false);
        stanze[1].SetActive(false);
        stanze[2].SetActive(false);
        stanze[3].SetActive(false);
        blur.SetActive(false);
        // Scale goes back to 1 on all four signs before signs 0, 1 and 3 are shown again.
        stanze[0].transform.localScale = new Vector2(1f, 1f);
        stanze[1].transform.localScale = new Vector2(1f, 1f);
        stanze[2].transform.localScale = new Vector2(1f, 1f);
        stanze[3].transform.localScale = new Vector2(1f, 1f);
        stanze[0].SetActive(true);
        stanze[1].SetActive(true);
        stanze[3].SetActive(true);

        //Inizializzazione oggetti nel gioco
        StartCoroutine(Run());
    }

    /// <summary>
    /// Prepares one round after a 0.5 s pause. It draws the id arrays, sets the target counts,
    /// opens the three opening signs and starts the onset timer. When quantità is already zero it
    /// ends the session instead and starts the upload chain.
    /// </summary>
    private IEnumerator Run()
    {
        //settaggio oggetti target
        yield return new WaitForSeconds(0.5f);

        // When hints are allowed, plays the hint button's appear clip forward from the start;
        // AttivaSuggerimento later plays the same clip backwards.
        if (prompt)
        {
            animazioneSuggerimento["ApparizioneSuggerimento"].speed = 1;
            animazioneSuggerimento["ApparizioneSuggerimento"].time = 0;
            animazioneSuggerimento.Play();
        }

        // quantità counts down to zero; until then each Run builds a new round.
        if (quantità > 0)
        {
            // Every slot starts as -1. Only the slots the difficulty needs are drawn, and the
            // Settore coroutines read just the first step[difficolta] and distrattore[difficolta]
            // of them.
            arrayTargetBagno = new int[] { -1, -1, -1, -1, -1, -1, -1, -1 };
            arrayTargetCucina = new int[] { -1, -1, -1, -1, -1, -1, -1, -1 };
            arrayTargetLetto = new int[] { -1, -1, -1, -1, -1, -1, -1, -1 };
            arrayDistrattoreBagno = new int[] { -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 };
            arrayDistrattoreCucina = new int[] { -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 };
            arrayDistrattoreLetto = new int[] { -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 };

            //Difficoltà 0
            arrayTargetBagno[0] = UnityEngine.Random.Range(50, 71);
            // Each room's targets come from two of three id ranges, and its distractors from the
            // third. Random.Range with ints excludes the upper bound, so the ranges are 0–23,
            // 50–70 and 100–118. Slot 0 takes one range and slot 1 the other, so every room has
            // targets from both.
            arrayTargetBagno[1] = UnityEngine.Random.Range(100, 119);
            // Later slots flip a coin for the range, then redraw until the id differs from every
            // earlier slot that can hold that range. Slots from the other range need no check,
            // because the ranges don't overlap. For example, slot 3 from 50–70 is compared with
            // slot 0 and slot 2; slot 2 may hold either range.
            if (UnityEngine.Random.Range(0, 2) == 0)
            {
                do
                {
                    arrayTargetBagno[2] = UnityEngine.Random.Range(50, 71);
                }
                while (arrayTargetBagno[2] == arrayTargetBagno[0]);
            }
            else
            {
                do
                {
                    arrayTargetBagno[2] = UnityEngine.Random.Range(100, 119);
                }
                while (arrayTargetBagno[2] == arrayTargetBagno[1]);
            }
            if (UnityEngine.Random.Range(0, 2) == 0)
            {
                do
                {
                    arrayTargetBagno[3] = UnityEngine.Random.Range(50, 71);
                }
                while (arrayTargetBagno[3] == arrayTargetBagno[0] || arrayTargetBagno[3] == arrayTargetBagno[2]);
            }
            else
            {
                do
                {
                    arrayTargetBagno[3] = UnityEngine.Random.Range(100, 119);
                }
                while (arrayTargetBagno[3] == arrayTargetBagno[1] || arrayTargetBagno[3] == arrayTargetBagno[2]);
            }
            if (UnityEngine.Random.Range(0, 2) == 0)
            {
                do
                {
                    arrayTargetBagno[4] = UnityEngine.Random.Range(50, 71);
                }
                while (arrayTargetBagno[4] == arrayTargetBagno[0] || arrayTargetBagno[4] == arrayTargetBagno[2] || arrayTargetBagno[4] == arrayTargetBagno[3]);
            }
            else
            {
                do
                {
                    arrayTargetBagno[4] = UnityEngine.Random.Range(100, 119);
                }
                while (arrayTargetBagno[4] == arrayTargetBagno[1] || arrayTargetBagno[4] == arrayTargetBagno[2] || arrayTargetBagno[4] == arrayTargetBagno[3]);
            }


            // Kitchen targets mix 0–23 and 100–118, in the same slot pattern as the bathroom.
            arrayTargetCucina[0] = UnityEngine.Random.Range(0, 24);
            arrayTargetCucina[1] = UnityEngine.Random.Range(100, 119);
            if (UnityEngine.Random.Range(0, 2) == 0)
            {
                do
                {
                    arrayTargetCucina[2] = UnityEngine.Random.Range(0, 24);
                }
                while (arrayTargetCucina[2] == arrayTargetCucina[0]);
            }
            else
            {
                do
                {
                    arrayTargetCucina[2] = UnityEngine.Random.Range(100, 119);
                }
                while (arrayTargetCucina[2] == arrayTargetCucina[1]);
            }
            if (UnityEngine.Random.Range(0, 2) == 0)
            {
                do
                {
                    arrayTargetCucina[3] = UnityEngine.Random.Range(0, 24);
                }
                while (arrayTargetCucina[3] == arrayTargetCucina[0] || arrayTargetCucina[3] == arrayTargetCucina[2]);
            }
            else
            {
                do
                {
                    arrayTargetCucina[3] = UnityEngine.Random.Range(100, 119);
                }
                while (arrayTargetCucina[3] == arrayTargetCucina[1] || arrayTargetCucina[3] == arrayTargetCucina[2]);
            }
            if (UnityEngine.Random.Range(0, 2) == 0)
            {
                do
                {
                    arrayTargetCucina[4] = UnityEngine.Random.Range(0, 24);
                }
                while (arrayTargetCucina[4] == arrayTargetCucina[0] || arrayTargetCucina[4] == arrayTargetCucina[2] || arrayTargetCucina[4] == arrayTargetCucina[3]);
            }
            else
            {
                do
                {
                    arrayTargetCucina[4] = UnityEngine.Random.Range(100, 119);
                }
                while (arrayTargetCucina[4] == arrayTargetCucina[1] || arrayTargetCucina[4] == arrayTargetCucina[2] || arrayTargetCucina[4] == arrayTargetCucina[3]);
            }

            // Bedroom targets mix 0–23 and 50–70, in the same slot pattern.
            arrayTargetLetto[0] = UnityEngine.Random.Range(0, 24);
            arrayTargetLetto[1] = UnityEngine.Random.Range(50, 71);
            if (UnityEngine.Random.Range(0, 2) == 0)
            {
                do
                {
                    arrayTargetLetto[2] = UnityEngine.Random.Range(0, 24);
                }
                while (arrayTargetLetto[2] == arrayTargetLetto[0]);
            }
            else
            {
                do
                {
                    arrayTargetLetto[2] = UnityEngine.Random.Range(50, 71);
                }
                while (arrayTargetLetto[2] == arrayTargetLetto[1]);
            }
            if (UnityEngine.Random.Range(0, 2) == 0)
            {
                do
                {
                    arrayTargetLetto[3] = UnityEngine.Random.Range(0, 24);
                }
                while (arrayTargetLetto[3] == arrayTargetLetto[0] || arrayTargetLetto[3] == arrayTargetLetto[2]);
            }
            else
            {
                do
                {
                    arrayTargetLetto[3] = UnityEngine.Random.Range(50, 71);
                }
                while (arrayTargetLetto[3] == arrayTargetLetto[1] || arrayTargetLetto[3] == arrayTargetLetto[2]);
            }
            if (UnityEngine.Random.Range(0, 2) == 0)
            {
                do
                {
                    arrayTargetLetto[4] = UnityEngine.Random.Range(0, 24);
                }
                while (arrayTargetLetto[4] == arrayTargetLetto[0] || arrayTargetLetto[4] == arrayTargetLetto[2] || arrayTargetLetto[4] == arrayTargetLetto[3]);
            }
            else
            {
                do
                {
                    arrayTargetLetto[4] = UnityEngine.Random.Range(50, 71);
                }
                while (arrayTargetLetto[4] == arrayTargetLetto[1] || arrayTargetLetto[4] == arrayTargetLetto[2] || arrayTargetLetto[4] == arrayTargetLetto[3]);
            }

            // Distractors use the range the room's targets leave out: 0–23 for the bathroom, 50–70
            // for the kitchen and 100–118 for the bedroom. So no distractor can equal a target of
            // its own room. Each is redrawn until it differs from every earlier distractor in the
            // same array.
            arrayDistrattoreBagno[0] = UnityEngine.Random.Range(0, 24);
            do
            {
                arrayDistrattoreBagno[1] = UnityEngine.Random.Range(0, 24);
            }
            while (arrayDistrattoreBagno[1] == arrayDistrattoreBagno[0]);
            do
            {
                arrayDistrattoreBagno[2] = UnityEngine.Random.Range(0, 24);
            }
            while (arrayDistrattoreBagno[2] == arrayDistrattoreBagno[0] || arrayDistrattoreBagno[2] == arrayDistrattoreBagno[1]);

            // Kitchen distractors come from 50–70, a range its targets never use.
            arrayDistrattoreCucina[0] = UnityEngine.Random.Range(50, 71);
            do
            {
                arrayDistrattoreCucina[1] = UnityEngine.Random.Range(50, 71);
            }
            while (arrayDistrattoreCucina[1] == arrayDistrattoreCucina[0]);
            do
            {
                arrayDistrattoreCucina[2] = UnityEngine.Random.Range(50, 71);
            }
            while (arrayDistrattoreCucina[2] == arrayDistrattoreCucina[0] || arrayDistrattoreCucina[2] == arrayDistrattoreCucina[1]);

            // Bedroom distractors come from 100–118, a range its targets never use.
            arrayDistrattoreLetto[0] = UnityEngine.Random.Range(100, 119);
            do
            {
                arrayDistrattoreLetto[1] = UnityEngine.Random.Range(100, 119);
            }
            while (arrayDistrattoreLetto[1] == arrayDistrattoreLetto[0]);
            do
            {
                arrayDistrattoreLetto[2] = UnityEngine.Random.Range(100, 119);
            }
            while (arrayDistrattoreLetto[2] == arrayDistrattoreLetto[0] || arrayDistrattoreLetto[2] == arrayDistrattoreLetto[1]);

            //Difficoltà 1
            if (difficolta > 0)
            {
                // Difficulty 1 and above add a fourth distractor per room, matching distrattore[1]
                // = 4; targets stay at 5.
                do
                {
                    arrayDistrattoreBagno[3] = UnityEngine.Random.Range(0, 24);
                }
                while (arrayDistrattoreBagno[3] == arrayDistrattoreBagno[0] || arrayDistrattoreBagno[3] == arrayDistrattoreBagno[1] || arrayDistrattoreBagno[3] == arrayDistrattoreBagno[2]);

                do
                {
                    arrayDistrattoreCucina[3] = UnityEngine.Random.Range(50, 71);
                }
                while (arrayDistrattoreCucina[3] == arrayDistrattoreCucina[0] || arrayDistrattoreCucina[3] == arrayDistrattoreCucina[1] || arrayDistrattoreCucina[3] == arrayDistrattoreCucina[2]);

                do
                {
                    arrayDistrattoreLetto[3] = UnityEngine.Random.Range(100, 119);
                }
                while (arrayDistrattoreLetto[3] == arrayDistrattoreLetto[0] || arrayDistrattoreLetto[3] == arrayDistrattoreLetto[1] || arrayDistrattoreLetto[3] == arrayDistrattoreLetto[2]);
            }

            //Difficoltà 2
            if (difficolta > 1)
            {
                // Difficulty 2 and above add target slot 5 and distractor slots 4 and 5 in each
                // room, reaching step[2] = 6 and distrattore[2] = 6.
                if (UnityEngine.Random.Range(0, 2) == 0)
                {
                    do
                    {
                        arrayTargetBagno[5] = UnityEngine.Random.Range(50, 71);
                    }
                    while (arrayTargetBagno[5] == arrayTargetBagno[0] || arrayTargetBagno[5] == arrayTargetBagno[2] || arrayTargetBagno[5] == arrayTargetBagno[3] || arrayTargetBagno[5] == arrayTargetBagno[4]);
                }
                else
                {
                    do
                    {
                        arrayTargetBagno[5] = UnityEngine.Random.Range(100, 119);
                    }
                    while (arrayTargetBagno[5] == arrayTargetBagno[1] || arrayTargetBagno[5] == arrayTargetBagno[2] || arrayTargetBagno[5] == arrayTargetBagno[3] || arrayTargetBagno[5] == arrayTargetBagno[4]);
                }
                if (UnityEngine.Random.Range(0, 2) == 0)
                {
                    do
                    {
                        arrayTargetCucina[5] = UnityEngine.Random.Range(0, 24);
                    }
                    while (arrayTargetCucina[5] == arrayTargetCucina[0] || arrayTargetCucina[5] == arrayTargetCucina[2] || arrayTargetCucina[5] == arrayTargetCucina[3] || arrayTargetCucina[5] == arrayTargetCucina[4]);
                }
                else
                {
                    do
                    {
                        arrayTargetCucina[5] = UnityEngine.Random.Range(100, 119);
                    }
                    while (arrayTargetCucina[5] == arrayTargetCucina[1] || arrayTargetCucina[5] == arrayTargetCucina[2] || arrayTargetCucina[5] == arrayTargetCucina[3] || arrayTargetCucina[5] == arrayTargetCucina[4]);
                }
                if (UnityEngine.Random.Range(0, 2) == 0)
                {
                    do
                    {
                        arrayTargetLetto[5] = UnityEngine.Random.Range(0, 24);
                    }
                    while (arrayTargetLetto[5] == arrayTargetLetto[0] || arrayTargetLetto[5] == arrayTargetLetto[2] || arrayTargetLetto[5] == arrayTargetLetto[3] || arrayTargetLetto[5] == arrayTargetLetto[4]);
                }
                else
                {
                    do
                    {
                        arrayTargetLetto[5] = UnityEngine.Random.Range(50, 71);
                    }
                    while (arrayTargetLetto[5] == arrayTargetLetto[1] || arrayTargetLetto[5] == arrayTargetLetto[2] || arrayTargetLetto[5] == arrayTargetLetto[3] || arrayTargetLetto[5] == arrayTargetLetto[4]);
                }

                do
                {
                    arrayDistrattoreBagno[4] = UnityEngine.Random.Range(0, 24);
                }
                while (arrayDistrattoreBagno[4] == arrayDistrattoreBagno[0] || arrayDistrattoreBagno[4] == arrayDistrattoreBagno[1] || arrayDistrattoreBagno[4] == arrayDistrattoreBagno[2] || arrayDistrattoreBagno[4] == arrayDistrattoreBagno[3]);
                do
                {
                    arrayDistrattoreBagno[5] = UnityEngine.Random.Range(0, 24);
                }
                while (arrayDistrattoreBagno[5] == arrayDistrattoreBagno[0] || arrayDistrattoreBagno[5] == arrayDistrattoreBagno[1] || arrayDistrattoreBagno[5] == arrayDistrattoreBagno[2] || arrayDistrattoreBagno[5] == arrayDistrattoreBagno[3] || arrayDistrattoreBagno[5] == arrayDistrattoreBagno[4]);

                do
                {
                    arrayDistrattoreCucina[4] = UnityEngine.Random.Range(50, 71);
                }
                while (arrayDistrattoreCucina[4] == arrayDistrattoreCucina[0] || arrayDistrattoreCucina[4] == arrayDistrattoreCucina[1] || arrayDistrattoreCucina[4] == arrayDistrattoreCucina[2] || arrayDistrattoreCucina[4] == arrayDistrattoreCucina[3]);
                do
                {
                    arrayDistrattoreCucina[5] = UnityEngine.Random.Range(50, 71);
                }
                while (arrayDistrattoreCucina[5] == arrayDistrattoreCucina[0] || arrayDistrattoreCucina[5] == arrayDistrattoreCucina[1] || arrayDistrattoreCucina[5] == arrayDistrattoreCucina[2] || arrayDistrattoreCucina[5] == arrayDistrattoreCucina[3] || arrayDistrattoreCucina[5] == arrayDistrattoreCucina[4]);

                do
                {
                    arrayDistrattoreLetto[4] = UnityEngine.Random.Range(100, 119);
                }
                while (arrayDistrattoreLetto[4] == arrayDistrattoreLetto[0] || arrayDistrattoreLetto[4] == arrayDistrattoreLetto[1] || arrayDistrattoreLetto[4] == arrayDistrattoreLetto[2] || arrayDistrattoreLetto[4] == arrayDistrattoreLetto[3]);
                do
                {
                    arrayDistrattoreLetto[5] = UnityEngine.Random.Range(100, 119);
                }
                while (arrayDistrattoreLetto[5] == arrayDistrattoreLetto[0] || arrayDistrattoreLetto[5] == arrayDistrattoreLetto[1] || arrayDistrattoreLetto[5] == arrayDistrattoreLetto[2] || arrayDistrattoreLetto[5] == arrayDistrattoreLetto[3] || arrayDistrattoreLetto[5] == arrayDistrattoreLetto[4]);
            }

            // Difficulty 3 fills target slots 6 and 7 and distractor slots 6 to 9, reaching the 8
            // and 10 of step[3] and distrattore[3]. The redraw loops end because each range holds
            // more ids (19, 21 or 24) than the slots drawn from it in one array.
            if (difficolta > 2)
            {
                if (UnityEngine.Random.Range(0, 2) == 0)
                {
                    do
                    {
                        arrayTargetBagno[6] = UnityEngine.Random.Range(50, 71);
                    }
                    while (arrayTargetBagno[6] == arrayTargetBagno[0] || arrayTargetBagno[6] == arrayTargetBagno[2] || arrayTargetBagno[6] == arrayTargetBagno[3] || arrayTargetBagno[6] == arrayTargetBagno[4] || arrayTargetBagno[6] == arrayTargetBagno[5]);
                }
                else
                {
                    do
                    {
                        arrayTargetBagno[6] = UnityEngine.Random.Range(100, 119);
                    }
                    while (arrayTargetBagno[6] == arrayTargetBagno[1] || arrayTargetBagno[6] == arrayTargetBagno[2] || arrayTargetBagno[6] == arrayTargetBagno[3] || arrayTargetBagno[6] == arrayTargetBagno[4] || arrayTargetBagno[6] == arrayTargetBagno[5]);
                }
                if (UnityEngine.Random.Range(0, 2) == 0)
                {
                    do
                    {
                        arrayTargetBagno[7] = UnityEngine.Random.Range(50, 71);
                    }
                    while (arrayTargetBagno[7] == arrayTargetBagno[0] || arrayTargetBagno[7] == arrayTargetBagno[2] || arrayTargetBagno[7] == arrayTargetBagno[3] || arrayTargetBagno[7] == arrayTargetBagno[4] || arrayTargetBagno[7] == arrayTargetBagno[5] || arrayTargetBagno[7] == arrayTargetBagno[6]);
                }
                else
                {
                    do
                    {
                        arrayTargetBagno[7] = UnityEngine.Random.Range(100, 119);
                    }
                    while (arrayTargetBagno[7] == arrayTargetBagno[1] || arrayTargetBagno[7] == arrayTargetBagno[2] || arrayTargetBagno[7] == arrayTargetBagno[3] || arrayTargetBagno[7] == arrayTargetBagno[4] || arrayTargetBagno[7] == arrayTargetBagno[5] || arrayTargetBagno[7] == arrayTargetBagno[6]);
                }


                if (UnityEngine.Random.Range(0, 2) == 0)
                {
                    do
                    {
                        arrayTargetCucina[6] = UnityEngine.Random.Range(0, 24);
                    }
                    while (arrayTargetCucina[6] == arrayTargetCucina[0] || arrayTargetCucina[6] == arrayTargetCucina[2] || arrayTargetCucina[6] == arrayTargetCucina[3] || arrayTargetCucina[6] == arrayTargetCucina[4] || arrayTargetCucina[6] == arrayTargetCucina[5]);
                }
                else
                {
                    do
                    {
                        arrayTargetCucina[6] = UnityEngine.Random.Range(100, 119);
                    }
                    while (arrayTargetCucina[6] == arrayTargetCucina[1] || arrayTargetCucina[6] == arrayTargetCucina[2] || arrayTargetCucina[6] == arrayTargetCucina[3] || arrayTargetCucina[6] == arrayTargetCucina[4] || arrayTargetCucina[6] == arrayTargetCucina[5]);
                }
                if (UnityEngine.Random.Range(0, 2) == 0)
                {
                    do
                    {
                        arrayTargetCucina[7] = UnityEngine.Random.Range(0, 24);
                    }
                    while (arrayTargetCucina[7] == arrayTargetCucina[0] || arrayTargetCucina[7] == arrayTargetCucina[2] || arrayTargetCucina[7] == arrayTargetCucina[3] || arrayTargetCucina[7] == arrayTargetCucina[4] || arrayTargetCucina[7] == arrayTargetCucina[5] || arrayTargetCucina[7] == arrayTargetCucina[6]);
                }
                else
                {
                    do
                    {
                        arrayTargetCucina[7] = UnityEngine.Random.Range(100, 119);
                    }
                    while (arrayTargetCucina[7] == arrayTargetCucina[1] || arrayTargetCucina[7] == arrayTargetCucina[2] || arrayTargetCucina[7] == arrayTargetCucina[3] || arrayTargetCucina[7] == arrayTargetCucina[4] || arrayTargetCucina[7] == arrayTargetCucina[5] || arrayTargetCucina[7] == arrayTargetCucina[6]);
                }


                if (UnityEngine.Random.Range(0, 2) == 0)
                {
                    do
                    {
                        arrayTargetLetto[6] = UnityEngine.Random.Range(0, 24);
                    }
                    while (arrayTargetLetto[6] == arrayTargetLetto[0] || arrayTargetLetto[6] == arrayTargetLetto[2] || arrayTargetLetto[6] == arrayTargetLetto[3] || arrayTargetLetto[6] == arrayTargetLetto[4] || arrayTargetLetto[6] == arrayTargetLetto[5]);
                }
                else
                {
                    do
                    {
                        arrayTargetLetto[6] = UnityEngine.Random.Range(50, 71);
                    }
                    while (arrayTargetLetto[6] == arrayTargetLetto[1] || arrayTargetLetto[6] == arrayTargetLetto[2] || arrayTargetLetto[6] == arrayTargetLetto[3] || arrayTargetLetto[6] == arrayTargetLetto[4] || arrayTargetLetto[6] == arrayTargetLetto[5]);
                }
                if (UnityEngine.Random.Range(0, 2) == 0)
                {
                    do
                    {
                        arrayTargetLetto[7] = UnityEngine.Random.Range(0, 24);
                    }
                    while (arrayTargetLetto[7] == arrayTargetLetto[0] || arrayTargetLetto[7] == arrayTargetLetto[2] || arrayTargetLetto[7] == arrayTargetLetto[3] || arrayTargetLetto[7] == arrayTargetLetto[4] || arrayTargetLetto[7] == arrayTargetLetto[5] || arrayTargetLetto[7] == arrayTargetLetto[6]);
                }
                else
                {
                    do
                    {
                        arrayTargetLetto[7] = UnityEngine.Random.Range(50, 71);
                    }
                    while (arrayTargetLetto[7] == arrayTargetLetto[1] || arrayTargetLetto[7] == arrayTargetLetto[2] || arrayTargetLetto[7] == arrayTargetLetto[3] || arrayTargetLetto[7] == arrayTargetLetto[4] || arrayTargetLetto[7] == arrayTargetLetto[5] || arrayTargetLetto[7] == arrayTargetLetto[6]);
                }

                do
                {
                    arrayDistrattoreBagno[6] = UnityEngine.Random.Range(0, 24);
                }
                while (arrayDistrattoreBagno[6] == arrayDistrattoreBagno[0] || arrayDistrattoreBagno[6] == arrayDistrattoreBagno[1] || arrayDistrattoreBagno[6] == arrayDistrattoreBagno[2] || arrayDistrattoreBagno[6] == arrayDistrattoreBagno[3] || arrayDistrattoreBagno[6] == arrayDistrattoreBagno[4] || arrayDistrattoreBagno[6] == arrayDistrattoreBagno[5]);
                do
                {
                    arrayDistrattoreBagno[7] = UnityEngine.Random.Range(0, 24);
                }
                while (arrayDistrattoreBagno[7] == arrayDistrattoreBagno[0] || arrayDistrattoreBagno[7] == arrayDistrattoreBagno[1] || arrayDistrattoreBagno[7] == arrayDistrattoreBagno[2] || arrayDistrattoreBagno[7] == arrayDistrattoreBagno[3] || arrayDistrattoreBagno[7] == arrayDistrattoreBagno[4] || arrayDistrattoreBagno[7] == arrayDistrattoreBagno[5] || arrayDistrattoreBagno[7] == arrayDistrattoreBagno[6]);
                do
                {
                    arrayDistrattoreBagno[8] = UnityEngine.Random.Range(0, 24);
                }
                while (arrayDistrattoreBagno[8] == arrayDistrattoreBagno[0] || arrayDistrattoreBagno[8] == arrayDistrattoreBagno[1] || arrayDistrattoreBagno[8] == arrayDistrattoreBagno[2] || arrayDistrattoreBagno[8] == arrayDistrattoreBagno[3] || arrayDistrattoreBagno[8] == arrayDistrattoreBagno[4] || arrayDistrattoreBagno[8] == arrayDistrattoreBagno[5] || arrayDistrattoreBagno[8] == arrayDistrattoreBagno[6] || arrayDistrattoreBagno[8] == arrayDistrattoreBagno[7]);
                do
                {
                    arrayDistrattoreBagno[9] = UnityEngine.Random.Range(0, 24);
                }
                while (arrayDistrattoreBagno[9] == arrayDistrattoreBagno[0] || arrayDistrattoreBagno[9] == arrayDistrattoreBagno[1] || arrayDistrattoreBagno[9] == arrayDistrattoreBagno[2] || arrayDistrattoreBagno[9] == arrayDistrattoreBagno[3] || arrayDistrattoreBagno[9] == arrayDistrattoreBagno[4] || arrayDistrattoreBagno[9] == arrayDistrattoreBagno[5] || arrayDistrattoreBagno[9] == arrayDistrattoreBagno[6] || arrayDistrattoreBagno[9] == arrayDistrattoreBagno[7] || arrayDistrattoreBagno[9] == arrayDistrattoreBagno[8]);


                do
                {
                    arrayDistrattoreCucina[6] = UnityEngine.Random.Range(50, 71);
                }
                while (arrayDistrattoreCucina[6] == arrayDistrattoreCucina[0] || arrayDistrattoreCucina[6] == arrayDistrattoreCucina[1] || arrayDistrattoreCucina[6] == arrayDistrattoreCucina[2] || arrayDistrattoreCucina[6] == arrayDistrattoreCucina[3] || arrayDistrattoreCucina[6] == arrayDistrattoreCucina[4] || arrayDistrattoreCucina[6] == arrayDistrattoreCucina[5]);
                do
                {
                    arrayDistrattoreCucina[7] = UnityEngine.Random.Range(50, 71);
                }
                while (arrayDistrattoreCucina[7] == arrayDistrattoreCucina[0] || arrayDistrattoreCucina[7] == arrayDistrattoreCucina[1] || arrayDistrattoreCucina[7] == arrayDistrattoreCucina[2] || arrayDistrattoreCucina[7] == arrayDistrattoreCucina[3] || arrayDistrattoreCucina[7] == arrayDistrattoreCucina[4] || arrayDistrattoreCucina[7] == arrayDistrattoreCucina[5] || arrayDistrattoreCucina[7] == arrayDistrattoreCucina[6]);
                do
                {
                    arrayDistrattoreCucina[8] = UnityEngine.Random.Range(50, 71);
                }
                while (arrayDistrattoreCucina[8] == arrayDistrattoreCucina[0] || arrayDistrattoreCucina[8] == arrayDistrattoreCucina[1] || arrayDistrattoreCucina[8] == arrayDistrattoreCucina[2] || arrayDistrattoreCucina[8] == arrayDistrattoreCucina[3] || arrayDistrattoreCucina[8] == arrayDistrattoreCucina[4] || arrayDistrattoreCucina[8] == arrayDistrattoreCucina[5] || arrayDistrattoreCucina[8] == arrayDistrattoreCucina[6] || arrayDistrattoreCucina[8] == arrayDistrattoreCucina[7]);
                do
                {
                    arrayDistrattoreCucina[9] = UnityEngine.Random.Range(50, 71);
                }
                while (arrayDistrattoreCucina[9] == arrayDistrattoreCucina[0] || arrayDistrattoreCucina[9] == arrayDistrattoreCucina[1] || arrayDistrattoreCucina[9] == arrayDistrattoreCucina[2] || arrayDistrattoreCucina[9] == arrayDistrattoreCucina[3] || arrayDistrattoreCucina[9] == arrayDistrattoreCucina[4] || arrayDistrattoreCucina[9] == arrayDistrattoreCucina[5] || arrayDistrattoreCucina[9] == arrayDistrattoreCucina[6] || arrayDistrattoreCucina[9] == arrayDistrattoreCucina[7] || arrayDistrattoreCucina[9] == arrayDistrattoreCucina[8]);

                do
                {
                    arrayDistrattoreLetto[6] = UnityEngine.Random.Range(100, 119);
                }
                while (arrayDistrattoreLetto[6] == arrayDistrattoreLetto[0] || arrayDistrattoreLetto[6] == arrayDistrattoreLetto[1] || arrayDistrattoreLetto[6] == arrayDistrattoreLetto[2] || arrayDistrattoreLetto[6] == arrayDistrattoreLetto[3] || arrayDistrattoreLetto[6] == arrayDistrattoreLetto[4] || arrayDistrattoreLetto[6] == arrayDistrattoreLetto[5]);
                do
                {
                    arrayDistrattoreLetto[7] = UnityEngine.Random.Range(100, 119);
                }
                while (arrayDistrattoreLetto[7] == arrayDistrattoreLetto[0] || arrayDistrattoreLetto[7] == arrayDistrattoreLetto[1] || arrayDistrattoreLetto[7] == arrayDistrattoreLetto[2] || arrayDistrattoreLetto[7] == arrayDistrattoreLetto[3] || arrayDistrattoreLetto[7] == arrayDistrattoreLetto[4] || arrayDistrattoreLetto[7] == arrayDistrattoreLetto[5] || arrayDistrattoreLetto[7] == arrayDistrattoreLetto[6]);
                do
                {
                    arrayDistrattoreLetto[8] = UnityEngine.Random.Range(100, 119);
                }
                while (arrayDistrattoreLetto[8] == arrayDistrattoreLetto[0] || arrayDistrattoreLetto[8] == arrayDistrattoreLetto[1] || arrayDistrattoreLetto[8] == arrayDistrattoreLetto[2] || arrayDistrattoreLetto[8] == arrayDistrattoreLetto[3] || arrayDistrattoreLetto[8] == arrayDistrattoreLetto[4] || arrayDistrattoreLetto[8] == arrayDistrattoreLetto[5] || arrayDistrattoreLetto[8] == arrayDistrattoreLetto[6] || arrayDistrattoreLetto[8] == arrayDistrattoreLetto[7]);
                do
                {
                    arrayDistrattoreLetto[9] = UnityEngine.Random.Range(100, 119);
                }
                while (arrayDistrattoreLetto[9] == arrayDistrattoreLetto[0] || arrayDistrattoreLetto[9] == arrayDistrattoreLetto[1] || arrayDistrattoreLetto[9] == arrayDistrattoreLetto[2] || arrayDistrattoreLetto[9] == arrayDistrattoreLetto[3] || arrayDistrattoreLetto[9] == arrayDistrattoreLetto[4] || arrayDistrattoreLetto[9] == arrayDistrattoreLetto[5] || arrayDistrattoreLetto[9] == arrayDistrattoreLetto[6] || arrayDistrattoreLetto[9] == arrayDistrattoreLetto[7] || arrayDistrattoreLetto[9] == arrayDistrattoreLetto[8]);

            }
            // All three rooms start with the same count. At difficulty 3 each needs 8 placements
            // before ContinueRun scores the round.
            targetBagno = targetCucina = targetLetto = step[difficolta];
            // Zeroing the click counts lets each sign be chosen once again in the new round.
            countC0 = 0;
            countC1 = 0;
            countC2 = 0;

            // The opening signs become clickable only after the round's ids are drawn.
            stanze[0].GetComponent<BoxCollider2D>().enabled = true;
            stanze[1].GetComponent<BoxCollider2D>().enabled = true;
            stanze[3].GetComponent<BoxCollider2D>().enabled = true;

            stanze[0].GetComponent<Animation>().Play("AnimazioneStanze");
            stanze[1].GetComponent<Animation>().Play("AnimazioneStanze");
            stanze[3].GetComponent<Animation>().Play("AnimazioneStanze");

            // Reaction time restarts at zero and the onset clock starts now; Update stops the
            // onset clock at the first sign click.
            treazione = 0;
            onset = 0;
            onsetattivo = true;
            // Counting down here means the Run after the last round takes the else branch.
            quantità--;

            // Hint markers start hidden, and the hint flag is cleared so a hint from the last
            // round does not carry over.
            for (int i = 0; i < step[difficolta]; i++)
            {
                target[i].transform.GetChild(1).gameObject.SetActive(false);
                attivaSuggerimento = false;
            }
        }
        else
        {
            // No rounds left: hides the first child of scurisci, calls its Attiva(true) and starts
            // the upload chain.
            scurisci.transform.GetChild(0).gameObject.SetActive(false);
            scurisci.Attiva(true);
            StartCoroutine(PostTE());
        }
    }

    //Invio del percorso eseguito dall'utente corrente al DB (POST di TE)
    private IEnumerator PostTE()
    {
        // Shows the loading overlay, then posts one summary record for the session. On success,
        // the id it returns is passed to PostDE, which puts it in its URL.
        caricamento.SetActive(true);
        var client = new RestClient("https://apps.exercises.example/ted/edu/autonomie/esercizio");
        var request = new RestRequest("", Method.Post);
        request.AddHeader("Content-Type", "application/json");
        request.AddHeader("x-app-ted", "");
        request.AddHeader("authorization", PlayerPrefs.GetString("token"));
        // The body is built by string concatenation with every value quoted, so counts arrive as
        // strings and prompt as True or False. Example: 3 correct and 1 wrong at difficulty 1 send
        // quantita 4 and stimoli 9, which is 5 targets plus 4 distractors.
        var body = @"{
    ""userId"": """ + GestoreInterfaccia.idStudenteSelezionato + @""",
    ""quantita"": """ + (corretti + errati).ToString() + @""",
    ""stimoli"": """ + (step[difficolta] + distrattore[difficolta]).ToString() + @""",
    ""suggerimentiConcessi"": """ + prompt.ToString() + @"""
}";
        Debug.Log(body);
        request.AddParameter("application/json", body, ParameterType.RequestBody);
        // The request runs on a thread-pool task so frames keep rendering; response is read only
        // after the task completes.
        RestResponse response = null;
        var t = Task.Run(async () =>
        {
            response = await client.ExecuteAsync(request);
        });
        // WaitUntil checks the task once per frame, which keeps the rest of the coroutine on
        // Unity's main thread, where scene objects may be used.
        yield return new WaitUntil(() => t.IsCompleted);
        Debug.Log(response.Content);
        // The response content is parsed as a JSON object, and its id field is read.
        if (response.IsSuccessful)
        {
            StartCoroutine(PostDE(JObject.Parse(response.Content)["id"].ToString()));
        }
        else
        {
            caricamento.SetActive(false);
            // A fresh PostTE enumerator is handed to the popup, so a retry reruns the whole
            // request from the start.
            StartCoroutine(ApriPopupRiprova(PostTE()));
        }
    }

    /// <summary>
    /// Arms the popup's retry button (child 2) with the given coroutine, which has not been
    /// started, then shows the popup 0.05 s later. Clicking hides the popup and starts that
    /// coroutine.
    /// </summary>
    private IEnumerator ApriPopupRiprova(IEnumerator coroutinePost)
    {
        // Runtime listeners from an earlier failure are removed first, so a click starts only the
        // latest retry.
        popUpRiprova.transform.GetChild(2).GetComponent<Button>().onClick.RemoveAllListeners();
        popUpRiprova.transform.GetChild(2).GetComponent<Button>().onClick.AddListener(() =>
        {
            popUpRiprova.SetActive(false);
            StartCoroutine(coroutinePost);
        });
        yield return new WaitForSeconds(0.05f);
        popUpRiprova.SetActive(true);
    }

    //Invio dei dati relativi agli esercizi affrontati dall'utente (POST di DE)
    private IEnumerator PostDE(string idTE)
    {
        // Posts one row per played round to the endpoint for summary id idTE. On success it writes
        // the summary text and loads the Autonomie scene. On failure it offers a retry of PostDE
        // with the same id, so the summary is not posted again.
        caricamento.SetActive(true);
        var client = new RestClient("https://apps.exercises.example/ted/edu/autonomie/dati/" + idTE + "/new");
        Debug.Log("https://apps.exercises.example/ted/edu/autonomie/dati/" + idTE + "/new");
        var request = new RestRequest("", Method.Post);
        request.AddHeader("authorization", PlayerPrefs.GetString("token"));
        request.AddHeader("Content-Type", "application/json");
        request.AddHeader("x-app-ted", "");
        RestResponse response = null;

        // The JSON array is assembled by hand. Round i becomes an object with numEsercizio i + 1
        // and its flags and timings, with a comma after every object but the last. Two rounds give
        // [ {…1…}, {…2…} ], and zero rounds give an empty array.
        string body = "  [\n";
        // Writes corretti + errati rows, reading listaOnset and listaTreazione at the same index,
        // so both lists need an entry for each played round.
        for (int i = 0; i < corretti + errati; i++)
        {
            body += @"    {
    ""numEsercizio"": """ + (i + 1).ToString() + @""",
    ""suggerimentoUsato"": """ + suggerimentoUsatoBody[i].ToString() + @""",
    ""corretto"": """ + correttoUsatoBody[i].ToString() + @""",
    ""onset"": """ + listaOnset[i].ToString() + @""",
    ""tr"": """ + listaTreazione[i].ToString() + @"""
    }" + (i == corretti + errati - 1 ? "" : ",") + @"
";
        }
        body += "  ]";


        Debug.Log(body);
        request.AddParameter("application/json", body, ParameterType.RequestBody);

        var t = Task.Run(async () =>
        {
            response = await client.ExecuteAsync(request);
        });
        yield return new WaitUntil(() => t.IsCompleted);
        Debug.Log(response.Content);
        // On success, writes the same integer-average summary as the popup's exit button before
        // loading the scene.
        if (response.IsSuccessful)
        {
            GestoreAutonomie.risultati = "Esercizi corretti: " + corretti
                                        + "/" + (corretti + errati)
                                        + "\nOnset medio: " + (int)(listaOnset.Sum() / listaOnset.Count) + "ms"
                                        + "\nTempo di reazione medio: " + (int)(listaTreazione.Sum() / listaTreazione.Count) + "ms";
            SceneManager.LoadScene("Autonomie");
        }
        else
        {
            caricamento.SetActive(false);
            // The retry gets a new PostDE enumerator with the same idTE.
            StartCoroutine(ApriPopupRiprova(PostDE(idTE)));
        }
    }

    //Spostamento dell'oggetto verso la stanza scelta e uscita dallo schermo
    public IEnumerator ContinueRun(GameObject oggetto, GameObject stanza)
    {
        // Animates a placed object into a room sign and off screen, then checks whether the round
        // is finished. It first moves toward the sign while easing the scale toward 0.7, then
        // slides horizontally off screen. It then returns the object to its stored start and
        // scale, and either scores the round or reopens the two visible signs.
        if (oggetto.transform.position.x < 0)
        {
            // Each step moves up to 15 units per second toward the sign and eases the scale by
            // deltaTime * 10. The loop stops within 0.1 units of the sign, or once the x scale
            // drops under 0.7.
            while (oggetto.transform.localScale.x >= 0.7f && !(Vector2.Distance(oggetto.transform.position, new Vector2(stanza.transform.position.x, stanza.transform.position.y)) <= 0.1f))
            {
                oggetto.transform.localScale = Vector2.Lerp(oggetto.transform.localScale, new Vector2(0.7f, 0.7f), Time.deltaTime * 10);
                oggetto.transform.position = Vector2.MoveTowards(oggetto.transform.position, new Vector2(stanza.transform.position.x, stanza.transform.position.y), Time.deltaTime * 15);
                yield return new WaitForSeconds(0.01f);
            }
        }
        else
        {
            // Objects at x ≥ 0 aim 0.5 left of the sign's position instead of at it.
            while (oggetto.transform.localScale.x >= 0.7f && !(Vector2.Distance(oggetto.transform.position, new Vector2(stanza.transform.position.x - 0.5f, stanza.transform.position.y)) <= 0.1f))
            {
                oggetto.transform.localScale = Vector2.Lerp(oggetto.transform.localScale, new Vector2(0.7f, 0.7f), Time.deltaTime * 10);
                oggetto.transform.position = Vector2.MoveTowards(oggetto.transform.position, new Vector2(stanza.transform.position.x - 0.5f, stanza.transform.position.y), Time.deltaTime * 15);
                yield return new WaitForSeconds(0.01f);
            }
        }

        // Sorting order -1 draws the object behind other sprites during its exit; it is set back
        // to 10 after the reset below.
        oggetto.GetComponent<SpriteRenderer>().sortingOrder = -1;
        corretto.GetComponent<AudioSource>().Play();

        // The side is tested again after the first move, so the object leaves toward the edge the
        // sign is on. It goes to x -10 on the left or 10 on the right, at 20 units per second.
        if (oggetto.transform.position.x < 0)
        {
            while (Vector2.Distance(oggetto.transform.position, new Vector2(-10, oggetto.transform.position.y)) > 0.1f)
            {
                oggetto.transform.position = Vector2.MoveTowards(oggetto.transform.position, new Vector2(-10, oggetto.transform.position.y), Time.deltaTime * 20);
                yield return new WaitForSeconds(0.01f);
            }
        }
        else
        {
            while (Vector2.Distance(oggetto.transform.position, new Vector2(10, oggetto.transform.position.y)) > 0.1f)
            {
                oggetto.transform.position = Vector2.MoveTowards(oggetto.transform.position, new Vector2(10, oggetto.transform.position.y), Time.deltaTime * 20);
                yield return new WaitForSeconds(0.01f);
            }
        }
        // The object is hidden and restored from its Oggetto component's posizioneiniziale and
        // scaleIniziale, with its collider and sorting orders back on, ready to be reused in the
        // next round.
        oggetto.SetActive(false);
        oggetto.GetComponent<CircleCollider2D>().enabled = true;
        oggetto.GetComponent<SpriteRenderer>().sortingOrder = 10;
        oggetto.transform.GetChild(0).GetComponent<TrailRenderer>().sortingOrder = 9;
        oggetto.transform.position = oggetto.GetComponent<Oggetto>().posizioneiniziale;
        oggetto.transform.localScale = oggetto.GetComponent<Oggetto>().scaleIniziale;

        // All three counts at zero means every room is done. Object colliders go off to block
        // further drags, and the round is marked correct at index corretti + errati before
        // corretti grows. LoadRun then starts the next round.
        if (targetBagno == 0 && targetCucina == 0 && targetLetto == 0)
        {
            for (int i = 0; i < target.Length; i++)
            {
                target[i].GetComponent<CircleCollider2D>().enabled = false;
            }
            for (int i = 0; i < distra.Length; i++)
            {
                distra[i].GetComponent<CircleCollider2D>().enabled = false;
            }
            blur.SetActive(true);
            correttoUsatoBody[corretti + errati] = true;
            corretti++;
            corretto.GetComponent<Animation>().Play();
            StartCoroutine(LoadRun());
        }
        else
        {
            // Otherwise, the signs placed on screen by the current scenario's Settore coroutine
            // become clickable again: signs 1 and 2 in scenario 0, signs 0 and 2 in scenario 1,
            // signs 0 and 1 in scenario 2.
            if (scenari[0].activeSelf)
            {
                stanze[1].GetComponent<BoxCollider2D>().enabled = true;
                stanze[2].GetComponent<BoxCollider2D>().enabled = true;
            }
            else if (scenari[1].activeSelf)
            {
                stanze[0].GetComponent<BoxCollider2D>().enabled = true;
                stanze[2].GetComponent<BoxCollider2D>().enabled = true;
            }
            else if (scenari[2].activeSelf)
            {
                stanze[0].GetComponent<BoxCollider2D>().enabled = true;
                stanze[1].GetComponent<BoxCollider2D>().enabled = true;
            }
        }
    }

    //Repositioning dell'oggetto nella sua posizione iniziale dopo aver fatto un errore, errato
    public IEnumerator Errore(GameObject oggetto)
    {
        // Public entry for a wrong placement. After one frame it drops the object to sorting order
        // 1 and flags it on its Oggetto component as needing to return (riposiziona) and no longer
        // placed. It then fails the round through Errore().
        yield return null;
        oggetto.GetComponent<SpriteRenderer>().sortingOrder = 1;
        oggetto.GetComponent<Oggetto>().riposiziona = true;
        oggetto.GetComponent<Oggetto>().posizionato = false;
        Errore();
    }

    /// <summary>
    /// Ends the round as wrong. It disables every target and distractor collider, shows the blur,
    /// counts the error and plays the wrong-answer sound and animation, then starts LoadRun.
    /// correttoUsatoBody is left untouched, so this round stays false there.
    /// </summary>
    private void Errore()
    {
        for (int i = 0; i < target.Length; i++)
        {
            target[i].GetComponent<CircleCollider2D>().enabled = false;
        }
        for (int i = 0; i < distra.Length; i++)
        {
            distra[i].GetComponent<CircleCollider2D>().enabled = false;
        }
        blur.SetActive(true);
        errati++;
        errato.GetComponent<AudioSource>().Play();
        errato.GetComponent<Animation>().Play();
        StartCoroutine(LoadRun());
    }

    //Load di un nuovo esercizio di riordino
    private IEnumerator LoadRun()
    {
        // Closes the round. It stops the reaction timer and stores it truncated to milliseconds
        // (2.3456 s becomes 2345), then waits 2 s for the feedback. It then hides and resets all
        // targets and distractors and rebuilds the opening layout through InitPosizioni.
        treazioneattivo = false;
        listaTreazione.Add((int)(treazione * 1000));
        yield return new WaitForSeconds(2);
        for (int i = 0; i < step[difficolta]; i++)
        {
            target[i].transform.GetChild(1).gameObject.SetActive(false);
        }
        for (int i = 0; i < target.Length; i++)
        {
            target[i].SetActive(false);
        }
        for (int i = 0; i < distra.Length; i++)
        {
            distra[i].SetActive(false);
        }
        // Colliders are switched back on while the objects are inactive, undoing the disabling
        // done by ContinueRun or Errore so the objects can be dragged next round.
        for (int i = 0; i < target.Length; i++)
        {
            target[i].GetComponent<CircleCollider2D>().enabled = true;
        }
        for (int i = 0; i < distra.Length; i++)
        {
            distra[i].GetComponent<CircleCollider2D>().enabled = true;
        }
        InitPosizioni();
    }

    //Settore0, dove si riordinano gli oggetti del bagno
    private IEnumerator Settore0()
    {
        // Builds the bathroom scene one second after the sign was chosen. It loads the round's
        // bathroom ids into the first targets and distractors and moves them under scenari[0]. It
        // then lays them out in fixed slots chosen by child count, shuffles those slots and opens
        // signs 1 and 2 for the next choice, with sign 0 parked at y -20.
        yield return new WaitForSeconds(1);
        for (int i = 0; i < step[difficolta]; i++)
        {
            // Hint markers follow attivaSuggerimento, so a hint asked for earlier in the round
            // stays visible in this room.
            if (attivaSuggerimento)
            {
                target[i].transform.GetChild(1).gameObject.SetActive(true);
            }
            else
            {
                target[i].transform.GetChild(1).gameObject.SetActive(false);
            }
            // Reparenting makes these objects children of scenari[0], so the child-count branches
            // below see targets plus distractors.
            target[i].transform.SetParent(scenari[0].transform);
            target[i].GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Immagini/Abilità strumentali/Autonomie/Riordina/Oggetti/" + arrayTargetBagno[i]);
        }
        for (int i = 0; i < distrattore[difficolta]; i++)
        {
            distra[i].transform.SetParent(scenari[0].transform);
            distra[i].GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Immagini/Abilità strumentali/Autonomie/Riordina/Oggetti/" + arrayDistrattoreBagno[i]);
        }
        // Only scenari[0] stays active, which is what ContinueRun checks to pick the signs to
        // reopen.
        scenari[1].SetActive(false);
        scenari[2].SetActive(false);
        // Every sign is hidden while being moved, including sign 3, which no scenario shows again
        // until InitPosizioni.
        for (int i = 0; i < stanze.Length; i++)
        {
            stanze[i].SetActive(false);
        }
        stanze[0].transform.position = new Vector2(7.69f, -20f);
        stanze[1].transform.position = new Vector2(7.69f, -0.5f);
        stanze[2].transform.position = new Vector2(-6.83f, -0.5f);
        stanze[0].transform.localScale = new Vector2(1f, 1f);
        stanze[1].transform.localScale = new Vector2(1f, 1f);
        stanze[2].transform.localScale = new Vector2(1f, 1f);
        // In this layout, signs 1 and 2 get a narrower 1.5 by 8 hit box with offset (-0.3, 0.3).
        stanze[1].GetComponent<BoxCollider2D>().offset = new Vector2(-0.3f, 0.3f);
        stanze[1].GetComponent<BoxCollider2D>().size = new Vector2(1.5f, 8f);
        stanze[2].GetComponent<BoxCollider2D>().offset = new Vector2(-0.3f, 0.3f);
        stanze[2].GetComponent<BoxCollider2D>().size = new Vector2(1.5f, 8f);
        // Slot tables are chosen by child count: 8, 9, 12 or 18 children, which equal step plus
        // distrattore at difficulties 0 to 3. Each larger table repeats the smaller one and adds
        // slots. Any other count keeps the current positions before the shuffle.
        if (scenari[0].transform.childCount == 8)
        {
            scenari[0].transform.GetChild(0).localPosition = new Vector2(-4.3f, 4.3f);
            scenari[0].transform.GetChild(1).localPosition = new Vector2(-4.1f, 2.6f);
            scenari[0].transform.GetChild(2).localPosition = new Vector2(-1.55f, 1.7f);
            scenari[0].transform.GetChild(3).localPosition = new Vector2(2.4f, 2.4f);
            scenari[0].transform.GetChild(4).localPosition = new Vector2(5.25f, -0.55f);
            scenari[0].transform.GetChild(5).localPosition = new Vector2(-3f, -3.5f);
            scenari[0].transform.GetChild(6).localPosition = new Vector2(5.5f, 3.3f);
            scenari[0].transform.GetChild(7).localPosition = new Vector2(2.5f, -3.2f);
        }
        else if (scenari[0].transform.childCount == 9)
        {
            scenari[0].transform.GetChild(0).localPosition = new Vector2(-4.3f, 4.3f);
            scenari[0].transform.GetChild(1).localPosition = new Vector2(-4.1f, 2.6f);
            scenari[0].transform.GetChild(2).localPosition = new Vector2(-1.55f, 1.7f);
            scenari[0].transform.GetChild(3).localPosition = new Vector2(2.4f, 2.4f);
            scenari[0].transform.GetChild(4).localPosition = new Vector2(5.25f, -0.55f);
            scenari[0].transform.GetChild(5).localPosition = new Vector2(-3f, -3.5f);
            scenari[0].transform.GetChild(6).localPosition = new Vector2(5.5f, 3.3f);
            scenari[0].transform.GetChild(7).localPosition = new Vector2(2.5f, -3.2f);
            scenari[0].transform.GetChild(8).localPosition = new Vector2(2.45f, 3.95f);
        }
        if (scenari[0].transform.childCount == 12)
        {
            scenari[0].transform.GetChild(0).localPosition = new Vector2(-4.3f, 4.3f);
            scenari[0].transform.GetChild(1).localPosition = new Vector2(-4.1f, 2.6f);
            scenari[0].transform.GetChild(2).localPosition = new Vector2(-1.55f, 1.7f);
            scenari[0].transform.GetChild(3).localPosition = new Vector2(2.4f, 2.4f);
            scenari[0].transform.GetChild(4).localPosition = new Vector2(5.25f, -0.55f);
            scenari[0].transform.GetChild(5).localPosition = new Vector2(-3f, -3.5f);
            scenari[0].transform.GetChild(6).localPosition = new Vector2(5.5f, 3.3f);
            scenari[0].transform.GetChild(7).localPosition = new Vector2(2.5f, -3.2f);
            scenari[0].transform.GetChild(8).localPosition = new Vector2(2.45f, 3.95f);
            scenari[0].transform.GetChild(9).localPosition = new Vector2(-0.85f, -4.2f);
            scenari[0].transform.GetChild(10).localPosition = new Vector2(-1.45f, 0.25f);
            scenari[0].transform.GetChild(11).localPosition = new Vector2(2.4f, 1f);
        }
        else if (scenari[0].transform.childCount == 18)
        {
            scenari[0].transform.GetChild(0).localPosition = new Vector2(-4.3f, 4.3f);
            scenari[0].transform.GetChild(1).localPosition = new Vector2(-4.1f, 2.6f);
            scenari[0].transform.GetChild(2).localPosition = new Vector2(-1.55f, 1.7f);
            scenari[0].transform.GetChild(3).localPosition = new Vector2(2.4f, 2.4f);
            scenari[0].transform.GetChild(4).localPosition = new Vector2(5.25f, -0.55f);
            scenari[0].transform.GetChild(5).localPosition = new Vector2(-3f, -3.5f);
            scenari[0].transform.GetChild(6).localPosition = new Vector2(5.5f, 3.3f);
            scenari[0].transform.GetChild(7).localPosition = new Vector2(2.5f, -3.2f);
            scenari[0].transform.GetChild(8).localPosition = new Vector2(2.45f, 3.95f);
            scenari[0].transform.GetChild(9).localPosition = new Vector2(-0.85f, -4.2f);
            scenari[0].transform.GetChild(10).localPosition = new Vector2(-1.45f, 0.25f);
            scenari[0].transform.GetChild(11).localPosition = new Vector2(2.4f, 1f);
            scenari[0].transform.GetChild(12).localPosition = new Vector2(5.25f, 1.55f);
            scenari[0].transform.GetChild(13).localPosition = new Vector2(-0.2f, -2.75f);
            scenari[0].transform.GetChild(14).localPosition = new Vector2(2.2f, -0.7f);
            scenari[0].transform.GetChild(15).localPosition = new Vector2(-4.4f, 0.9f);
            scenari[0].transform.GetChild(16).localPosition = new Vector2(5f, -4f);
            scenari[0].transform.GetChild(17).localPosition = new Vector2(-5f, -4.4f);
        }
        #region Shuffle
        // The world positions just set are shuffled with a Fisher–Yates pass and written back, so
        // objects trade slots but stay on the table. With three slots, n = 3 picks k in 0..2 and
        // swaps it with index 2, then n = 2 picks k in 0..1 and swaps it with index 1.
        List<Vector2> tmp = new List<Vector2>();
        for (int i = 0; i < scenari[0].transform.childCount; i++)
        {
            tmp.Add(scenari[0].transform.GetChild(i).transform.position);
        }
        int n = tmp.Count;
        var rand = new System.Random();

        while (n > 1)
        {
            int k = rand.Next(0, n) % n;
            n--;
            Vector2 value = tmp[k];
            tmp[k] = tmp[n];
            tmp[n] = value;
        }

        for (int i = 0; i < scenari[0].transform.childCount; i++)
        {
            scenari[0].transform.GetChild(i).transform.position = tmp[i];
        }

        tmp.Clear();
        #endregion
        // Swaps the background to the bathroom image.
        sfondo.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Immagini/Abilità strumentali/Autonomie/Riordina/Bagno0");

        stanze[1].SetActive(true);
        stanze[2].SetActive(true);

        // Children are switched on here because LoadRun deactivated them at the end of the
        // previous round.
        for (int i = 0; i < scenari[0].transform.childCount; i++)
        {
            scenari[0].transform.GetChild(i).gameObject.SetActive(true);
        }
        scenari[0].SetActive(true);

        // The two signs become clickable only after the room's layout is visible.
        stanze[1].GetComponent<BoxCollider2D>().enabled = true;
        stanze[2].GetComponent<BoxCollider2D>().enabled = true;
    }

    //Pulsante metti / togli suggerimento
    public void AttivaSuggerimento()
    {
        // Hint button handler. It plays the appear clip backwards from its end, records the hint
        // for the current round and shows each used target's marker. It must be called during a
        // round, because corretti + errati indexes an array sized to the number of rounds.
        animazioneSuggerimento["ApparizioneSuggerimento"].speed = -1;
        animazioneSuggerimento["ApparizioneSuggerimento"].time = animazioneSuggerimento["ApparizioneSuggerimento"].length;
        animazioneSuggerimento.Play();
        // Stored at the index of the round in progress, so PostDE reports this round as hinted.
        suggerimentoUsatoBody[corretti + errati] = true;
        attivaSuggerimento = true;
        // Each of the three id checks below writes the marker's local position: (0, -0.4) for the
        // ids it lists, and the origin otherwise.
        for (int i = 0; i < step[difficolta]; i++)
        {
            target[i].transform.GetChild(1).gameObject.SetActive(true);
            //OGGETTI IN BASSO
            if (arrayTargetLetto[i] == 0 || arrayTargetLetto[i] == 7 || arrayTargetLetto[i] == 10 || arrayTargetLetto[i] == 11
                || arrayTargetLetto[i] == 12 || arrayTargetLetto[i] == 13 ||
                arrayTargetLetto[i] == 56 || arrayTargetLetto[i] == 67 || arrayTargetLetto[i] == 68)
            {

                target[i].transform.GetChild(1).localPosition = new Vector2(0f, -0.4f);
            }
            else
            {
                target[i].transform.GetChild(1).localPosition = new Vector2(0f, 0f);
            }

            if (arrayTargetCucina[i] == 101 || arrayTargetCucina[i] == 111 || arrayTargetCucina[i] == 112 || arrayTargetCucina[i] == 114 || arrayTargetCucina[i] == 115 || arrayTargetCucina[i] == 116 ||
                arrayTargetCucina[i] == 117 || arrayTargetCucina[i] == 0 || arrayTargetCucina[i] == 7 || arrayTargetCucina[i] == 10 || arrayTargetCucina[i] == 11 || arrayTargetCucina[i] == 12 || arrayTargetCucina[i] == 13)
            {

                target[i].transform.GetChild(1).localPosition = new Vector2(0f, -0.4f);
            }
            else
            {
                target[i].transform.GetChild(1).localPosition = new Vector2(0f, 0f);
            }

            if (arrayTargetBagno[i] == 101 || arrayTargetBagno[i] == 111 || arrayTargetBagno[i] == 112 || arrayTargetBagno[i] == 114 || arrayTargetBagno[i] == 115 || arrayTargetBagno[i] == 116 ||
                arrayTargetBagno[i] == 117 || arrayTargetBagno[i] == 56 || arrayTargetBagno[i] == 67 || arrayTargetBagno[i] == 68)
            {

                target[i].transform.GetChild(1).localPosition = new Vector2(0f, -0.4f);
            }
            else
            {
                target[i].transform.GetChild(1).localPosition = new Vector2(0f, 0f);
            }
        }
    }

    //Settore1, dove si riordinano gli oggetti della cucina
    private IEnumerator Settore1()
    {
        // Kitchen counterpart of Settore0. It uses arrayTargetCucina and arrayDistrattoreCucina
        // under scenari[1], parks sign 1 at y -20, puts sign 0 on the left and sign 2 on the
        // right, and opens signs 0 and 2.
        yield return new WaitForSeconds(1);
        for (int i = 0; i < step[difficolta]; i++)
        {
            target[i].transform.SetParent(scenari[1].transform);
            if (attivaSuggerimento)
            {
                target[i].transform.GetChild(1).gameObject.SetActive(true);
            }
            else
            {
                target[i].transform.GetChild(1).gameObject.SetActive(false);
            }
            target[i].GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Immagini/Abilità strumentali/Autonomie/Riordina/Oggetti/" + arrayTargetCucina[i]);
        }
        for (int i = 0; i < distrattore[difficolta]; i++)
        {
            distra[i].transform.SetParent(scenari[1].transform);
            distra[i].GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Immagini/Abilità strumentali/Autonomie/Riordina/Oggetti/" + arrayDistrattoreCucina[i]);
        }
        scenari[0].SetActive(false);
        scenari[2].SetActive(false);
        for (int i = 0; i < stanze.Length; i++)
        {
            stanze[i].SetActive(false);
        }
        stanze[0].transform.position = new Vector2(-6.83f, -0.5f);
        stanze[1].transform.position = new Vector2(-6.83f, -20f);
        stanze[2].transform.position = new Vector2(7.22f, -0.5f);
        stanze[0].transform.localScale = new Vector2(1f, 1f);
        stanze[1].transform.localScale = new Vector2(1f, 1f);
        stanze[2].transform.localScale = new Vector2(1f, 1f);
        // Signs 1 and 2 both receive the 1.5 by 8 hit box in this layout.
        stanze[1].GetComponent<BoxCollider2D>().offset = new Vector2(-0.3f, 0.3f);
        stanze[1].GetComponent<BoxCollider2D>().size = new Vector2(1.5f, 8f);
        stanze[2].GetComponent<BoxCollider2D>().offset = new Vector2(-0.3f, 0.3f);
        stanze[2].GetComponent<BoxCollider2D>().size = new Vector2(1.5f, 8f);
        // Kitchen slot tables, chosen by the same 8, 9, 12 and 18 child counts.
        if (scenari[1].transform.childCount == 8)
        {
            scenari[1].transform.GetChild(0).localPosition = new Vector2(-4.9f, 2.5f);
            scenari[1].transform.GetChild(1).localPosition = new Vector2(-3.3f, -0.8f);
            scenari[1].transform.GetChild(2).localPosition = new Vector2(-0.1f, -0.81f);
            scenari[1].transform.GetChild(3).localPosition = new Vector2(-0.9f, -3.3f);
            scenari[1].transform.GetChild(4).localPosition = new Vector2(4.9f, -0.8f);
            scenari[1].transform.GetChild(5).localPosition = new Vector2(2.65f, 1.3f);
            scenari[1].transform.GetChild(6).localPosition = new Vector2(4.55f, -3.4f);
            scenari[1].transform.GetChild(7).localPosition = new Vector2(-4.8f, -4.2f);
        }
        else if (scenari[1].transform.childCount == 9)
        {
            scenari[1].transform.GetChild(0).localPosition = new Vector2(-4.9f, 2.5f);
            scenari[1].transform.GetChild(1).localPosition = new Vector2(-3.3f, -0.8f);
            scenari[1].transform.GetChild(2).localPosition = new Vector2(-0.1f, -0.81f);
            scenari[1].transform.GetChild(3).localPosition = new Vector2(-0.9f, -3.3f);
            scenari[1].transform.GetChild(4).localPosition = new Vector2(4.9f, -0.8f);
            scenari[1].transform.GetChild(5).localPosition = new Vector2(2.65f, 1.3f);
            scenari[1].transform.GetChild(6).localPosition = new Vector2(4.55f, -3.4f);
            scenari[1].transform.GetChild(7).localPosition = new Vector2(-4.8f, -4.2f);
            scenari[1].transform.GetChild(8).localPosition = new Vector2(2.2f, -3.35f);
        }
        if (scenari[1].transform.childCount == 12)
        {
            scenari[1].transform.GetChild(0).localPosition = new Vector2(-4.9f, 2.5f);
            scenari[1].transform.GetChild(1).localPosition = new Vector2(-3.3f, -0.8f);
            scenari[1].transform.GetChild(2).localPosition = new Vector2(-0.1f, -0.81f);
            scenari[1].transform.GetChild(3).localPosition = new Vector2(-0.9f, -3.3f);
            scenari[1].transform.GetChild(4).localPosition = new Vector2(4.9f, -0.8f);
            scenari[1].transform.GetChild(5).localPosition = new Vector2(2.65f, 1.3f);
            scenari[1].transform.GetChild(6).localPosition = new Vector2(4.55f, -3.4f);
            scenari[1].transform.GetChild(7).localPosition = new Vector2(-4.8f, -4.2f);
            scenari[1].transform.GetChild(8).localPosition = new Vector2(2.2f, -3.35f);
            scenari[1].transform.GetChild(9).localPosition = new Vector2(0.85f, 2f);
            scenari[1].transform.GetChild(10).localPosition = new Vector2(0.75f, -4.35f);
            scenari[1].transform.GetChild(11).localPosition = new Vector2(-1.55f, 2.42f);
        }
        else if (scenari[1].transform.childCount == 18)
        {
            scenari[1].transform.GetChild(0).localPosition = new Vector2(-4.9f, 2.5f);
            scenari[1].transform.GetChild(1).localPosition = new Vector2(-3.3f, -0.8f);
            scenari[1].transform.GetChild(2).localPosition = new Vector2(-0.1f, -0.81f);
            scenari[1].transform.GetChild(3).localPosition = new Vector2(-0.9f, -3.3f);
            scenari[1].transform.GetChild(4).localPosition = new Vector2(4.9f, -0.8f);
            scenari[1].transform.GetChild(5).localPosition = new Vector2(2.65f, 1.3f);
            scenari[1].transform.GetChild(6).localPosition = new Vector2(4.55f, -3.4f);
            scenari[1].transform.GetChild(7).localPosition = new Vector2(-4.8f, -4.2f);
            scenari[1].transform.GetChild(8).localPosition = new Vector2(2.2f, -3.35f);
            scenari[1].transform.GetChild(9).localPosition = new Vector2(0.85f, 2f);
            scenari[1].transform.GetChild(10).localPosition = new Vector2(0.75f, -4.25f);
            scenari[1].transform.GetChild(11).localPosition = new Vector2(-1.55f, 2.42f);
            scenari[1].transform.GetChild(12).localPosition = new Vector2(4.7f, 1.31f);
            scenari[1].transform.GetChild(13).localPosition = new Vector2(-3.1f, -3.32f);
            scenari[1].transform.GetChild(14).localPosition = new Vector2(3.6f, 0.26f);
            scenari[1].transform.GetChild(15).localPosition = new Vector2(1.8f, -0.83f);
            scenari[1].transform.GetChild(16).localPosition = new Vector2(3.5f, -4.3f);
            scenari[1].transform.GetChild(17).localPosition = new Vector2(-2f, -4.3f);
        }

        #region Shuffle
        // Same Fisher–Yates shuffle, over the kitchen slots.
        List<Vector2> tmp = new List<Vector2>();
        for (int i = 0; i < scenari[1].transform.childCount; i++)
        {
            tmp.Add(scenari[1].transform.GetChild(i).transform.position);
        }
        int n = tmp.Count;
        var rand = new System.Random();

        while (n > 1)
        {
            int k = rand.Next(0, n) % n;
            n--;
            Vector2 value = tmp[k];
            tmp[k] = tmp[n];
            tmp[n] = value;
        }

        for (int i = 0; i < scenari[1].transform.childCount; i++)
        {
            scenari[1].transform.GetChild(i).transform.position = tmp[i];
        }

        tmp.Clear();
        #endregion
        sfondo.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Immagini/Abilità strumentali/Autonomie/Riordina/Cucina0");

        stanze[0].SetActive(true);
        stanze[2].SetActive(true);

        for (int i = 0; i < scenari[1].transform.childCount; i++)
        {
            scenari[1].transform.GetChild(i).gameObject.SetActive(true);
        }
        scenari[1].SetActive(true);

        stanze[0].GetComponent<BoxCollider2D>().enabled = true;
        stanze[2].GetComponent<BoxCollider2D>().enabled = true;
    }

    //Settore2, dove si riordinano gli oggetti della camera da letto
    private IEnumerator Settore2()
    {
        // Bedroom counterpart of Settore0. It uses arrayTargetLetto and arrayDistrattoreLetto
        // under scenari[2], parks sign 2 at y -20 and opens signs 0 and 1. Signs 0 and 1 keep the
        // 2 by 7 box from InitPosizioni, since this layout does not resize them.
        yield return new WaitForSeconds(1);
        for (int i = 0; i < step[difficolta]; i++)
        {
            if (attivaSuggerimento)
            {
                target[i].transform.GetChild(1).gameObject.SetActive(true);
            }
            else
            {
                target[i].transform.GetChild(1).gameObject.SetActive(false);
            }
            target[i].transform.SetParent(scenari[2].transform);
            target[i].GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Immagini/Abilità strumentali/Autonomie/Riordina/Oggetti/" + arrayTargetLetto[i]);
        }
        for (int i = 0; i < distrattore[difficolta]; i++)
        {
            distra[i].transform.SetParent(scenari[2].transform);
            distra[i].GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Immagini/Abilità strumentali/Autonomie/Riordina/Oggetti/" + arrayDistrattoreLetto[i]);
        }
        scenari[0].SetActive(false);
        scenari[1].SetActive(false);
        for (int i = 0; i < stanze.Length; i++)
        {
            stanze[i].SetActive(false);
        }
        stanze[0].transform.position = new Vector2(-6f, -0.5f);
        stanze[1].transform.position = new Vector2(6.1f, -0.5f);
        stanze[2].transform.position = new Vector2(6.1f, -20f);
        stanze[0].transform.localScale = new Vector2(1f, 1f);
        stanze[1].transform.localScale = new Vector2(1f, 1f);
        stanze[2].transform.localScale = new Vector2(1f, 1f);
        if (scenari[2].transform.childCount == 8)
        {
            scenari[2].transform.GetChild(0).localPosition = new Vector2(-3.6f, 2.38f);
            scenari[2].transform.GetChild(1).localPosition = new Vector2(-3.6f, -1.8f);
            scenari[2].transform.GetChild(2).localPosition = new Vector2(-4f, -4f);
            scenari[2].transform.GetChild(3).localPosition = new Vector2(3.2f, -0.7f);
            scenari[2].transform.GetChild(4).localPosition = new Vector2(4.15f, -2.65f);
            scenari[2].transform.GetChild(5).localPosition = new Vector2(4.3f, 0.4f);
            scenari[2].transform.GetChild(6).localPosition = new Vector2(-1.5f, -1.15f);
            scenari[2].transform.GetChild(7).localPosition = new Vector2(3f, -3.9f);
        }
        else if (scenari[2].transform.childCount == 9)
        {
            scenari[2].transform.GetChild(0).localPosition = new Vector2(-3.6f, 2.38f);
            scenari[2].transform.GetChild(1).localPosition = new Vector2(-3.6f, -1.8f);
            scenari[2].transform.GetChild(2).localPosition = new Vector2(-4f, -4f);
            scenari[2].transform.GetChild(3).localPosition = new Vector2(3.2f, -0.7f);
            scenari[2].transform.GetChild(4).localPosition = new Vector2(4.15f, -2.65f);
            scenari[2].transform.GetChild(5).localPosition = new Vector2(4.3f, 0.4f);
            scenari[2].transform.GetChild(6).localPosition = new Vector2(-1.5f, -1.15f);
            scenari[2].transform.GetChild(7).localPosition = new Vector2(3f, -3.9f);
            scenari[2].transform.GetChild(8).localPosition = new Vector2(1.8f, 2.34f);
        }
        if (scenari[2].transform.childCount == 12)
        {
            scenari[2].transform.GetChild(0).localPosition = new Vector2(-3.6f, 2.38f);
            scenari[2].transform.GetChild(1).localPosition = new Vector2(-3.6f, -1.8f);
            scenari[2].transform.GetChild(2).localPosition = new Vector2(-4f, -4f);
            scenari[2].transform.GetChild(3).localPosition = new Vector2(3.2f, -0.7f);
            scenari[2].transform.GetChild(4).localPosition = new Vector2(4.15f, -2.65f);
            scenari[2].transform.GetChild(5).localPosition = new Vector2(4.3f, 0.4f);
            scenari[2].transform.GetChild(6).localPosition = new Vector2(-1.5f, -1.15f);
            scenari[2].transform.GetChild(7).localPosition = new Vector2(3f, -3.9f);
            scenari[2].transform.GetChild(8).localPosition = new Vector2(1.8f, 2.34f);
            scenari[2].transform.GetChild(9).localPosition = new Vector2(0.1f, 2.335f);
            scenari[2].transform.GetChild(10).localPosition = new Vector2(-1.5f, 2.34f);
            scenari[2].transform.GetChild(11).localPosition = new Vector2(1.3f, -2.65f);
        }
        else if (scenari[2].transform.childCount == 18)
        {
            scenari[2].transform.GetChild(0).localPosition = new Vector2(-3.6f, 2.38f);
            scenari[2].transform.GetChild(1).localPosition = new Vector2(-3.6f, -1.8f);
            scenari[2].transform.GetChild(2).localPosition = new Vector2(-4f, -4f);
            scenari[2].transform.GetChild(3).localPosition = new Vector2(3.2f, -0.7f);
            scenari[2].transform.GetChild(4).localPosition = new Vector2(4.15f, -2.65f);
            scenari[2].transform.GetChild(5).localPosition = new Vector2(4.3f, 0.4f);
            scenari[2].transform.GetChild(6).localPosition = new Vector2(-1.5f, -1.15f);
            scenari[2].transform.GetChild(7).localPosition = new Vector2(3f, -3.9f);
            scenari[2].transform.GetChild(8).localPosition = new Vector2(1.8f, 2.34f);
            scenari[2].transform.GetChild(9).localPosition = new Vector2(0.1f, 2.335f);
            scenari[2].transform.GetChild(10).localPosition = new Vector2(-1.5f, 2.34f);
            scenari[2].transform.GetChild(11).localPosition = new Vector2(1.3f, -2.65f);
            scenari[2].transform.GetChild(12).localPosition = new Vector2(3.745f, 2.87f);
            scenari[2].transform.GetChild(13).localPosition = new Vector2(-3.9f, -0.24f);
            scenari[2].transform.GetChild(14).localPosition = new Vector2(1.3f, -1.3f);
            scenari[2].transform.GetChild(15).localPosition = new Vector2(-2.1f, -2.67f);
            scenari[2].transform.GetChild(16).localPosition = new Vector2(4.4f, -4.2f);
            scenari[2].transform.GetChild(17).localPosition = new Vector2(2.8f, 0.37f);
        }

        #region Shuffle
        // Same Fisher–Yates shuffle, over the bedroom slots.
        List<Vector2> tmp = new List<Vector2>();
        for (int i = 0; i < scenari[2].transform.childCount; i++)
        {
            tmp.Add(scenari[2].transform.GetChild(i).transform.position);
        }
        int n = tmp.Count;
        var rand = new System.Random();

        while (n > 1)
        {
            int k = rand.Next(0, n) % n;
            n--;
            Vector2 value = tmp[k];
            tmp[k] = tmp[n];
            tmp[n] = value;
        }

        for (int i = 0; i < scenari[2].transform.childCount; i++)
        {
            scenari[2].transform.GetChild(i).transform.position = tmp[i];
        }

        tmp.Clear();
        #endregion
        sfondo.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Immagini/Abilità strumentali/Autonomie/Riordina/Letto0");

        for (int i = 0; i < scenari[2].transform.childCount; i++)
        {
            scenari[2].transform.GetChild(i).gameObject.SetActive(true);
        }
        scenari[2].SetActive(true);

        stanze[0].SetActive(true);
        stanze[1].SetActive(true);
        // Sign 2's collider is turned off explicitly, so only signs 0 and 1 can be clicked.
        stanze[2].GetComponent<BoxCollider2D>().enabled = false;
        stanze[0].GetComponent<BoxCollider2D>().enabled = true;
        stanze[1].GetComponent<BoxCollider2D>().enabled = true;
    }

    /// <summary>
    /// Runs the per-frame timers and handles left clicks on the signs. A click is tested against
    /// the four sign colliders at the mouse's world point. A hit records the onset once, starts
    /// reaction timing and disables every sign collider. It then, by the sign's name, either opens
    /// a room or fails the round.
    /// </summary>
    void Update()
    {
        if (onsetattivo)
        {
            onset += Time.deltaTime;
        }
        if (treazioneattivo)
        {
            treazione += Time.deltaTime;
        }

        //definisce quale stanza è stata scelta tramite la pressione del puntatore del mouse
        if (Input.GetKeyDown(KeyCode.Mouse0))
        {
            // The fixed bound of 4 requires stanze to have at least four entries.
            for (int i = 0; i < 4; i++)
            {
                if (stanze[i].GetComponent<BoxCollider2D>().OverlapPoint(maincamera.GetComponent<Camera>().ScreenToWorldPoint(Input.mousePosition)))
                {
                    // Onset is stored in milliseconds, for example 0.8 s becomes 800, once per
                    // round: at the first sign chosen.
                    if (onsetattivo)
                        listaOnset.Add((int)(onset * 1000));
                    onsetattivo = false;
                    // Reaction time runs from this first choice until LoadRun stores it.
                    treazioneattivo = true;
                    // All four signs become unclickable while the chosen room loads; the Settore
                    // coroutines or ContinueRun turn the right ones back on.
                    stanze[0].GetComponent<BoxCollider2D>().enabled = false;
                    stanze[1].GetComponent<BoxCollider2D>().enabled = false;
                    stanze[2].GetComponent<BoxCollider2D>().enabled = false;
                    stanze[3].GetComponent<BoxCollider2D>().enabled = false;

                    //scelta del settore bagno
                    if (stanze[i].name == "CartelloBagno")
                    {
                        // The count goes up before the test, so the first click this round gives 1
                        // and passes countC0 < 2, while a second click on the same sign fails.
                        countC0++;
                        stanze[i].GetComponent<Animation>().Play("AnimazioneCartello");
                        // The room opens only if it still has targets and, for each other room,
                        // having been picked equals being finished. Since every count starts above
                        // zero, this means every room visited earlier must be done.
                        checkSettore0 = true;
                        //Se il contatore è a 0, ossia: il settore BAGNO non era ancora stato scelto e non erano finiti i target liberi allora si va nel settore bagno e viene settato tutto sul mondo di gioco in base a come è stato generato l'esercizio
                        if (targetBagno > 0 && countC0 < 2 && checkSettore1 == (targetCucina == 0) && checkSettore2 == (targetLetto == 0))
                        {
                            stanze[i].GetComponent<AudioSource>().Play();
                            // Started by name, so renaming Settore0 breaks this only at runtime.
                            StartCoroutine("Settore0");
                        }
                        //Se quando si sceglie un settore tutti i target sono ancora di un'altro colore non ancora completati allora l'utente sbaglia, perciò un messaggio di errorre viene emesso
                        else
                        {
                            // A wrong choice fails the whole round; no room is opened.
                            Errore();
                        }
                    }
                    //scelta del settore cucina
                    else if (stanze[i].name == "CartelloCucina")
                    {
                        countC1++;
                        stanze[i].GetComponent<Animation>().Play("AnimazioneCartello");
                        // Example: the bathroom is done (targetBagno 0, checkSettore0 true) and
                        // the kitchen is picked with 5 left. 0 == 0 holds, and the untouched
                        // bedroom gives false == false, so the kitchen opens. Had the bathroom
                        // still had 2 left, true != false and Errore would run.
                        checkSettore1 = true;
                        //Se il contatore è a 0, ossia: il settore CUCINA non era ancora stato scelto e non erano finiti i target liberin allora si va nel settore cucina e viene settato tutto sul mondo di gioco in base a come è stato generato l'esercizio
                        if (targetCucina > 0 && countC1 < 2 && checkSettore0 == (targetBagno == 0) && checkSettore2 == (targetLetto == 0))
                        {
                            stanze[i].GetComponent<AudioSource>().Play();
                            StartCoroutine("Settore1");
                        }
                        else
                        {
                            Errore();
                        }
                    }
                    //scelta del settore letto
                    else if (stanze[i].name == "CartelloLetto" || stanze[i].name == "StanzaCentrale")
                    {
                        // Both CartelloLetto and StanzaCentrale lead to the bedroom branch and
                        // share countC2.
                        countC2++;
                        stanze[i].GetComponent<Animation>().Play("AnimazioneCartello");
                        checkSettore2 = true;
                        //Se il contatore è a 0, ossia: il settore LETTO non era ancora stato scelto e non erano finiti i target liberi allora si va nel settore letto e viene settato tutto sul mondo di gioco in base a come è stato generato l'esercizio
                        if (targetLetto > 0 && countC2 < 2 && checkSettore0 == (targetBagno == 0) && checkSettore1 == (targetCucina == 0))
                        {
                            stanze[i].GetComponent<AudioSource>().Play();
                            StartCoroutine("Settore2");
                        }
                        //Se quando si sceglie un settore tutti i target sono ancora di un'altro colore non ancora completati allora l'utente sbaglia, perciò un messaggio di errorre viene emesso
                        else
                        {
                            Errore();
                        }
                    }
                }
            }
        }
    }
}
