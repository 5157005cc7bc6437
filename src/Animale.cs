/*
 * Drives one draggable animal in a sorting exercise: it bobs at home, follows the pointer while
 * dragged and glides back when released away from both boxes. Coming within 3 units of a box locks
 * it, reports the result through the manager's Corretto or Errato, animates it into that box and
 * hides it. Update, the mouse handlers and both coroutines share the flags attivo, riposiziona,
 * trascina and posizionato, which decide whether Update bobs, returns or leaves the position
 * alone. After a drop the component disables itself, and the manager's Run enables it again, so
 * OnEnable resets the motion for each new animal.
 */
using System.Collections;
using UnityEngine;

public class Animale : MonoBehaviour
{
	public Animation animazioneSuggerimento;
	public GameObject gestore;
	public GameObject scatolaSx;
	public GameObject scatolaDx;
	private Vector2 posizioneiniziale;
	private bool attivo;
	/// <summary>
	/// Set on the first drag frame and cleared once home again, so bobbing waits for the return
	/// glide to end.
	/// </summary>
	private bool riposiziona;
	private bool trascina;
	private bool posizionato;
	private float valore;
	private float speed;
	public GameObject nuvoletta;

	
	// All'inizializzazione dell'oggetto
	void OnEnable()
	{
		speed = valore = 0f;
		posizioneiniziale = new Vector2(0f, 1f);
		posizionato = false;
		riposiziona = false;
	}

	
	// Aggiorna il frame corrente
	void Update()
	{
		// These caps keep the animal in a vertical band and cut the 1.5 press scale to 1.2 from
		// the next frame.
		if (transform.localScale.x > 1.2f)
			transform.localScale = new Vector2(1.2f, 1.2f);
		if (transform.position.y > 4.1f)
			transform.position = new Vector2(transform.position.x, 4.1f);
		if (transform.position.y < -4.1f)
			transform.position = new Vector2(transform.position.x, -4.1f);

		if (!attivo && riposiziona && !posizionato)
		{
			// A factor of 5·deltaTime closes a fixed share of the gap each frame, about 8% at 60
			// fps, so the glide slows near home until the 0.01 threshold ends it.
			transform.position = Vector2.Lerp(transform.position, posizioneiniziale, Time.deltaTime * 5f);
			if (Vector2.Distance(transform.position, posizioneiniziale) < 0.01f)
			{
				riposiziona = false;
				GetComponent<SpriteRenderer>().sortingOrder = 1;
				GetComponent<TrailRenderer>().enabled = false;
			}
		}

		if (!attivo && !riposiziona)
        {
			// Height swings between 0.9 and 1.1; speed grows by 5 per second up to 5, so after a
			// release the bob starts still and reaches full pace in about a second.
			transform.position = new Vector2(posizioneiniziale.x, 1f + Mathf.Sin(valore) / 10f);
			valore += Time.deltaTime * speed;
			if (speed < 5f)
				speed += Time.deltaTime * 5f;
        }
	}

	
	// Al tocco del mouse sopra l'animale
    void OnMouseDown()
    {
		trascina = true;
		GetComponent<TrailRenderer>().enabled = true;
		transform.localScale = new Vector2(1.5f, 1.5f);
		GetComponent<AudioSource>().Play();
	}
    
	
	// Al movimento del mouse sopra l'animale
    void OnMouseDrag()
    {
        if (trascina)
		{
			if (!attivo)
				attivo = riposiziona = true;
			Vector3 mouse = new Vector3(Input.mousePosition.x, Input.mousePosition.y, 10.0f);
			transform.position = Camera.main.ScreenToWorldPoint(mouse);
			GetComponent<TrailRenderer>().sortingOrder = 4;
			GetComponent<SpriteRenderer>().sortingOrder = 5;

			// The box test runs on every drag frame, so the animal snaps in as soon as it is
			// within 3 units, before release; the left box wins if both are in range.
			if (Vector2.Distance(transform.position, scatolaSx.transform.position) < 3f)
            {
				nuvoletta.GetComponent<Animation>().Stop();
				nuvoletta.GetComponent<SpriteRenderer>().enabled = false;
				nuvoletta.transform.GetChild(0).GetComponent<SpriteRenderer>().enabled = false;
				nuvoletta.transform.GetChild(1).GetComponent<SpriteRenderer>().enabled = false;
				GetComponent<CircleCollider2D>().enabled = false;
				attivo = trascina = false;
				posizionato = true;
				StartCoroutine("WaitSx");
			}
			else if (Vector2.Distance(transform.position, scatolaDx.transform.position) < 3f)
			{
				nuvoletta.GetComponent<Animation>().Stop();
				nuvoletta.GetComponent<SpriteRenderer>().enabled = false;
				nuvoletta.transform.GetChild(0).GetComponent<SpriteRenderer>().enabled = false;
				nuvoletta.transform.GetChild(1).GetComponent<SpriteRenderer>().enabled = false;
				GetComponent<CircleCollider2D>().enabled = false;
				attivo = trascina = false;
				posizionato = true;
				StartCoroutine("WaitDx");
			}
		}
	}

	
    IEnumerator WaitSx()
    {
		// A speed of -1 means the hint has already been played backwards to hide it, so it is
		// reversed only once.
		if (gestore.GetComponent<GestoreClassificaGliAnimali>().prompt && animazioneSuggerimento["ApparizioneSuggerimento"].speed != -1f)
        {
			animazioneSuggerimento["ApparizioneSuggerimento"].speed = -1f;
			animazioneSuggerimento["ApparizioneSuggerimento"].time = animazioneSuggerimento["ApparizioneSuggerimento"].length;
			animazioneSuggerimento.Play();
		}

		// && binds tighter than ||, so each sprite-name character is tested only under its own
		// classification: index 0 for the first, 1 for the second, 2 for the third.
		if (GetComponent<SpriteRenderer>().sprite.name[0] == 'V' && gestore.GetComponent<GestoreClassificaGliAnimali>().classificazione == "Vertebrati - Invertebrati" ||
			GetComponent<SpriteRenderer>().sprite.name[1] == 'P' && gestore.GetComponent<GestoreClassificaGliAnimali>().classificazione == "Polmoni - Branchie" ||
			GetComponent<SpriteRenderer>().sprite.name[2] == 'M' && gestore.GetComponent<GestoreClassificaGliAnimali>().classificazione == "Mammiferi - Ovipari")
			gestore.GetComponent<GestoreClassificaGliAnimali>().Corretto();
		else
			gestore.GetComponent<GestoreClassificaGliAnimali>().Errato();
		// Moves at 30 units per second toward the left box, easing the scale to 1, until within
		// 0.1.
		while (Vector2.Distance(transform.position, new Vector2(-6.3f, -1.5f)) > 0.1f)
        {
			transform.position = Vector2.MoveTowards(transform.position, new Vector2(-6.3f, -1.5f), Time.deltaTime * 30f);
			transform.localScale = Vector2.Lerp(transform.localScale, new Vector2(1f, 1f), Time.deltaTime * 10f);
			yield return new WaitForSeconds(0.01f);
		}
		GetComponent<TrailRenderer>().sortingOrder = 1;
		GetComponent<SpriteRenderer>().sortingOrder = 2;
		GetComponent<Animation>().Play("AnimazioneContenitoreSx");
		yield return new WaitForSeconds(0.5f);
		GetComponent<TrailRenderer>().enabled = false;
		transform.localScale = Vector3.zero;
		transform.position = posizioneiniziale;
		attivo = trascina = false;
		// Starting the manager's Run begins the next round; disabling this component then stops
		// Update until Run enables it.
		gestore.GetComponent<GestoreClassificaGliAnimali>().StartCoroutine("Run", gameObject);
		enabled = false;
	}

	
	IEnumerator WaitDx()
    {
		if (gestore.GetComponent<GestoreClassificaGliAnimali>().prompt && animazioneSuggerimento["ApparizioneSuggerimento"].speed != -1f)
		{
			animazioneSuggerimento["ApparizioneSuggerimento"].speed = -1f;
			animazioneSuggerimento["ApparizioneSuggerimento"].time = animazioneSuggerimento["ApparizioneSuggerimento"].length;
			animazioneSuggerimento.Play();
		}

		// Mirror of WaitSx: 'I', 'B' and 'O' at the same indexes count as correct for the right
		// box, whose point is (6.3, -1.5).
		if (GetComponent<SpriteRenderer>().sprite.name[0] == 'I' && gestore.GetComponent<GestoreClassificaGliAnimali>().classificazione == "Vertebrati - Invertebrati" ||
			GetComponent<SpriteRenderer>().sprite.name[1] == 'B' && gestore.GetComponent<GestoreClassificaGliAnimali>().classificazione == "Polmoni - Branchie" ||
			GetComponent<SpriteRenderer>().sprite.name[2] == 'O' && gestore.GetComponent<GestoreClassificaGliAnimali>().classificazione == "Mammiferi - Ovipari")
			gestore.GetComponent<GestoreClassificaGliAnimali>().Corretto();
		else
			gestore.GetComponent<GestoreClassificaGliAnimali>().Errato();
		while (Vector2.Distance(transform.position, new Vector2(6.3f, -1.5f)) > 0.1f)
		{
			transform.position = Vector2.MoveTowards(transform.position, new Vector2(6.3f, -1.5f), Time.deltaTime * 30f);
			transform.localScale = Vector2.Lerp(transform.localScale, new Vector2(1f, 1f), Time.deltaTime * 10f);
			yield return new WaitForSeconds(0.01f);
		}
		GetComponent<TrailRenderer>().sortingOrder = 1;
		GetComponent<SpriteRenderer>().sortingOrder = 2;
		GetComponent<Animation>().Play("AnimazioneContenitoreDx");
		yield return new WaitForSeconds(0.5f);
		GetComponent<TrailRenderer>().enabled = false;
		transform.localScale = Vector3.zero;
		transform.position = posizioneiniziale;
		attivo = trascina = false;
		gestore.GetComponent<GestoreClassificaGliAnimali>().StartCoroutine("Run", gameObject);
		enabled = false;
	}
    
	
	// Al termine del tocco del mouse sopra l'animale
	void OnMouseUp()
    {
		// Only a release outside both boxes gets here; with attivo cleared and riposiziona still
		// set from the drag, Update glides the animal home, then restarts the bob from zero.
		if (trascina)
		{
			transform.localScale = new Vector2(1f, 1f);
			valore = speed = 0f;
			attivo = false;
			GetComponent<AudioSource>().Play();
			trascina = false;
		}
    }
}
