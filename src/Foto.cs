/*
 * Lets the player drag a photo sprite onto free frames. While dragged it follows the cursor, and
 * within 1 unit of a frame named "true" it snaps there, claims the frame by renaming it "false",
 * writes its sprite's number into the manager's ordine at that frame's index and disables its
 * collider. Released elsewhere, Update eases it back to where it was when enabled. The manager
 * held by gestore also supplies the photo count and the placed tally, and the last placement
 * starts its LoadRun coroutine.
 */
using UnityEngine;

public class Foto : MonoBehaviour
{
    public GameObject[] Cornice;
    public GameObject gestore;
    public Vector2 posizioneiniziale;
    public bool posizionato;
    /// <summary>
    /// attivo marks a drag in progress, riposiziona asks Update to glide back after release, and
    /// trascina lets OnMouseDrag act until the photo is placed.
    /// </summary>
    bool attivo;
    bool riposiziona;
    bool trascina;

    private void OnEnable()
    {
        posizioneiniziale = transform.position;
        posizionato = false;
    }

    private void Update()
    {
        if (transform.position.y > 4.2f)
        {
            transform.position = new Vector2(transform.position.x, 4.2f );
        }
        if (transform.position.y < -4.3f)
        {
            transform.position = new Vector2(transform.position.x, -4.3f );
        }

        if (!attivo && riposiziona && !posizionato)
        {
            // Lerping from the current position by deltaTime*5 moves a fixed share of the
            // remaining gap each frame, so the approach slows as it nears; at 60 fps about 8% of
            // the gap is covered per frame.
            transform.position = Vector2.Lerp(transform.position, posizioneiniziale, Time.deltaTime * 5f);
            if(Vector2.Distance(transform.position, posizioneiniziale) < 0.2f && GetComponent<SpriteRenderer>().sortingOrder != 3)
            {
                GetComponent<SpriteRenderer>().sortingOrder = 3;
            }
            if (Vector2.Distance(transform.position, posizioneiniziale) < 0.01f)
            {
                riposiziona = false;
            }
        }
    }

    private void OnMouseDown()
    {
        if (gestore.GetComponent<GestoreRiordinaLeFoto>().onsetattivo)
        {
            gestore.GetComponent<GestoreRiordinaLeFoto>().onsetattivo = false;

            // Only the first press after the manager raises onsetattivo is logged: onset is scaled
            // by 1000 and truncated, so 1.2345 is stored as 1234.
            gestore.GetComponent<GestoreRiordinaLeFoto>().listaOnset.Add((int)(gestore.GetComponent<GestoreRiordinaLeFoto>().onset * 1000f));
        }
        trascina = true;
        GetComponent<TrailRenderer>().enabled = true;
    }

    private void OnMouseDrag()
    {
        if (trascina)
        {
            if (!attivo)
            {
                attivo = true;
                riposiziona = true;
            }

            Vector3 mousePosition = new Vector3(Input.mousePosition.x, Input.mousePosition.y, 10.0f);

            transform.position = Camera.main.ScreenToWorldPoint(mousePosition);
            GetComponent<SpriteRenderer>().sortingOrder = 6;

            for (int i = 0; i < gestore.GetComponent<GestoreRiordinaLeFoto>().numeroDiFoto; i++)
            {
                // Frame names double as free flags, so each must parse as a boolean; the sprite
                // name read below must parse as an integer.
                if (bool.Parse(Cornice[i].name) && Vector2.Distance(transform.position, Cornice[i].transform.position) < 1f)
                {
                    GetComponent<TrailRenderer>().enabled = false;
                    attivo = false;
                    trascina = false;
                    posizionato = true;
                    if (GetComponent<Animation>().isPlaying)
                    {
                        GetComponent<Animation>().Stop();
                    }

                    gestore.GetComponent<GestoreRiordinaLeFoto>().ordine[i] = int.Parse(gameObject.GetComponent<SpriteRenderer>().sprite.name);
                    GetComponent<BoxCollider2D>().enabled = false;
                    transform.position = Cornice[i].transform.position;
                    Cornice[i].name = "false";

                    GetComponent<SpriteRenderer>().sortingOrder = 1;

                    gestore.GetComponent<GestoreRiordinaLeFoto>().posizionate++;
                    if (gestore.GetComponent<GestoreRiordinaLeFoto>().posizionate == gestore.GetComponent<GestoreRiordinaLeFoto>().numeroDiFoto)
                    {
                        gestore.GetComponent<GestoreRiordinaLeFoto>().StartCoroutine("LoadRun");
                    }
                }
            }
        }
    }

    private void OnMouseUp()
    {
        GetComponent<TrailRenderer>().enabled = false;
        attivo = false;
    }
}
