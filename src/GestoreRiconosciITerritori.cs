using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Linq;
using UnityEngine.SceneManagement;
using Newtonsoft.Json.Linq;

public class GestoreRiconosciITerritori : MonoBehaviour
{
    //Tempi di reazione
    private readonly List<int> listaTreazione = new List<int>();

    //Animazione del suggerimento
    public Animation animazioneSuggerimento;
    float treazione;
    bool treazioneattivo;

    //Indica se è richiesto il suggerimento
    private bool prompt;
    /// <summary>
    /// Indexed by the JSON "classe" value: 0 gives "I", 1 gives "II", 2 gives "III". The resulting
    /// string chooses the map in every branch below.
    /// </summary>
    private string[] classi = { "I", "II", "III" };
    //Territori
    private List<string> territori;
    /// <summary>
    /// These names must match the child names of the map objects. AttivaSuggerimento looks children
    /// up with transform.Find, and verifica compares child names with the drawn territory.
    /// </summary>
    private List<string> Italia = new List<string>
    {
        "Abruzzo",
        "Basilicata",
        "Calabria",
        "Campania",
        "Emilia-Romagna",
        "Friuli-Venezia Giulia",
        "Lazio",
        "Liguria",
        "Lombardia",
        "Marche",
        "Molise",
        "Piemonte",
        "Puglia",
        "Sardegna",
        "Sicilia",
        "Toscana",
        "Trentino-Alto Adige",
        "Umbria",
        "Valle D'Aosta",
        "Veneto"
    };

    //Nazioni europee
    private List<string> NazioniEuropee = new List<string>
    {
        "Albania",
        "Armenia",
        "Austria",
        "Azerbaijan",
        "Belgio",
        "Bielorussia",
        "Bosnia",
        "Bulgaria",
        "Corsica",
        "Croazia",
        "Danimarca",
        "Estonia",
        "Finlandia",
        "Francia",
        "Georgia",
        "Germania",
        "Grecia",
        "Irlanda",
        "Islanda",
        "Italia",
        "Kosovo",
        "Lettonia",
        "Lituania",
        "Lussemburgo",
        "Macedonia",
        "Moldavia",
        "Montenegro",
        "Norvegia",
        "Paesi Bassi",
        "Polonia",
        "Portogallo",
        "Regno Unito",
        "Repubblica Ceca",
        "Romania",
        "Russia",
        "Serbia",
        "Slovenia",
        "Spagna",
        "Svezia",
        "Svizzera",
        "Ucraina", 
        "Ungheria"
    };

    //Continenti
    private List<string> Continenti = new List<string>
    {
        "Africa",
        "America del nord",
        "America del sud",
        "Antartide",
        "Asia",
        "Europa",
        "Oceania"
    };

    //La classe e la regione selezionata
    private string classe, territorio;

    //I modi per passare al territorio successivo o riprovarci
    public GameObject popUpRiprova;
    /// <summary>
    /// Pin children used here: 1 holds the confetti particle system, 2 the cross shown on a wrong
    /// answer, and 4 an object shown with the "Speed" sound. Its Pin component carries attivo and
    /// territorio.
    /// </summary>
    public GameObject pin;
    /// <summary>
    /// Only the map matching the class is activated in Awake; the others keep their scene state.
    /// </summary>
    public GameObject italia, nazioniEuropee, continenti;

    /// <summary>
    /// Score counters. Each verifica call adds to exactly one of them, so their sum is the number
    /// of rounds answered.
    /// </summary>
    private int corretti = 0, errati = 0;

    //Indica le informazioni inserite all'interno del nuvolotto
    public TextMeshPro nuvoletta;

    /// <summary>
    /// The scene must be entered with the "JsonParametri(Clone)" object present, because its text
    /// is parsed here without a null check. Awake sets the camera, wires the buttons, fills the
    /// territory list, shows one map and starts the first round.
    /// </summary>
    private void Awake()
    {
        //Impostazione drella camera con schermi rettangolari
        if (((float)Screen.width / (float)Screen.height < 1.4f))
        {
            // Both checks test the same ratio. At 1024x768 (1.33) the orthographic size becomes 6
            // and the field of view 63; at 1920x1080 (1.78) neither changes.
            Camera.main.orthographicSize = 6;
        }

        //Impostazione della camera con schermi quadrati
        if (((float)Screen.width / (float)Screen.height < 1.4f))
        {
            Camera.main.fieldOfView = 63;
        }

        /*******Recuperiamo le informazioni di sistema*******/
        JObject input = JObject.Parse(GameObject.Find("JsonParametri(Clone)").GetComponent<Text>().text);

        // Closing popUpRiprova ends the game early. It stores the score and the mean reaction
        // time, then returns to the parameters scene. The mean uses integer division, so 300 and
        // 451 ms give 375 ms, and it is 0 when no times exist.
        popUpRiprova.transform.GetChild(0).GetChild(1).GetComponent<Button>().onClick.AddListener(() =>
        {
            //Visualizza i valori fatti
            GestoreRiconosciITerritoriParametri.risultati = "Esercizi corretti: " + corretti + "/" + (corretti + errati) + "\n" +
                "Tempo di reazione medio: " + (listaTreazione.Count > 0 ? listaTreazione.Sum() / listaTreazione.Count : 0) + "ms";

            SceneManager.LoadScene("RiconosciITerritoriParametri");
        });

        // The hint button's click removes distractors through AttivaSuggerimento.
        animazioneSuggerimento.GetComponent<Button>().onClick.AddListener(() =>
        {
            AttivaSuggerimento();
        });

        /*Parte di assegnazione*/
        prompt = input["prompt"].ToString() == "1";

        // "territori" is a comma-separated list. Entries keep any space after a comma, which Run
        // trims when it draws one.
        territori = input["territori"].ToString().Split(",").ToList();

        classe = classi[int.Parse(input["classe"].ToString())];

        /*Costruzione del gioco*/
        //Compirla se il tipo è tutte
        if (territori[0] == "Tutte")
        {
            //Verifica la quantià di classi
            if(classe == "I")
            {
                // With "Tutte" the list becomes a copy of the class's full set. Run's RemoveAt
                // therefore empties the copy, not the field that the reset and hint loops count
                // on.
                territori = new List<string>(Italia);

                //Associa le regioni all'italia
                italia.SetActive(true);
            }
            else if (classe == "II")
            {
                territori = new List<string>(NazioniEuropee);

                //Associa le regioni alle nazioni europee
                nazioniEuropee.SetActive(true);
            }
            else
            {
                territori = new List<string>(Continenti);

                //Associa le regioni ai continenti
                continenti.SetActive(true);
            }
        }
        //Lettura di solo uno
        else
        {
            //Verifica la quantià di classi
            if (classe == "I")
            {
                // An explicit list keeps the given names and only activates the class's map.
                italia.SetActive(true);
            }
            else if (classe == "II")
            {
                nazioniEuropee.SetActive(true);
            }
            else
            {
                continenti.SetActive(true);
            }
        }

        // First round; every later round is started by verifica.
        StartCoroutine(Run());
    }

    /// <summary>
    /// Hint: picks distinct random territories other than the target, 5 regions, 10 countries or 2
    /// continents. It disables their PolygonCollider2D and turns on their sprite renderers, then
    /// plays the hint animation backwards from its end.
    /// </summary>
    private void AttivaSuggerimento()
    {
        if (classe == "I")
        {
            List<string> rimuovi = Italia.Where(x => x != territorio).ToList();
            // Removing each pick from rimuovi keeps the picks distinct. Random.Range with ints
            // excludes its upper bound, so the index always stays inside the shrinking list.
            for(int i = 0; i < 5;i++)
            {
                string provincia = rimuovi[Random.Range(0, rimuovi.Count)];
                italia.transform.Find(provincia).GetComponent<PolygonCollider2D>().enabled = false;
                italia.transform.Find(provincia).GetComponent<SpriteRenderer>().enabled = true;
                rimuovi.Remove(provincia);
            }
        }
        else if(classe == "II")
        {
            List<string> rimuovi = NazioniEuropee.Where(x => x != territorio).ToList();
            for (int i = 0; i < 10; i++)
            {
                string paese = rimuovi[Random.Range(0, rimuovi.Count)];
                nazioniEuropee.transform.Find(paese).GetComponent<PolygonCollider2D>().enabled = false;
                nazioniEuropee.transform.Find(paese).GetComponent<SpriteRenderer>().enabled = true;
                rimuovi.Remove(paese);
            }
        }
        else
        {
            List<string> rimuovi = Continenti.Where(x => x != territorio).ToList();
            for (int i = 0; i < 2; i++)
            {
                string continente = rimuovi[Random.Range(0, rimuovi.Count)];
                continenti.transform.Find(continente).GetComponent<PolygonCollider2D>().enabled = false;
                continenti.transform.Find(continente).GetComponent<SpriteRenderer>().enabled = true;
                rimuovi.Remove(continente);
            }
        }

        // Speed -1 with time set to the clip length plays ApparizioneSuggerimento in reverse from
        // its last frame. verifica tests this speed to avoid reversing it twice.
        animazioneSuggerimento["ApparizioneSuggerimento"].speed = -1;
        animazioneSuggerimento["ApparizioneSuggerimento"].time = animazioneSuggerimento["ApparizioneSuggerimento"].length;
        animazioneSuggerimento.Play();
    }

    IEnumerator Run()
    {
        // An empty list means every drawn territory has been answered.
        if(territori.Count > 0)
        {
            //Recuperiamo un territorio casuale
            int aux = Random.Range(0, territori.Count);
            // The territory is trimmed and removed from the list so it is never drawn twice; "
            // Lazio" is shown and checked as "Lazio".
            nuvoletta.text = "Collocami su " + territori[aux].Trim();
            territorio = territori[aux].Trim();
            territori.RemoveAt(aux);

            // The 1.5 s and 0.5 s pauses keep the previous round's confetti and highlight on
            // screen before emission stops and the map resets.
            yield return new WaitForSeconds(1.5f);

            //Deattiva i coriandoli
            var particolari = pin.transform.GetChild(1).GetComponent<ParticleSystem>().emission;
            particolari.enabled = false;

            yield return new WaitForSeconds(.5f);

            //Riattiva la possibilità di caricare un nuovo territorio di prendere il nuovo click
            //Associa le regioni all'italia
            if (classe == "I")
            {
                // Resets each child by index, up to the list length. It hides the correct-answer
                // highlight (child 0's sprite), re-enables the collider and hides the child's own
                // sprite, undoing both verifica and AttivaSuggerimento.
                for(int i =0;i < Italia.Count;i++)
                {
                    italia.transform.GetChild(i).GetChild(0).GetComponent<SpriteRenderer>().enabled = false;
                    italia.transform.GetChild(i).GetComponent<PolygonCollider2D>().enabled = true;
                    italia.transform.GetChild(i).GetComponent<SpriteRenderer>().enabled = false;
                }
                
            }
            else if (classe == "II")
            {
                //Associa le regioni alle nazioni europee
                for (int i = 0; i < NazioniEuropee.Count; i++)
                {
                    nazioniEuropee.transform.GetChild(i).GetChild(0).GetComponent<SpriteRenderer>().enabled = false;
                    nazioniEuropee.transform.GetChild(i).GetComponent<PolygonCollider2D>().enabled = true;
                    nazioniEuropee.transform.GetChild(i).GetComponent<SpriteRenderer>().enabled = false;
                }
            }
            else
            {
                for (int i = 0; i < Continenti.Count; i++)
                {
                    continenti.transform.GetChild(i).GetChild(0).GetComponent<SpriteRenderer>().enabled = false;
                    continenti.transform.GetChild(i).GetComponent<PolygonCollider2D>().enabled = true;
                    continenti.transform.GetChild(i).GetComponent<SpriteRenderer>().enabled = false;
                }
            }

            //Riportiamo indietro il pin
            pin.GetComponent<SpriteRenderer>().enabled = true;
            // When the Pin component's attivo flag is set, the "Speed" clip plays and pin child 4
            // is shown. The flag and territorio are then cleared, along with the confetti and
            // cross children.
            if (pin.GetComponent<Pin>().attivo)
            {
                GetComponent<AudioSource>().clip = Resources.Load<AudioClip>("Audio/DisciplineScolastiche/Geografia/Riconosci i territori/Speed");
                GetComponent<AudioSource>().Play();
                pin.transform.GetChild(4).gameObject.SetActive(true);
            }
                
            pin.transform.GetChild(1).gameObject.SetActive(false);
            pin.transform.GetChild(2).gameObject.SetActive(false);
            pin.GetComponent<Pin>().attivo = false;
            pin.transform.GetComponent<Pin>().territorio = "";

            //Se attiva il suggerimento, si fa ripartire l'animazione di scomparsa del medesimo
            if (prompt)
            {
                // With the hint enabled, the animation plays forwards from the start again for the
                // new round.
                animazioneSuggerimento["ApparizioneSuggerimento"].speed = 1;
                animazioneSuggerimento["ApparizioneSuggerimento"].time = 0;
                animazioneSuggerimento.Play();
            }
        }
        else
        {
            // Final score after a 2 s pause. Unlike the text written by the popUpRiprova button,
            // it has no reaction time.
            yield return new WaitForSeconds(2f);
            GestoreRiconosciITerritoriParametri.risultati = "Esercizi corretti: " + corretti + "/" + (corretti + errati);

            SceneManager.LoadScene("RiconosciITerritoriParametri");
        }
    }

    /// <summary>
    /// Scores one round by comparing territorioIndicato with the drawn territory as an exact
    /// string. First it shows the drawn territory's highlight, child 0 of the map child with that
    /// name, whatever the answer.
    /// </summary>
    public void verifica(string territorioIndicato)
    {
        //Mostra la presenza anche della nazione/regione/continente non cliccato/a
        //Legge che classe deve controllare

        if (classe == "I")
        {
            for (int i =0;i < Italia.Count;i++)
            {
                if(territorio == italia.transform.GetChild(i).name)
                {
                    italia.transform.GetChild(i).GetChild(0).GetComponent<SpriteRenderer>().enabled = true;
                    break;
                }
            }
        }
        else if (classe == "II")
        {
            for (int i = 0; i < NazioniEuropee.Count; i++)
            {
                if (territorio == nazioniEuropee.transform.GetChild(i).name)
                {
                    nazioniEuropee.transform.GetChild(i).GetChild(0).GetComponent<SpriteRenderer>().enabled = true;
                    break;
                }
            }
        }
        else
        {
            for (int i = 0; i < Continenti.Count; i++)
            {
                if (territorio == continenti.transform.GetChild(i).name)
                {
                    continenti.transform.GetChild(i).GetChild(0).GetComponent<SpriteRenderer>().enabled = true;
                    break;
                }
            }
        }

        
        // The hint animation is reversed only if it is not already reversed, that is, when the
        // hint was not used this round.
        if(prompt && animazioneSuggerimento["ApparizioneSuggerimento"].speed != -1)
        {
            animazioneSuggerimento["ApparizioneSuggerimento"].speed = -1;
            animazioneSuggerimento["ApparizioneSuggerimento"].time = animazioneSuggerimento["ApparizioneSuggerimento"].length;
            animazioneSuggerimento.Play();
        }

        //Si passa al territorio successivo
        if (territorio == territorioIndicato)
        {
            // Correct answer: counts it, shows and starts the confetti on pin child 1 and hides
            // the pin sprite. Run stops the emission 1.5 s later.
            GetComponent<AudioSource>().clip = Resources.Load<AudioClip>("Audio/Corretto");
            corretti++;
            
            //Abilita i coriandoli da quello verde
            pin.transform.GetChild(1).gameObject.SetActive(true); //Recupera il child 1
            var particolari = pin.transform.GetChild(1).GetComponent<ParticleSystem>().emission;
            particolari.enabled = true;

            //Ci toglie il pin
            pin.GetComponent<SpriteRenderer>().enabled = false;
        }
        else
        {
            // Wrong answer: hides the pin sprite and shows the cross on child 2, which Run hides
            // when it resets the pin.
            GetComponent<AudioSource>().clip = Resources.Load<AudioClip>("Audio/Errato");
            //Ci toglie il pin
            pin.GetComponent<SpriteRenderer>().enabled = false;

            //Abilita il child dalla croce
            pin.transform.GetChild(2).gameObject.SetActive(true);
            errati++;
        }
        GetComponent<AudioSource>().Play();
        // Run updates the cloud with the next territory at once, but its delays keep this feedback
        // on screen for 2 s before the reset.
        StartCoroutine(Run());
    }
}
