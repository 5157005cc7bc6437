/*
 * Runs one timeline round. Awake reads the chosen event ids and the hint switch from JSON text,
 * labels four slots with the events' years in date order and deals the events onto four cards. Run
 * reveals one card per call. A dropped card reaches verifica, which scores it, and sposta carries
 * a wrong card to its right slot. Both then call Run again, until the score string is saved and
 * the parameters scene loads.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;
using System.Linq;
using UnityEngine.EventSystems;

public class GestoreLaLineaDelTempo : MonoBehaviour
{
    [Header("Suggerimento")]
    public Animation animazioneSuggerimento;

    [Header("Dorso")] 
    public Animation dorso;

    [Header("Variabili")]
    public GameObject[] caselle;

    public AudioSource corretto;

    public AudioSource errato;

    public GameObject popUpRiprova;

    /// <summary>
    /// Cards still to reveal. Run shows cards[quantita-1] and then decrements, so cards appear from
    /// index 3 down to 0, and cards[quantita] is the card in play.
    /// </summary>
    private int quantita = 4;

    List<string> eventiScelti = new List<string>();

    List<string> eventiScelti2 = new List<string>();
    
    public List<TextMeshPro> date = new List<TextMeshPro>();

    public List<TextMeshPro> descrizioneCard = new List<TextMeshPro>();

    public List<TextMeshPro> titoloCard = new List<TextMeshPro>();

    public List<SpriteRenderer> immagine = new List<SpriteRenderer>();


    private int corretti;

    private int errati;

    private float treazione;

    private bool treazioneattivo;

    public List<GameObject> cards;

    private bool prompt;

    /// <summary>
    /// Set when the hint is used and never cleared in this class, so the hint button shows at most
    /// once per scene load.
    /// </summary>
    private bool suggerimentoGiàRichiesto;


    void Awake()
    {
        //Controlli problemi ratio
         if((float)Screen.width / (float)Screen.height < 1.4f)
         {
             Camera.main.orthographicSize = 6;
         }

         if((float)Screen.width / (float)Screen.height < 1.4f)
         {
             Camera.main.fieldOfView = 63;
         }

         //recupero json
         var obj = JObject.Parse(GameObject.Find("JsonParametri(Clone)").GetComponent<Text>().text);

        //Procedura di apertura popup dei risultati
         popUpRiprova.transform.GetChild(0).GetChild(1).GetComponent<Button>().onClick.AddListener(() => {
             // Leaving through the popup stores the same score string as the end of Run. For
             // example, 2 right and 1 wrong gives "Esercizi corretti: 2/3".
             GestoreLaLineaDelTempoParametri.risultati =  "Esercizi corretti: " + corretti.ToString() + "/" + (corretti + errati).ToString();
             SceneManager.LoadScene("LaLineaDelTempoParametri");
         });

         animazioneSuggerimento.GetComponent<Button>().onClick.AddListener(() =>
         {
            AttivaSuggerimento();
         });

         prompt =  obj["prompt"].ToString() == "1";

         // The first copy fixes the slot years, and the second is consumed while dealing cards.
         eventiScelti = obj["eventi"].ToString().Split(",").ToList();
         eventiScelti2 = obj["eventi"].ToString().Split(",").ToList();

         List<string> anni = new List<string>();
         List<string> anni2 = new List<string>();
         for (int i = 0; i < 4; i++)
         {
            anni.Add(GestoreInterfaccia.eventiLineaDelTempo.GetRowList().Find(x => x.id == eventiScelti[i]).anno);
         }
         // Slots take the first four events' years sorted by ParseData, so slot 0 holds the
         // earliest. For example, "1.492", "753 a.C." and "476" order as 753 a.C., 476, 1.492.
         anni2 = anni.OrderBy(x => ParseData(x)).ToList();

         for (int i = 0; i < 4; i++)
         {
             date[i].text = anni2[i];
             caselle[i].name = anni2[i];
             // Each card draws a random id still in the copy and removes it afterwards, so no id
             // repeats. Cards and slots are both named by year string, which is what verifica
             // compares.
             int random = UnityEngine.Random.Range(0, eventiScelti2.Count);
             cards[i].name = GestoreInterfaccia.eventiLineaDelTempo.GetRowList().Find(x => x.id == eventiScelti2[random]).anno;
             titoloCard[i].text =  GestoreInterfaccia.eventiLineaDelTempo.GetRowList().Find(x => x.id == eventiScelti2[random]).evento;
             immagine[i].sprite =  Resources.Load<Sprite>("Immagini/DisciplineScolastiche/Storia/LaLineaDelTempo/Immagini/" + GestoreInterfaccia.eventiLineaDelTempo.GetRowList().Find(x => x.id == eventiScelti2[random]).id);
             descrizioneCard[i].text = GestoreInterfaccia.eventiLineaDelTempo.GetRowList().Find(x => x.id == eventiScelti2[random]).descrizione;
             eventiScelti2.Remove(eventiScelti2[random]);
         }



         StartCoroutine(Run());
    }

    IEnumerator Run()
    {
        // Only the first four calls reveal a card. The fifth, started after the fourth placement,
        // waits one second and ends the round.
        if (quantita > 0)
        {
            dorso.Play();
            yield return new WaitForSeconds(dorso.GetClip("Dorso").length);
             cards[quantita-1].SetActive(true);
             yield return new WaitForSeconds(0.3f);

             //mostro il bottone del suggerimento se previsto e non ancora usato
             if (prompt  && quantita > 1 && !suggerimentoGiàRichiesto) {
                 // The button plays in forward only when more cards follow this one, never for the
                 // last card.
                 animazioneSuggerimento["ApparizioneSuggerimento"].speed = 1f;
                 animazioneSuggerimento["ApparizioneSuggerimento"].time = 0f;
                 animazioneSuggerimento.Play();
             }
 
             quantita--;
        }
        else
        {
             yield return new WaitForSeconds(1f);
             
             //Fine
             GestoreLaLineaDelTempoParametri.risultati = "Esercizi corretti: " + corretti.ToString() + "/" + (corretti + errati).ToString();
             SceneManager.LoadScene("LaLineaDelTempoParametri");
        }  
    }

    /// <summary>
    /// Turns a year string into a sortable number by dropping dots from its first space-separated
    /// token and negating a.C. years. For example, "1.492" gives 1492 and "753 a.C." gives -753.
    /// </summary>
    static double ParseData(string data)
    {
        bool isBC = data.Contains("a.C.");
        double annoPart = double.Parse(data.Split(' ')[0].Replace(".", ""));
        return isBC ? -annoPart : annoPart;
    }

    private void AttivaSuggerimento()
    {
        suggerimentoGiàRichiesto = true;
        // Negative speed starting from the clip's end plays the appearance backwards, hiding the
        // button.
        animazioneSuggerimento["ApparizioneSuggerimento"].speed = -1f;
        animazioneSuggerimento["ApparizioneSuggerimento"].time = animazioneSuggerimento["ApparizioneSuggerimento"].length;
        animazioneSuggerimento.Play();

                // Up to four tries each pick a random remaining slot index and drop it when it
                // fails. The first slot that is untagged and not the current card's year becomes
                // Respawn and shows child 1, and Card then refuses drops there.
                List<int> indici = new List<int>();
                indici.Add(0);
                indici.Add(1);
                indici.Add(2);
                indici.Add(3);
                List<int> indici2 = indici;

                for (int i = 0; i < 4; i++)
                {
                    int indiceRandom = UnityEngine.Random.Range(0, indici2.Count);
                    if (caselle[indici2[indiceRandom]].tag == "Untagged" && caselle[indici2[indiceRandom]].name != cards[quantita].name)
                    {
                        caselle[indici2[indiceRandom]].tag = "Respawn";
                        caselle[indici2[indiceRandom]].transform.GetChild(1).gameObject.SetActive(true);
                        return;
                    }
                    else
                    {
                        indici2.RemoveAt(indiceRandom);
                    }
                }
            }

    public void verifica(GameObject carta, GameObject casella)

    {
        //Spegnimento suggerimento
        for (int i = 0; i < 4; i++)
        {
            if (caselle[i].tag == "Respawn")
            {
                caselle[i].tag = "Untagged";
                caselle[i].transform.GetChild(1).gameObject.SetActive(false);
                break;
            }
        }
        if (prompt)
        {
            // Speed 1 means the button was last played forward and is still showing, so it is
            // reversed out.
            if (animazioneSuggerimento["ApparizioneSuggerimento"].speed == 1f)
            {
                animazioneSuggerimento["ApparizioneSuggerimento"].speed = -1f;
                animazioneSuggerimento["ApparizioneSuggerimento"].time = animazioneSuggerimento["ApparizioneSuggerimento"].length;
                animazioneSuggerimento.Play();
            }
        }

        if (carta.name == casella.name)
        {
            corretti++;
            corretto.Play();
            StartCoroutine(Run());
            casella.tag = "Finish";
        }
        else
        {
            errati++;
            errato.Play();
            // The correct slot is found by year and closed with Finish. The wrongly chosen slot
            // stays untagged, so a later card can still land there.
            GameObject CasellaGiusta = caselle.ToList().Find(x => x.name == carta.name);
            CasellaGiusta.tag = "Finish";
            StartCoroutine(sposta(carta, CasellaGiusta, casella));
        }
    }

    IEnumerator sposta(GameObject carta, GameObject casellaGiusta, GameObject casellaErrata)
    {   
        casellaErrata.transform.GetChild(0).gameObject.SetActive(true);
        yield return new WaitForSeconds(1f);
        casellaErrata.transform.GetChild(0).gameObject.SetActive(false);
        
        // Orders 4 and 5 draw the moving card above the placed cards (2 and 3) until it lands.
        carta.GetComponent<SpriteRenderer>().sortingOrder = 4;
        carta.transform.GetChild(0).GetComponent<TMPro.TextMeshPro>().sortingOrder = 5;
        carta.transform.GetChild(2).GetComponent<TMPro.TextMeshPro>().sortingOrder = 5;
        carta.transform.GetChild(1).GetComponent<SpriteRenderer>().sortingOrder = 5;

        //Ingrandimento della carta
        while (Vector2.Distance(carta.transform.localScale, new Vector2(1f, 1f)) > 0.1f)
        {
            // Each step, about every 0.01 s, closes deltaTime*30 of the scale gap. The 0.1
            // threshold ends each loop, and the lines after the loops set the exact position and
            // scale.
            carta.transform.localScale = Vector2.Lerp(carta.transform.localScale, new Vector2(1f, 1f), Time.deltaTime*30);
            yield return new WaitForSeconds(0.01f);
        }
        
        //Movimento della carta alal casella giusta
         while (Vector2.Distance(carta.transform.position, casellaGiusta.transform.position) > 0.1f)
         {
             carta.transform.position = Vector2.MoveTowards(carta.transform.position, casellaGiusta.transform.position, Time.deltaTime*30);
             yield return new WaitForSeconds(0.01f);
         }

         while (Vector2.Distance(carta.transform.localScale, new Vector2(0.86f, 0.86f)) > 0.1f)
         {
             carta.transform.localScale = Vector2.Lerp(carta.transform.localScale, new Vector2(0.86f, 0.86f), Time.deltaTime*30);
             yield return new WaitForSeconds(0.01f);
         }

         carta.transform.position = casellaGiusta.transform.position;
         carta.transform.localScale = new Vector2(0.86f, 0.86f);
             
         carta.GetComponent<SpriteRenderer>().sortingOrder = 2;
         carta.transform.GetChild(0).GetComponent<TMPro.TextMeshPro>().sortingOrder = 3;
         carta.transform.GetChild(2).GetComponent<TMPro.TextMeshPro>().sortingOrder = 3;
         carta.transform.GetChild(1).GetComponent<SpriteRenderer>().sortingOrder = 3;

         StartCoroutine(Run());
    }
}
