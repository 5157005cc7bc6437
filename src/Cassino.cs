/*
 * Makes a piece with text on it that the player drags onto one of the targets of the current step,
 * where it is then judged against that target. Pressing raises and enlarges the piece, dragging
 * moves it with the cursor, and releasing looks for the nearest child of step[item]; item comes
 * from the GestoreRiconosciLeFigure on gestore. A close, still-active target starts animazione. It
 * snaps the piece onto the target, hides the target and calls verifica with whether the target's
 * sprite name equals the piece's TextMesh text. Any other release leaves Update to ease the piece
 * back to the position captured in OnEnable.
 */
using System.Collections;
using UnityEngine;

public class Cassino : MonoBehaviour
{
    public GameObject gestore;
    /// <summary>
    /// Home position, captured on each enable; Update eases the piece back here after a drag ends.
    /// </summary>
    Vector2 posizioneiniziale;
    /// <summary>
    /// attivo marks a drag in progress, riposiziona asks Update to return the piece home once
    /// attivo is cleared, and trascina records that the press began on this piece.
    /// </summary>
    bool attivo, riposiziona, trascina, posizionato;
    /// <summary>
    /// One container per round, picked by the item index of the GestoreRiconosciLeFigure on
    /// gestore; its children are the drop targets.
    /// </summary>
    public GameObject[] step;
    public AudioSource cassino;

    void OnEnable()
    {
        posizioneiniziale = transform.position;
        posizionato = riposiziona = false;
    }

    // Update is called once per frame
    void Update()
    {
        // OnMouseDown sets the scale to 1.5, so this cap makes the held piece show at 1.2 from the
        // next frame on.
        if(transform.localScale.x > 1.2f)
        {
            transform.localScale = new Vector2(1.2f, 1.2f);
        }
        if (transform.position.y > 4.1f)
        {
            transform.position = new Vector2(transform.position.x, 4.1f);
        }
        
        if (transform.position.y < -4.1f)
        {
            transform.position = new Vector2(transform.position.x, -4.1f);
        }
        // The return runs only after a drag has started (riposiziona) and ended (attivo false).
        // Each frame it closes 10 times deltaTime of the remaining gap and snaps once within 0.1
        // units. It then restores the resting sorting orders 2 and 3 and re-enables the collider.
        if (!attivo && riposiziona && !posizionato)
        {
            transform.position = Vector2.Lerp(transform.position, posizioneiniziale, Time.deltaTime * 10f);
            if (Vector2.Distance(transform.position, posizioneiniziale) < 0.1f)
            {
                transform.position = posizioneiniziale;
                transform.GetChild(0).GetComponent<SpriteRenderer>().sortingOrder = 2;
                transform.GetChild(0).GetChild(0).GetComponent<UnityEngine.Rendering.SortingGroup>().sortingOrder = 3;
                riposiziona = false;
                GetComponent<CircleCollider2D>().enabled=true;
            }
        }
    }

    void OnMouseDown()
    {
        // Raising both sorting orders by one draws the held piece above pieces resting at 2 and 3.
        transform.GetChild(0).GetComponent<SpriteRenderer>().sortingOrder = 3;
        transform.GetChild(0).GetChild(0).GetComponent<UnityEngine.Rendering.SortingGroup>().sortingOrder = 4;
        trascina = true;
        
        transform.localScale = new Vector2(1.5f, 1.5f);
        GetComponent<AudioSource>().Play();
    }

    void OnMouseDrag()
    {
        if (trascina)
        {
            if (!attivo)
            {
                // Set on the first drag frame, so Update brings the piece back once attivo is
                // cleared.
                attivo = riposiziona = true;
            }

            // The z of 10 is the distance from the camera at which ScreenToWorldPoint places the
            // point.
            var mouseposition = new Vector3(Input.mousePosition.x, Input.mousePosition.y, 10f);
            transform.position = Camera.main.ScreenToWorldPoint(mouseposition);
        }
    }

    void OnMouseUp()
    {
        // The nearest-target search starts from child 0 and switches only on a strictly smaller
        // distance, so ties keep the earlier child; hidden children are still candidates.
        GameObject step1 = step[gestore.GetComponent<GestoreRiconosciLeFigure>().item];

        float r = Vector2.Distance(step1.transform.GetChild(0).transform.position, gameObject.transform.position);
        GameObject ogg = step1.transform.GetChild(0).gameObject;
        foreach (Transform x in step1.transform)
        {
            if(Vector2.Distance(x.position, gameObject.transform.position) < r)
            {
                r = Vector2.Distance(x.position, gameObject.transform.position);
                ogg = ((Transform)x).gameObject;
            }
        }

        // A drop counts only when the nearest target is active and closer than 0.7 units;
        // otherwise clearing attivo hands the piece to the return in Update.
        if (ogg.activeSelf && r < 0.7f)
        {
            StartCoroutine(animazione(ogg));            
        }
        else
        {
            if (trascina)
            {
                transform.localScale = new Vector2(1f, 1f);
                attivo = false;
                GetComponent<AudioSource>().Play();
                trascina = false;
            }
        }           
    }

    IEnumerator animazione(GameObject oggetto)
    {
        GameObject Step = step[gestore.GetComponent<GestoreRiconosciLeFigure>().item];
        // The collider stays off during the animation so the piece cannot be grabbed; Update
        // re-enables it when the piece is back home.
        GetComponent<CircleCollider2D>().enabled = false;
        // Loops until position and scale are both within 0.1 of the target, stepping about every
        // 0.01 s.
        while (Vector2.Distance(transform.position, oggetto.transform.position) > 0.1f || Vector2.Distance(transform.localScale, new Vector2(1f,1f)) > 0.1f)
        {
            transform.position = Vector2.Lerp(transform.position, oggetto.transform.position, Time.deltaTime * 50f);
            transform.localScale = Vector2.Lerp(transform.localScale, new Vector2(1f, 1f), Time.deltaTime * 30f);
            yield return new WaitForSeconds(.01f);
        }
        cassino.Play();
        GetComponent<Animation>().Play();
        yield return new WaitForSeconds(.5f);                
        // The used target is hidden, so a later drop onto it fails the activeSelf test.
        // riposiziona stays true, so once attivo is cleared Update carries the piece back home.
        oggetto.SetActive(false);
        transform.localScale = new Vector2(1f, 1f);
        attivo = false;
        trascina = false;
        // A case-insensitive comparison of the target sprite's name with the text of this piece's
        // child TextMesh.
        if(oggetto.GetComponent<SpriteRenderer>().sprite.name.ToLower() == GetComponentInChildren<TextMesh>().text.ToLower())
        {
            gestore.GetComponent<GestoreRiconosciLeFigure>().verifica(true);
        }
        else
        {
            // On a miss, every target in the step whose sprite name matches the piece's text turns
            // green for 2 seconds before the negative result is reported.
            foreach (Transform x in Step.transform)
            {
                if (x.GetComponent<SpriteRenderer>().sprite.name.ToLower() == GetComponentInChildren<TextMesh>().text.ToLower())
                {
                    x.GetComponent<SpriteRenderer>().color = Color.green;
                }
            }
            yield return new WaitForSeconds(2f);
            gestore.GetComponent<GestoreRiconosciLeFigure>().verifica(false);
        }
    }
}
