/*
 * Lets the player drag a pin onto territory objects and reports where it lands. OnMouseDown starts
 * the drag, OnMouseDrag moves and pulses the pin, and OnMouseUp reads the territory name that the
 * Indicatore on child 0 recorded through its collider. A non-empty name goes to verifica on the
 * GestoreRiconosciITerritori of gestore. An empty one sends the pin back, and Update moves it to
 * the position captured in OnEnable once attivo is false and riposiziona is true.
 */
using UnityEngine;

public class Pin : MonoBehaviour
{
    public GameObject gestore;
    public Vector2 posizioneiniziale;
    public bool attivo, riposiziona, trascina, posizionato;
    /// <summary>
    /// Phase of the pulsing scale during a drag; it is reset on each press and grows by 10 per
    /// second.
    /// </summary>
    float valore;
    public string territorio;
    public GameObject nuvoletta;
    void OnEnable()
    {
        posizioneiniziale = transform.position;
        posizionato = false;
    }

    // Update is called once per frame
    void Update()
    {
        // Only the top edge is clamped, at a y of 4.
        if(transform.position.y > 4f)
        {
            transform.position = new Vector2(transform.position.x, 4f);
        }
        // Return after a failed drop: moves at 50 units per second and eases the scale to 1.
        // Within 0.1 units it restores full opacity, the BoxCollider2D and nuvoletta, and hides
        // child 4.
        if (!attivo && riposiziona && !posizionato)
        {
            transform.position = Vector2.MoveTowards(transform.position, posizioneiniziale, Time.deltaTime * 50f);
            transform.localScale = Vector3.Lerp(transform.localScale, new Vector3(1f, 1f, 1f), Time.deltaTime * 10f);
            if (Vector2.Distance(transform.position, posizioneiniziale) < 0.1f)
            {
                transform.localScale = new Vector3(1f, 1f, 1f);
                GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 1f);
                GetComponent<BoxCollider2D>().enabled = true;
                nuvoletta.gameObject.SetActive(true);
                transform.GetChild(4).gameObject.SetActive(false);
                transform.position = posizioneiniziale;
                riposiziona = false;
                if (territorio == "")
                {
                    
                    transform.localScale = new Vector3(1f, 1f, 1f);
                    GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 1f);                   
                    nuvoletta.SetActive(true); 
                }
            }
        }
    }

    private void OnMouseDown()
    {
        valore = 0f;
        trascina = true;
        nuvoletta.SetActive(false);
        // Child 3 is visible only while the pin is held; OnMouseUp hides it.
        transform.GetChild(3).gameObject.SetActive(true);
        gestore.GetComponent<AudioSource>().clip= Resources.Load<AudioClip>("Audio/DisciplineScolastiche/Geografia/Riconosci i territori/Raccolta");
        gestore.GetComponent<AudioSource>().Play();
        // The collider on child 0, which carries the Indicatore, is enabled only between press and
        // release, so only contacts made during the drag are recorded.
        transform.GetChild(0).GetComponent<CircleCollider2D>().enabled = true;
    }

    private void OnMouseDrag()
    {
        if (trascina)
        {
            valore += Time.deltaTime * 10;
            if (!attivo)
            {
                attivo = true;
                riposiziona = true;
            }

            // Offsets the pin 100 screen pixels above the cursor.
            var mouseposition = new Vector3(Input.mousePosition.x, Input.mousePosition.y + 100, 10f);
            transform.position = Camera.main.ScreenToWorldPoint(mouseposition);
            // sin runs from -1 to 1, so the scale pulses between 1.1 and 1.2; with valore growing
            // by 10 per second, one cycle takes about 0.63 s.
            transform.localScale = new Vector3((Mathf.Sin(valore) + 1) * 0.05f + 1.1f , (Mathf.Sin(valore) + 1) * 0.05f + 1.1f, 1);
        }
    }

    private void OnMouseUp()
    {
        GetComponent<BoxCollider2D>().enabled = false;
        // The name is read before the collider on child 0 is disabled; an empty string means the
        // Indicatore holds no current territory.
        territorio = gameObject.transform.GetChild(0).GetComponent<Indicatore>().territorio;
        transform.GetChild(3).gameObject.SetActive(false);
        transform.GetChild(0).GetComponent<CircleCollider2D>().enabled = false;
        // On a hit, attivo stays true, so Update never moves the pin back.
        if (territorio != "")
        {
            transform.GetChild(0).GetChild(0).gameObject.SetActive(false);
            gestore.GetComponent<GestoreRiconosciITerritori>().verifica(territorio);
            
        }
        else
        {
            // Clearing attivo while riposiziona is still true hands the pin to the return in
            // Update; meanwhile it shows at half opacity with child 4 visible.
            attivo = false;
            GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0.5f);
            transform.GetChild(4).gameObject.SetActive(true);
            gestore.GetComponent<AudioSource>().clip= Resources.Load<AudioClip>("Audio/DisciplineScolastiche/Geografia/Riconosci i territori/Speed");
            gestore.GetComponent<AudioSource>().Play();


        }
    }
    }
