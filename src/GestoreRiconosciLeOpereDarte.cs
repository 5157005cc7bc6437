/*
 * Runs a quiz where each artwork image must be matched to one of three floors, each floor labelled
 * with an art period. Awake reads the settings JSON from the "JsonParametri(Clone)" Text object,
 * labels the floors and builds a shuffled queue with at least one work per floor and at most
 * three. It then starts Run, which shows the front work and removes it from the queue. verifica
 * scores an answer, and AttivaSuggerimento shuts a wrong floor's shutter; Run reopens it when the
 * next work is shown. Once the queue is empty, Run stores the score and loads the parameters
 * scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.Rendering;
using UnityEngine.SceneManagement;
using System;
using UnityEngine.UI;
using System.Linq;
using UnityEngine.Windows;
using Newtonsoft.Json.Linq;

public class GestoreRiconosciLeOpereDarte : MonoBehaviour
{
    string epoche;
    public GameObject popUpRiprova, caricamento, Opera;
    public Scurisci scurisci;
    /// <summary>
    /// opere starts as the number of works requested, then counts how many works still have to be
    /// drawn; pianoGiusto is the floor index (0 to 2) of the work on display.
    /// </summary>
    int opere, corretti, errati, pianoGiusto;
    float onset, treazione;
    bool prompt, suggerimentoRichiesto=false;
    public Animation animazioneSuggerimento;
    public Animation piattaforma;
    public Animation[] serrande;
    public TextMesh[] epoca;
    /// <summary>
    /// These are assigned the inspector lists themselves, so removing a sprite from them also
    /// removes it from the matching serialized list.
    /// </summary>
    List<Sprite> opere1, opere2, opere3;
    public SpriteRenderer immagineOpera;
    public TextMeshPro insegnaOpera;
    public List<Sprite> primo, secondo, terzo, quarto, quinto, sesto, settimo, ottavo, nono, decimo, undicesimo, dodicesimo, tredicesimo;
    List<StrutturaOpere> Opere, tutteLeOpere;
    /// <summary>
    /// -1 means no shutter is closed; otherwise it holds the floor whose shutter the hint closed.
    /// </summary>
    public int pianoChiuso = -1;
    //Inizializzazione parametri
    void Awake()
    {
        // Any aspect ratio below 1.4, for example 4:3 = 1.33, gets a larger orthographic size and
        // a wider field of view on the same camera.
        if ((float)Screen.width / (float)Screen.height < 1.4f)
                Camera.main.orthographicSize = 6f;

        if ((float)Screen.width / (float)Screen.height < 1.4f)
            Camera.main.fieldOfView = 63f;
        //Salvataggio punteggi e uscita
        popUpRiprova.transform.GetChild(0).GetChild(1).GetComponent<Button>().onClick.AddListener(() =>
        {
            // Leaving early saves the score so far in the form correct/answered, e.g. 4 right and
            // 2 wrong gives "4/6".
            GestoreRiconosciLeOpereDarteParametri.risultati = "Esercizi corretti: " + corretti.ToString() + "/" + (corretti + errati).ToString();
            SceneManager.LoadScene("RiconosciLeOpereDarteParametri");
        });
        JObject gestore;
        gestore = JObject.Parse(GameObject.Find("JsonParametri(Clone)").GetComponent<Text>().text);
        prompt = gestore["prompt"].ToString() == "1";
        opere = int.Parse(gestore["opere"].ToString());
        epoche = gestore["epoca"].ToString();
        for (int i=0; i<3; i++)
        {
            // Periods given as centuries start with an apostrophe and get "ARTE DEL", e.g. "'500"
            // becomes "ARTE DEL\n'500", while "Greca" becomes "ARTE\nGRECA".
            if (epoche.Split(", ")[i][0] != '\'')
                epoca[i].text = "ARTE\n" + epoche.Split(", ")[i].ToUpper();
            else
                epoca[i].text = "ARTE DEL\n" + epoche.Split(", ")[i].ToUpper();
        }
        // The three switches map each period name to its sprite list. Index 1 goes to floor 1,
        // index 2 to floor 2 and index 0 to floor 0.
        switch (epoche.Split(", ")[1])
        {
            case "'400":
                opere2 = primo;
                break;
            case "'500":
                opere2 = secondo;
                break;
            case "'600":
                opere2 = terzo;
                break;
            case "'700":
                opere2 = quarto;
                break;
            case "'800":
                opere2 = quinto;
                break;
            case "'900":
                opere2 = sesto;
                break;
            case "Contemporanea":
                opere2 = settimo;
                break;
            case "Etrusca":
                opere2 = ottavo;
                break;
            case "Greca":
                opere2 = nono;
                break;
            case "Medievale":
                opere2 = decimo;
                break;
            case "Mesopotamica":
                opere2 = undicesimo;
                break;
            case "Preistorica":
                opere2 = dodicesimo;
                break;
            case "Romana":
                opere2 = tredicesimo;
                break;
        }
        switch (epoche.Split(", ")[2])
        {
            case "'400":
                opere3 = primo;
                break;
            case "'500":
                opere3 = secondo;
                break;
            case "'600":
                opere3 = terzo;
                break;
            case "'700":
                opere3 = quarto;
                break;
            case "'800":
                opere3 = quinto;
                break;
            case "'900":
                opere3 = sesto;
                break;
            case "Contemporanea":
                opere3 = settimo;
                break;
            case "Etrusca":
                opere3 = ottavo;
                break;
            case "Greca":
                opere3 = nono;
                break;
            case "Medievale":
                opere3 = decimo;
                break;
            case "Mesopotamica":
                opere3 = undicesimo;
                break;
            case "Preistorica":
                opere3 = dodicesimo;
                break;
            case "Romana":
                opere3 = tredicesimo;
                break;
        }
        switch (epoche.Split(", ")[0])
        {
            case "'400":
                opere1 = primo;
                break;
            case "'500":
                opere1 = secondo;
                break;
            case "'600":
                opere1 = terzo;
                break;
            case "'700":
                opere1 = quarto;
                break;
            case "'800":
                opere1 = quinto;
                break;
            case "'900":
                opere1 = sesto;
                break;
            case "Contemporanea":
                opere1 = settimo;
                break;
            case "Etrusca":
                opere1 = ottavo;
                break;
            case "Greca":
                opere1 = nono;
                break;
            case "Medievale":
                opere1 = decimo;
                break;
            case "Mesopotamica":
                opere1 = undicesimo;
                break;
            case "Preistorica":
                opere1 = dodicesimo;
                break;
            case "Romana":
                opere1 = tredicesimo;
                break;
        }
        Opere = new List<StrutturaOpere>(opere);
        //logica
        int random=UnityEngine.Random.Range(0, opere1.Count);
        Opere.Add(new StrutturaOpere { immagine = opere1[random], piano = 0});
        opere1.Remove(opere1[random]);
        random = UnityEngine.Random.Range(0, opere2.Count);
        Opere.Add(new StrutturaOpere { immagine = opere2[random], piano = 1 });
        opere2.Remove(opere2[random]);
        random = UnityEngine.Random.Range(0, opere3.Count);
        Opere.Add(new StrutturaOpere { immagine = opere3[random], piano = 2 });
        opere3.Remove(opere3[random]);
        opere -= 3;
        tutteLeOpere = new List<StrutturaOpere>();
        if (opere > 0)
        {
            // The pool holds every remaining work tagged with its floor, so it can be sampled
            // uniformly across floors.
            for (int i = 0; i < opere1.Count; i++)
                tutteLeOpere.Add(new StrutturaOpere { immagine = opere1[i], piano = 0 });
            for (int i = 0; i < opere2.Count; i++)
                tutteLeOpere.Add(new StrutturaOpere { immagine = opere2[i], piano = 1 });
            for (int i = 0; i < opere3.Count; i++)
                tutteLeOpere.Add(new StrutturaOpere { immagine = opere3[i], piano = 2 });
            // A candidate whose floor already has three works in the queue is discarded from the
            // pool without counting. Only accepted works decrease opere.
            while (opere > 0)
            {
                random = UnityEngine.Random.Range(0, tutteLeOpere.Count);
                if(Opere.FindAll(x => x.piano == tutteLeOpere[random].piano).Count==3)
                    tutteLeOpere.Remove(tutteLeOpere[random]);
                else
                {
                    Opere.Add(tutteLeOpere[random]);
                    tutteLeOpere.Remove(tutteLeOpere[random]);
                    opere--;
                }
            }
        }
        // The first three entries are always floors 0, 1, 2 in order, so the queue is shuffled to
        // hide that pattern.
        Shuffle(Opere);
        StartCoroutine(Run());
    }
    //Metodo per il suggerimento
    public void AttivaSuggerimento()
    {
        //Apparizione cartello
        animazioneSuggerimento["ApparizioneSuggerimento"].speed = -1;
        // Setting speed to -1 and time to the clip length plays the sign animation backwards from
        // its end.
        animazioneSuggerimento["ApparizioneSuggerimento"].time = animazioneSuggerimento["ApparizioneSuggerimento"].length;
        animazioneSuggerimento.Play();
        //Scurisco un piano sbagliato
        var l = new List<int>();
        // After the correct floor is removed, two wrong floors remain, and Range(0, 2) picks index
        // 0 or 1. For example, if pianoGiusto is 1, the list is [0, 2].
        l.Add(0); l.Add(1); l.Add(2);
        l.Remove(pianoGiusto);
        pianoChiuso = l[UnityEngine.Random.Range(0, 2)];
        serrande[pianoChiuso]["Serranda"].speed = 1;
        serrande[pianoChiuso].Play();
        // Once a hint has been used, Run no longer brings the sign back for the rest of the
        // session.
        suggerimentoRichiesto = true;
        //Audio
        GetComponent<AudioSource>().clip = Resources.Load<AudioClip>("Audio/DisciplineScolastiche/Arte/RiconosciLeOpereDarte/Serranda");
        GetComponent<AudioSource>().Play();
    }
    //Metodo per mescolare la lista delle opere
    public static void Shuffle<T>(List<T> lista)
    {
        // Fisher–Yates shuffle: each position n, from the last down to 1, is swapped with a random
        // index in 0..n. A list of 3 makes two swaps.
        System.Random rnd = new System.Random();
        int n = lista.Count;
        while (n > 1)
        {
            n--;

            int k = rnd.Next(n + 1);
            T value = lista[k];
            lista[k] = lista[n];
            lista[n] = value;
        }
    }
    //Metodo per l'attesa tra le opere 
    public IEnumerator Run()
    {
        //Chiusura serranda suggerimento
        if (pianoChiuso != -1)
        {
            // The shutter closed by a hint is reopened by playing its clip in reverse from the
            // end, and pianoChiuso is reset to -1.
            serrande[pianoChiuso]["Serranda"].speed = -1;
            serrande[pianoChiuso]["Serranda"].time = serrande[pianoChiuso]["Serranda"].length;
            serrande[pianoChiuso].Play();
            pianoChiuso = -1;
        }
        yield return new WaitForSeconds(1f);
        if (Opere.Count > 0)
        {
            // Scale, rotation and colour are reset because the previous work's object is reused
            // for the next one.
            Opera.transform.localScale = new Vector3(1f,1f,1f);
            Opera.transform.rotation = Quaternion.Euler(0, 0, 0);
            Opera.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1);
            immagineOpera.sprite = Opere[0].immagine;
            insegnaOpera.text = Opere[0].immagine.name.ToUpper();
            float altezza = Opere[0].immagine.bounds.size.y;
            // The image is raised by half its height minus 0.4, so its bottom edge stays at the
            // same level. A sprite 3 units tall is placed at y = 1.1, and the same point is stored
            // as its starting position.
            immagineOpera.transform.localPosition = new Vector2(0, (altezza / 2f) - 0.4f);
            Opera.GetComponent<Opera>().posizioneiniziale = new Vector2(0, (altezza / 2) - 0.4f);
            // The floor is read before the work is removed from the queue, because verifica
            // compares answers against it.
            pianoGiusto = Opere[0].piano;
            Opere.RemoveAt(0);
            piattaforma.GetComponent<Animation>()["Piattaforma"].speed = 1;
            piattaforma.GetComponent<Animation>()["Piattaforma"].time = 0;
            piattaforma.Play();
            // The work's component is enabled only after the platform animation has finished.
            yield return new WaitForSeconds(piattaforma["Piattaforma"].length);
            immagineOpera.transform.GetComponent<Opera>().enabled = true;
            if(prompt && suggerimentoRichiesto == false)
            {
                animazioneSuggerimento["ApparizioneSuggerimento"].speed = 1;
                animazioneSuggerimento["ApparizioneSuggerimento"].time = 0;
                animazioneSuggerimento.Play();
            }
            yield return new WaitForSeconds(0.3f);
        }
        else
        {
            yield return new WaitForSeconds(1f);
            // With the queue empty, the first child of scurisci is hidden and it is activated
            // before the score is saved and the results scene is loaded.
            scurisci.transform.GetChild(0).gameObject.SetActive(false);
            scurisci.Attiva(true);
            GestoreRiconosciLeOpereDarteParametri.risultati = "Esercizi corretti: " + corretti.ToString() + "/" + (corretti+errati).ToString();
            SceneManager.LoadScene("RiconosciLeOpereDarteParametri");
        }
    }
    //Metodo per la verifica di corettezza
    public int verifica(int piano)
    {
        // If the hint sign is not already playing in reverse, any answer hides it.
        if(prompt && animazioneSuggerimento["ApparizioneSuggerimento"].speed != -1)
        {
            animazioneSuggerimento["ApparizioneSuggerimento"].speed = -1;
            animazioneSuggerimento["ApparizioneSuggerimento"].time = animazioneSuggerimento["ApparizioneSuggerimento"].length;
            animazioneSuggerimento.Play();
        }
        // The return value is the correct floor in both branches: the chosen floor when it
        // matches, otherwise pianoGiusto.
        if (piano == pianoGiusto)
        {
            corretti += 1;
            GetComponent<AudioSource>().clip = Resources.Load<AudioClip>("Audio/Corretto");
            GetComponent<AudioSource>().Play();
            return piano;
        }
        else
        {
            errati += 1;
            GetComponent<AudioSource>().clip = Resources.Load<AudioClip>("Audio/Errato");
            GetComponent<AudioSource>().Play();
            return pianoGiusto;
        }
    }
    /// <summary>
    /// Pairs a work's sprite with the floor index (0 to 2) of its period, the same index used for
    /// epoca and serrande.
    /// </summary>
    struct StrutturaOpere
    {
        public Sprite immagine;
        public int piano;
    }
}
