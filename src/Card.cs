/*
 * Lets the mouse drag a card and, on release, snaps it into the nearest of four slots if the drop
 * is close enough to a free one. The slot check reads tags that the manager writes. On a valid
 * drop the card and slot go to the manager's verifica. Otherwise the card glides back to where it
 * stood when enabled.
 */
using UnityEngine;

public class Card : MonoBehaviour
{   
    //----- VARIABILI DA INIZIALIZZARE ----
    public GameObject gestore;

    // ------ VARIABILI PRIVATE -------
    Vector2 posizioneiniziale;

    /// <summary>
    /// OnMouseUp reads indices 0 to 3, so at least four slots must be assigned.
    /// </summary>
    public GameObject[] caselle;

    private bool attivo;

    private bool riposiziona;

    private bool trascina;

    private bool posizionato;

    void OnEnable()
    {
        posizioneiniziale = transform.position;
        posizionato = false;
        riposiziona = false;
    }

    // Update is called once per frame
    void Update()
    {
         //Limitare le carte solo entro il campo giocabile
         if (transform.position.y > 4.1f)
         {
             transform.position = new Vector2(transform.position.x, 4.1f);
         }
         if (transform.position.y < -4.1f)
         {
             transform.position = new Vector2(transform.position.x, -4.1f);
         }

         if (!attivo && riposiziona && !posizionato)
         {
             // Each frame closes deltaTime*10 of the remaining gap (about a sixth at 60 fps), so
             // the card slows as it nears the start. The 0.1 snap ends the approach, which would
             // otherwise never finish, and turns the collider back on.
             transform.position = Vector2.Lerp(transform.position, posizioneiniziale, Time.deltaTime*10);
             if (Vector2.Distance(transform.position, posizioneiniziale) < 0.1f)
             {
                 transform.position = posizioneiniziale;
                 riposiziona = false;
                 GetComponent<BoxCollider2D>().enabled = true;
             }
         }
    }

    void OnMouseDown()
    {
        trascina = true;
        GetComponent<AudioSource>().Play();
    }

    void OnMouseDrag()
    {
        if (trascina)
        {
            if (!attivo)
            {
                attivo = riposiziona = true;
            }

            Vector3 tempVec = new Vector3(Input.mousePosition.x, Input.mousePosition.y, 10);
            transform.position = Camera.main.ScreenToWorldPoint(tempVec);
        }
    }

    void OnMouseUp()
    {

        GetComponent<AudioSource>().Play();

        //individuo la casella corretta
        float distanzaEffettiva = Vector2.Distance(caselle[0].transform.position, gameObject.transform.position);
        // Nearest-slot search seeded with slot 0. For example, distances 2.0, 0.7, 1.5, 0.4 end on
        // slot 3 at 0.4.
        GameObject casella = caselle[0];
        for (int f = 0; f < 4; f++)
        {
            if (Vector2.Distance(caselle[f].transform.position, gameObject.transform.position) < distanzaEffettiva)
            {
                distanzaEffettiva = Vector2.Distance(caselle[f].transform.position, gameObject.transform.position);
                casella = caselle[f];
            }
        }

        //Controllo che sia all'interno della giusta casella
        if (casella.activeSelf && distanzaEffettiva < 1 && casella.tag == "Untagged")
        {   
            // Reached only for an active slot within 1 unit whose tag is still Untagged, so slots
            // the manager tagged Finish or Respawn refuse the drop. Turning the collider off stops
            // further drags of a placed card.
            GetComponent<BoxCollider2D>().enabled = false;
            
            transform.localScale = new Vector2(0.86f, 0.86f);
            transform.position = casella.transform.position;

            gestore.GetComponent<GestoreLaLineaDelTempo>().verifica(gameObject, casella);

            GetComponent<SpriteRenderer>().sortingOrder = 2;
            transform.GetChild(0).GetComponent<TMPro.TextMeshPro>().sortingOrder = 3;
            transform.GetChild(2).GetComponent<TMPro.TextMeshPro>().sortingOrder = 3;
            transform.GetChild(1).GetComponent<SpriteRenderer>().sortingOrder = 3;
        }
        else
        {
            //Torno al punto di partenza
            if (trascina)
            {
                // Clearing attivo while riposiziona is still true makes Update glide the card back
                // to its start.
                attivo = false;
                GetComponent<AudioSource>().Play();
                trascina = false;    
            }
              
        }
    }
}
