/*
 * Runs the animal classification exercise: Awake reads the session settings and starts the first
 * round, and each pass of Run draws an animal sprite, plays the wizard and magic effects, then
 * enables the animal for dragging. Animale calls Corretto or Errato on each drop and restarts Run,
 * which ends the session once quantità reaches zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Newtonsoft.Json.Linq;

public class GestoreClassificaGliAnimali : MonoBehaviour
{
	/// <summary>
	/// The "classificazione" parameter indexes this array, 0 to 2; Animale and AttivaSuggerimento
	/// compare against these exact strings.
	/// </summary>
	private string[] classificazioni = { "Vertebrati - Invertebrati", "Polmoni - Branchie", "Mammiferi - Ovipari" };
	public string classificazione;
	public SpriteRenderer animale;
	public SpriteRenderer nuvoletta;
	public List<Sprite> animali;
	public List<Sprite> listaNuvolette;
	private List<Sprite> listaAnimali = new List<Sprite>();
	public int quantità;
	public int corretti;
	public int errati;
	public Scurisci scurisci;
	public GameObject maincamera;
	public GameObject popUpRiprova;
	public GameObject caricamento;
	public Animation animazioneSuggerimento;
	public Animation mago;
	public AudioSource corretto;
	public AudioSource errato;
	public AudioSource magia;
	public bool prompt;
	public TextMesh testo1;
	public TextMesh testo2;

	
	// All'inizializzazione dell'oggetto
	private void Awake()
	{
		// Aspect ratios under 1.4, such as 4:3 at 1.33, get a larger view so the scene fits.
		if ((float)Screen.width / Screen.height < 1.4f)
			Camera.main.orthographicSize = 6f;
		if ((float)Screen.width / Screen.height < 1.4f)
			Camera.main.fieldOfView = 63f;

		JObject parametri = JObject.Parse(GameObject.Find("JsonParametri(Clone)").GetComponent<Text>().text);
		animazioneSuggerimento.GetComponent<Button>().onClick.AddListener(() => AttivaSuggerimento());
		// Only "1" turns hints on; splitting "Polmoni - Branchie" on " - " gives the box labels
		// "POLMONI" and "BRANCHIE".
		prompt = parametri["prompt"].ToString() == "1";
		quantità = int.Parse(parametri["quantità"].ToString());
		classificazione = classificazioni[int.Parse(parametri["classificazione"].ToString())];
		testo1.text = classificazione.Split(" - ")[0].ToUpper();
		testo2.text = classificazione.Split(" - ")[1].ToUpper();

		StartCoroutine(Run());
	}

	
	IEnumerator Run()
	{
		if (quantità > 0)
		{
			// Refilling only when empty makes each sprite appear once before any repeats.
			if (listaAnimali.Count == 0)
				foreach (Sprite s in animali)
					listaAnimali.Add(s);
			int n = Random.Range(0, listaAnimali.Count);
			animale.sprite = listaAnimali[n];
			listaAnimali.Remove(animale.sprite);
			mago.Play();
			// The three waits add up to 1.6 s of effects before the collider allows dragging.
			yield return new WaitForSeconds(0.6f);
			magia.Play();
			yield return new WaitForSeconds(0.6f);
			animale.GetComponent<Animation>().Play();
			yield return new WaitForSeconds(0.4f);
			animale.GetComponent<Animale>().enabled = true;
			animale.GetComponent<CircleCollider2D>().enabled = true;
			if (prompt)
            {
				animazioneSuggerimento["ApparizioneSuggerimento"].speed = 1f;
				animazioneSuggerimento["ApparizioneSuggerimento"].time = 0;
				animazioneSuggerimento.Play();
			}
			quantità--;
		}
		else
        {
			scurisci.transform.GetChild(0).gameObject.SetActive(false);
			scurisci.Attiva(true);
			// For example, 4 right and 1 wrong gives "Esercizi corretti: 4/5".
			GestoreClassificaGliAnimaliParametri.risultati = "Esercizi corretti: " + corretti + "/" + (corretti + errati);
			SceneManager.LoadScene("ClassificaGliAnimaliParametri");
			yield return null;
		}
	}

	private void AttivaSuggerimento()
    {
		// Picks hint cloud 0 to 5 from the classification and the animal's letter; a letter
		// matching neither keeps the previous cloud sprite.
		if (classificazione == classificazioni[0])
        {
			if (animale.sprite.name[0] == 'V')
				nuvoletta.sprite = listaNuvolette[0];
			else if (animale.sprite.name[0] == 'I')
				nuvoletta.sprite = listaNuvolette[1];
		}
		else if (classificazione == classificazioni[1])
		{
			if (animale.sprite.name[1] == 'P')
				nuvoletta.sprite = listaNuvolette[2];
			else if (animale.sprite.name[1] == 'B')
				nuvoletta.sprite = listaNuvolette[3];
		}
		else if (classificazione == classificazioni[2])
		{
			if (animale.sprite.name[2] == 'M')
				nuvoletta.sprite = listaNuvolette[4];
			else if (animale.sprite.name[2] == 'O')
				nuvoletta.sprite = listaNuvolette[5];
		}
		nuvoletta.gameObject.GetComponent<Animation>().Play();
		// Playing backwards from the end hides the hint button; speed -1 also tells Animale it is
		// already hidden.
		animazioneSuggerimento["ApparizioneSuggerimento"].speed = -1f;
		animazioneSuggerimento["ApparizioneSuggerimento"].time = animazioneSuggerimento["ApparizioneSuggerimento"].length;
		animazioneSuggerimento.Play();
	}

	public void Corretto()
    {
		corretto.Play();
		corretti++;
	}

	public void Errato()
	{
		errato.Play();
		errati++;
	}
}
