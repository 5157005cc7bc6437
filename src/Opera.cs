/*
 * Makes an artwork sprite draggable with the mouse. When it is released over a box collider whose
 * name is a platform index, it animates into place, and the GestoreRiconosciLeOpereDarte on
 * gestore checks the answer. Update and the mouse callbacks share flags: trascina marks a drag
 * begun by a press, attivo marks an ongoing drag, and riposiziona makes Update glide the piece
 * back to posizioneiniziale after a drop elsewhere. The coroutine animazione moves the piece to
 * the chosen platform, then on to the correct one if verifica disagrees. It then shows the sprite
 * in a free slot there, plays the parent's "Piattaforma" clip backwards and restarts the manager's
 * Run coroutine.
 */
using System.Collections;
using UnityEngine;

public class Opera : MonoBehaviour
{
    public GameObject gestore;
    public GameObject[] piani;
    public Vector2 posizioneiniziale;
    private bool attivo,
        riposiziona,
        trascina,
        posizionato;

    /// <summary>
    /// Resets the return flags and re-enables the collider each time the object is enabled, because
    /// animazione disables the collider.
    /// </summary>
    private void OnEnable()
    {
        posizionato = false;
        riposiziona = false;
        GetComponent<BoxCollider2D>().enabled = true;
    }

    private void Update()
    {
        // The 1.5 scale set on press is capped to 1.2 on the next frame. The y position is held
        // within ±4.1 world units, even while dragging.
        if (transform.localScale.x > 1.2f)
        {
            transform.localScale = new(1.2f, 1.2f);
        }
        if (transform.position.y > 4.1f)
        {
            transform.position = new(transform.position.x, 4.1f);
        }
        if (transform.position.y < -4.1f)
        {
            transform.position = new(transform.position.x, -4.1f);
        }
        // Eases the piece home each frame by a Time.deltaTime * 10 fraction of the remaining gap,
        // about a sixth per frame at 60 fps. Within 0.1 units it snaps into place, stops, and
        // turns the collider back on.
        if (!attivo && riposiziona && !posizionato)
        {
            transform.localPosition = Vector2.Lerp(
                transform.localPosition,
                posizioneiniziale,
                Time.deltaTime * 10
            );
            if (Vector2.Distance(transform.localPosition, posizioneiniziale) < 0.1f)
            {
                transform.localPosition = posizioneiniziale;
                riposiziona = false;
                GetComponent<BoxCollider2D>().enabled = true;
            }
        }
    }

    private void OnMouseDown()
    {
        trascina = true;
        transform.localScale = new(1.5f, 1.5f);
        GetComponent<AudioSource>().Play();
    }

    private void OnMouseDrag()
    {
        if (trascina)
        {
            if (!attivo)
            {
                // The first drag frame sets riposiziona as well, so a later release that misses
                // every platform only needs to clear attivo to start the glide back.
                attivo = riposiziona = true;
            }
            // A z of 10 is the distance in front of the camera at which ScreenToWorldPoint places
            // the point.
            Vector3 mousePos = new(Input.mousePosition.x, Input.mousePosition.y, 10);
            transform.position = Camera.main.ScreenToWorldPoint(mousePos);
        }
    }

    private void OnMouseUp()
    {
        GameObject colpito = CheckIfOverCollider();

        // A drop counts only on a collider whose name parses as an int and differs from the
        // manager's pianoChiuso. Otherwise the scale is reset and the drag ends, and Update glides
        // the piece back.
        if (colpito != null && int.TryParse(colpito.name, out int indicePiano) && indicePiano != gestore.GetComponent<GestoreRiconosciLeOpereDarte>().pianoChiuso)
        {
            StartCoroutine(animazione(colpito));
        }
        else if (trascina)
        {
            transform.localScale = new(1, 1);
            attivo = false;
            GetComponent<AudioSource>().Play();
            trascina = false;
        }
    }

    private GameObject CheckIfOverCollider()
    {
        Vector3 mousePos = new(Input.mousePosition.x, Input.mousePosition.y, 10);
        Vector2 worldPoint = Camera.main.ScreenToWorldPoint(mousePos);
        // With a zero direction, RaycastAll returns the colliders at that point. This piece's own
        // collider and non-box colliders are skipped, and the first remaining hit is returned.
        RaycastHit2D[] a = Physics2D.RaycastAll(worldPoint, Vector2.zero);
        if (a.Length != 0)
        {
            foreach (RaycastHit2D rayHit in a)
            {
                if (rayHit.collider.gameObject != gameObject && rayHit.collider is BoxCollider2D)
                {
                    return rayHit.collider.gameObject;
                }
            }
        }
        return null;
    }

    private IEnumerator animazione(GameObject piano)
    {
        // The collider is turned off so that the piece cannot be grabbed again while it animates.
        GetComponent<BoxCollider2D>().enabled = false;
        // Moves and rescales at roughly 0.01 s steps until both position and scale are within 0.1
        // of the target.
        while (
            Vector2.Distance(transform.position, piano.transform.position) > 0.1f
            || Vector2.Distance(transform.localScale, new(1, 1)) > 0.1f
        )
        {
            transform.position = Vector2.Lerp(
                transform.position,
                piano.transform.position,
                Time.deltaTime * 5
            );
            transform.localScale = Vector2.Lerp(
                transform.localScale,
                new(1, 1),
                Time.deltaTime * 3
            );
            yield return new WaitForSeconds(0.01f);
        }
        // verifica returns the index of the correct platform. If it differs from the drop target,
        // the piece travels on to piani at that index.
        int pianoGiusto = gestore.GetComponent<GestoreRiconosciLeOpereDarte>()
            .verifica(int.Parse(piano.name));
        if (int.Parse(piano.name) != pianoGiusto)
        {
            while (
                Vector2.Distance(transform.position, piani[pianoGiusto].transform.position)
                    > 0.1f
                || Vector2.Distance(transform.localScale, new(1, 1)) > 0.1f
            )
            {
                transform.position = Vector2.Lerp(
                    transform.position,
                    piani[pianoGiusto].transform.position,
                    Time.deltaTime * 5
                );
                transform.localScale = Vector2.Lerp(
                    transform.localScale,
                    new(1, 1),
                    Time.deltaTime * 3
                );
                yield return new WaitForSeconds(0.01f);
            }
        }
        GetComponent<Animation>().Play();
        yield return new WaitForSeconds(0.5f);
        // Puts this sprite into the first of children 1–3 of the correct platform whose sprite is
        // fully transparent. If none is transparent, no slot is filled.
        for (int i = 1; i < 4; i++)
        {
            if (piani[pianoGiusto].transform.GetChild(i).GetComponent<SpriteRenderer>().color.a == 0)
            {
                piani[pianoGiusto].transform.GetChild(i).GetComponent<SpriteRenderer>().sprite = GetComponent<SpriteRenderer>().sprite;
                piani[pianoGiusto].transform.GetChild(i).GetComponent<Animation>().Play();
                break;
            }
        }
        // A speed of -1 with time set to the clip's length plays "Piattaforma" backwards, and the
        // wait lasts the clip's length.
        transform.parent.GetComponent<Animation>()["Piattaforma"].speed = -1;
        transform.parent.GetComponent<Animation>()["Piattaforma"].time = transform.parent.GetComponent<Animation>()["Piattaforma"].length;
        transform.parent.GetComponent<Animation>().Play();
        yield return new WaitForSeconds(transform.parent.GetComponent<Animation>()["Piattaforma"].length);
        transform.localScale = new(1, 1);
        attivo = false;
        trascina = false;
        // Disabling the component stops Update's clamping and glide. Run is then started by name
        // on the manager's own MonoBehaviour, so it does not depend on this component.
        this.enabled = false;
        gestore.GetComponent<GestoreRiconosciLeOpereDarte>().StartCoroutine("Run");
    }
}
