/*
 * Makes a math symbol draggable with the mouse toward a fixed point. Releasing it elsewhere lets
 * Update ease it back to its start position, where it bobs. Reaching within 1.5 units of the point
 * ends the drag and passes the symbol to the manager's LoadRun coroutine. A press while the
 * manager's onset flag is set records a timing value.
 */
using UnityEngine;
using UnityEngine.Rendering;

public class SimboloMatematico : MonoBehaviour
{
    public GameObject gestore;
    public Vector2 posizioneiniziale;
    bool attivo;
    bool riposiziona;
    bool trascina;
    bool posizionato;
    float valore;
    
    private void OnEnable()
    {
        posizioneiniziale = transform.position;
        posizionato = false;
    }

    void Update()
    {
        // Vertical position is kept within -4.3 to 4.2 world units, even while dragging.
        if (transform.position.y > 4.2f)
        {
            transform.position = new Vector2(transform.position.x, 4.2f);
        }
        
        if (transform.position.y < -4.3f)
        {
            transform.position = new Vector2(transform.position.x, -4.3f);
        }
        
        if(attivo == false && riposiziona == true && posizionato == false)
        {
            // Each frame closes a share of the gap set by deltaTime × 5. Once within 0.01, the
            // return ends and the sorting group turned on during the drag is switched off.
            transform.position = Vector2.Lerp(transform.position, posizioneiniziale, Time.deltaTime * 5);
            if (Vector2.Distance(transform.position, posizioneiniziale) < 0.01f)
            {
                GetComponent<SortingGroup>().enabled = false;
                riposiziona = false;
            }
        }
        
        if(attivo == false && Vector2.Distance(transform.position, posizioneiniziale) < 0.1f && riposiziona == false)
        {
            // Idle bob with amplitude 1/25 = 0.04 units, so the symbol stays inside the 0.1
            // distance that keeps this branch running.
            transform.position = new Vector2(posizioneiniziale.x, posizioneiniziale.y + Mathf.Sin(valore) / 25);
            valore += Time.deltaTime * 5;
        }
    }

    private void OnMouseDown()
    {
        if (gestore.GetComponent<GestoreNumeri>().onsetattivo == true)
        {
            gestore.GetComponent<GestoreNumeri>().onsetattivo = false;
            // The onset value times 1000, truncated to int, so 1.2345 becomes 1234. Clearing the
            // flag first means later presses add nothing until it is set again.
            gestore.GetComponent<GestoreNumeri>().listaOnset.Add((int)(gestore.GetComponent<GestoreNumeri>().onset * 1000));
        }
        
        trascina = true;
        GetComponent<TrailRenderer>().enabled = true;
    }

    void OnMouseDrag()
    {
        if (trascina)
        {
            if (!attivo)
            {
                attivo = true;
                riposiziona = true;
            }

            Vector3 nextMousePos = new Vector3(Input.mousePosition.x, Input.mousePosition.y, 10f);
            transform.position = Camera.main.ScreenToWorldPoint(nextMousePos);
            GetComponent<SortingGroup>().enabled = true;
            
            // Target point (-2.03, 0.74). Setting posizionato stops Update from pulling the symbol
            // back.
            if (Vector2.Distance(transform.position, new Vector2(-2.03f, 0.74f)) < 1.5f)
            {
                GetComponent<TrailRenderer>().enabled = false;
                attivo = false;
                trascina = false;
                posizionato = true;
                gestore.GetComponent<GestoreNumeri>().StartCoroutine("LoadRun", gameObject);
            }
        }
    }

    private void OnMouseUp()
    {
        GetComponent<TrailRenderer>().enabled = false;
        attivo = false;
    }
}
