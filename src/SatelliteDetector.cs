/*
 * A draggable satellite that bobs gently at its start position. While dragged, it changes its
 * sound's pitch with the distance to the nearest item matching `target`'s sprite in the active
 * grid. When released, it glides back and resumes bobbing.
 */
using UnityEngine;

public class SatelliteDetector : MonoBehaviour
{
    private Vector2 posizioneiniziale;

    public GameObject target;

    private bool attivo;

    public GameObject[] step;

    public float distanza;

    private float valore;

    private void Start()
    {
        posizioneiniziale = transform.position;
        // `Random.Range` with integer bounds returns a whole number from 0 to 89. This only
        // offsets the starting phase of the sine bob.
        valore = Random.Range(0, 90);
        StartCoroutine("PromptVisivo");
    }

    /// <summary>
    /// Cycles three satellite frames every half second for as long as the object lives.
    /// </summary>
    private System.Collections.IEnumerator PromptVisivo()
    {
        while (true)
        {
            GetComponent<SpriteRenderer>().sprite =
                Resources.Load<Sprite>("Immagini/Training/Alieni e dolcetti/Satellite0");
            yield return new WaitForSeconds(0.5f);
            GetComponent<SpriteRenderer>().sprite =
                Resources.Load<Sprite>("Immagini/Training/Alieni e dolcetti/Satellite1");
            yield return new WaitForSeconds(0.5f);
            GetComponent<SpriteRenderer>().sprite =
                Resources.Load<Sprite>("Immagini/Training/Alieni e dolcetti/Satellite2");
            yield return new WaitForSeconds(0.5f);
        }
    }

    private void OnMouseDown()
    {
        attivo = true;
        GetComponent<AudioSource>().Play();
    }

    private void Update()
    {
        if (!attivo)
        {
            // Each frame moves a fraction `deltaTime * 5` of the remaining way back, easing toward
            // the start position.
            transform.position = Vector2.Lerp(transform.position, posizioneiniziale, Time.deltaTime * 5);
            GetComponent<SpriteRenderer>().sortingOrder = 3;
        }

        // Vertical position is clamped to ±4.2 world units both while dragging and while
        // returning.
        if (transform.position.y > 4.2f)
            transform.position = new Vector2(transform.position.x, 4.2f);
        else if (transform.position.y < -4.2f) transform.position = new Vector2(transform.position.x, -4.2f);

        // The bob amplitude is 1/25 = 0.04, below the 0.1 threshold, so once bobbing starts the
        // satellite stays in this state.
        if (!attivo && Vector2.Distance(transform.position, posizioneiniziale) < 0.1f)
        {
            transform.position = new Vector2(posizioneiniziale.x, posizioneiniziale.y + Mathf.Sin(valore) / 25);
            valore += Time.deltaTime * 5;
        }
    }

    /// <summary>
    /// Follows the pointer at depth 10 and drawn above other sprites, then measures distance from a
    /// point offset (-0.5, +0.5) from its centre to each matching item.
    /// </summary>
    private void OnMouseDrag()
    {
        GetComponent<SpriteRenderer>().sortingOrder = 5;
        var mousePosition = new Vector3(Input.mousePosition.x, Input.mousePosition.y, 10);
        transform.position = Camera.main.ScreenToWorldPoint(mousePosition);
        distanza = 0;
        // Only the first active grid among the first four is searched; the `break` stops after it.
        for (var i = 0; i < 4; i++)
            if (step[i].activeSelf)
            {
                for (var j = 0; j < step[i].transform.childCount; j++)
                    if (step[i].transform.GetChild(j).GetComponent<SpriteRenderer>().sprite != null &&
                        step[i].transform.GetChild(j).GetComponent<SpriteRenderer>().sprite.name ==
                        target.GetComponent<SpriteRenderer>().sprite.name)
                    {
                        // Zero marks "no distance yet", so the first match sets it and later
                        // matches keep the smaller value.
                        if (distanza == 0)
                        {
                            distanza = Vector2.Distance(new Vector2(transform.position.x - 0.5f, transform.position.y + 0.5f),
                                step[i].transform.GetChild(j).transform.position);
                        }
                        else if (distanza > Vector2.Distance(new Vector2(transform.position.x - 0.5f, transform.position.y + 0.5f),
                                     step[i].transform.GetChild(j).transform.position))
                        {
                            distanza = Vector2.Distance(new Vector2(transform.position.x - 0.5f, transform.position.y + 0.5f),
                                step[i].transform.GetChild(j).transform.position);
                        }
                    }

                break;
            }

        // Closer means higher pitch, e.g. a distance of 5 gives 1.5 - 0.5 = 1.0. With no match,
        // distance stays 0 and the pitch is 1.5.
        GetComponent<AudioSource>().pitch = 1.5f - distanza / 10;
    }

    private void OnMouseUp()
    {
        GetComponent<AudioSource>().Stop();
        attivo = false;
    }
}
