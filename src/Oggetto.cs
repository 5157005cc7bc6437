/*
 * Makes a sprite draggable with the mouse and judges where it is dropped. While dragged it follows
 * the cursor, draws above other sprites and scales with its horizontal position. Update keeps its
 * scale and height within bounds and, when a drop misses every sign, slides it back to where it
 * stood when enabled. A drop over one of three signs locks it in place and either lowers the
 * active scenario's target count and starts the manager's continuation coroutine, or starts the
 * manager's error coroutine; attivo, riposiziona and posizionato carry this state between the
 * mouse callbacks and Update.
 */
using System;
using UnityEngine;

public class Oggetto : MonoBehaviour
{
    /// <summary>
    /// Drop zones read by OnMouseUp; indices 0, 1 and 2 are each used and must have a
    /// BoxCollider2D.
    /// </summary>
    public GameObject[] cartello;
    /// <summary>
    /// Must carry a GestoreRiordina exposing maincamera, at least four stanze, at least three
    /// scenari and the three target counters.
    /// </summary>
    public GameObject gestore;
    /// <summary>
    /// Home position, captured each time the object is enabled and used as the return target.
    /// </summary>
    public Vector2 posizioneiniziale;
    public Vector2 scaleIniziale;
    public bool attivo;

    public bool riposiziona;
    public bool trascina;
    public bool posizionato;

    /// <summary>
    /// Re-enabling resets the home to the current transform and clears posizionato, so the object
    /// can be dragged and returned again.
    /// </summary>
    private void OnEnable()
    {
        posizioneiniziale = transform.position;
        scaleIniziale = transform.localScale;
        posizionato = false;
    }

    private void Update()
    {
        // Only the x scale is tested, but both axes are set, keeping scale uniform between 0.7 and
        // 1; a drag scale of 1.2 is cut back to 1 on the next frame.
        if (transform.localScale.x > 1)
        {
            transform.localScale = new Vector2(1f, 1f);
        }
        if (transform.localScale.x < .7f)
        {
            transform.localScale = new Vector2(.7f, .7f);
        }
        // Keeps the object vertically within plus or minus 4.3 world units; x is not limited.
        if (transform.position.y > 4.3f)
        {
            transform.position = new Vector2(transform.position.x, 4.3f);
        }
        else if (transform.position.y < -4.3f)
        {
            transform.position = new Vector2(transform.position.x, -4.3f);
        }
        // Runs after a drag has ended (attivo false, riposiziona set during the drag) and only
        // when the drop did not land on a sign.
        if (!attivo && riposiziona && !posizionato)
        {
            // Each frame closes a share of the remaining gap equal to deltaTime times 10, about
            // one sixth at 60 fps, so the motion eases out.
            transform.localScale = Vector2.Lerp(transform.localScale, scaleIniziale, Time.deltaTime * 10);
            transform.position = Vector2.Lerp(transform.position, posizioneiniziale, Time.deltaTime * 10);
            if (Vector2.Distance(transform.position, posizioneiniziale) < 0.1f)
            {
                // The sorting order acts as a once-only guard: the drag raised it to 12, so the
                // first frame within 0.1 restores 10 and 9 and snaps exactly home.
                if (GetComponent<SpriteRenderer>().sortingOrder != 10)
                {
                    GetComponent<SpriteRenderer>().sortingOrder = 10;
                    transform.GetChild(0).GetComponent<TrailRenderer>().sortingOrder = 9;
                    transform.position = posizioneiniziale;
                    transform.localScale = scaleIniziale;
                }
            }
            // After the snap the distance is zero, so returning stops in that same frame.
            if (Vector2.Distance(transform.position, posizioneiniziale) < 0.01f)
            {
                riposiziona = false;
            }
        }
    }

    private void OnMouseDown()
    {
        // Only a press on this object's collider sets trascina, which OnMouseDrag requires; a
        // placed object has its collider disabled and cannot be picked again.
        trascina = true;
        transform.GetChild(0).GetComponent<TrailRenderer>().enabled = true;
        GetComponent<AudioSource>().Play();
    }

    private void OnMouseDrag()
    {
        if (trascina)
        {
            if (!attivo)
            {
                // Set once per drag, marking that a release should send the object home unless it
                // is placed.
                attivo = true;
                riposiziona = true;
            }
            // z of 10 is the depth from the camera at which the screen point is projected.
            Vector3 mousePos = new Vector3(Input.mousePosition.x, Input.mousePosition.y, 10);
            transform.position = Camera.main.ScreenToWorldPoint(mousePos);
            // Rebuilding from a Vector2 sets z to 0, keeping the object on the 2D plane.
            transform.position = new Vector2(transform.position.x, transform.position.y);

            GetComponent<SpriteRenderer>().sortingOrder = 12;
            transform.GetChild(0).GetComponent<TrailRenderer>().sortingOrder = 11;

            // Scale is the absolute x divided by 5, floored at 0.75: x = -4.5 gives 0.9, x = 2
            // gives 0.4 which becomes 0.75.
            transform.localScale = new Vector2(Mathf.Abs(transform.position.x / -5), Mathf.Abs(transform.position.x / -5));
            if (transform.localScale.x < .75f)
            {
                transform.localScale = new Vector2(.75f, .75f);
            }
        }
    }

    private void OnMouseUp()
    {
        transform.GetChild(0).GetComponent<TrailRenderer>().enabled = false;
        attivo = false;

        // The cursor is converted with the manager's camera and tested against the first sign's
        // collider.
        if (cartello[0].GetComponent<BoxCollider2D>().OverlapPoint(gestore.GetComponent<GestoreRiordina>().maincamera.GetComponent<Camera>().ScreenToWorldPoint(Input.mousePosition)))
        {
            // Disables the room colliders at indices 0 to 3 once the object is placed on a sign.
            for (int i = 0; i < 4; i++)
            {
                gestore.GetComponent<GestoreRiordina>().stanze[i].GetComponent<BoxCollider2D>().enabled = false;
            }
            GetComponent<CircleCollider2D>().enabled = false;
            if (transform.name == "Target")
            {
                transform.GetChild(1).gameObject.SetActive(false);
            }
            trascina = false;
            posizionato = true;
            // Short-circuiting means only an object named Target has its sprite name parsed as an
            // integer; for this sign a correct match is a number below 24.
            if (transform.name == "Target" && Convert.ToInt32(GetComponent<SpriteRenderer>().sprite.name) < 24)
            {
                if (gestore.GetComponent<GestoreRiordina>().scenari[0].activeSelf)
                {
                    gestore.GetComponent<GestoreRiordina>().targetBagno -= 1;
                }
                else if (gestore.GetComponent<GestoreRiordina>().scenari[1].activeSelf)
                {
                    gestore.GetComponent<GestoreRiordina>().targetCucina -= 1;
                }
                else if (gestore.GetComponent<GestoreRiordina>().scenari[2].activeSelf)
                {
                    gestore.GetComponent<GestoreRiordina>().targetLetto -= 1;
                }
                StartCoroutine(gestore.GetComponent<GestoreRiordina>().ContinueRun(gameObject, cartello[0]));
            }
            else
            {
                // A wrong sign, or any object not named Target, starts the manager's Errore
                // coroutine by name, passing this object; it still stays placed.
                gestore.GetComponent<GestoreRiordina>().StartCoroutine("Errore", gameObject);
            }
        }
        else if (cartello[1].GetComponent<BoxCollider2D>().OverlapPoint(gestore.GetComponent<GestoreRiordina>().maincamera.GetComponent<Camera>().ScreenToWorldPoint(Input.mousePosition)))
        {
            for (int i = 0; i < 4; i++)
            {
                gestore.GetComponent<GestoreRiordina>().stanze[i].GetComponent<BoxCollider2D>().enabled = false;
            }
            GetComponent<CircleCollider2D>().enabled = false;
            if (transform.name == "Target")
            {
                transform.GetChild(1).gameObject.SetActive(false);
            }
            trascina = false;
            posizionato = true;
            // For the second sign a correct match is a sprite number from 50 to 70 inclusive.
            if (transform.name == "Target" && Convert.ToInt32(GetComponent<SpriteRenderer>().sprite.name) > 49 && Convert.ToInt32(GetComponent<SpriteRenderer>().sprite.name) < 71)
            {
                if (gestore.GetComponent<GestoreRiordina>().scenari[0].activeSelf)
                {
                    gestore.GetComponent<GestoreRiordina>().targetBagno -= 1;
                }
                else if (gestore.GetComponent<GestoreRiordina>().scenari[1].activeSelf)
                {
                    gestore.GetComponent<GestoreRiordina>().targetCucina -= 1;
                }
                else if (gestore.GetComponent<GestoreRiordina>().scenari[2].activeSelf)
                {
                    gestore.GetComponent<GestoreRiordina>().targetLetto -= 1;
                }
                StartCoroutine(gestore.GetComponent<GestoreRiordina>().ContinueRun(gameObject, cartello[1]));
            }
            else
            {
                gestore.GetComponent<GestoreRiordina>().StartCoroutine("Errore", gameObject);
            }
        }
        // This test is a separate if, not part of the chain above, so it is evaluated even when
        // one of the first two signs already matched.
        if (cartello[2].GetComponent<BoxCollider2D>().OverlapPoint(gestore.GetComponent<GestoreRiordina>().maincamera.GetComponent<Camera>().ScreenToWorldPoint(Input.mousePosition)))
        {
            for (int i = 0; i < 4; i++)
            {
                gestore.GetComponent<GestoreRiordina>().stanze[i].GetComponent<BoxCollider2D>().enabled = false;
            }
            GetComponent<CircleCollider2D>().enabled = false;
            if (transform.name == "Target")
            {
                transform.GetChild(1).gameObject.SetActive(false);
            }
            trascina = false;
            posizionato = true;
            // For the third sign a correct match is a sprite number of 100 or more.
            if (transform.name == "Target" && Convert.ToInt32(GetComponent<SpriteRenderer>().sprite.name) > 99)
            {
                if (gestore.GetComponent<GestoreRiordina>().scenari[0].activeSelf)
                {
                    gestore.GetComponent<GestoreRiordina>().targetBagno -= 1;
                }
                else if (gestore.GetComponent<GestoreRiordina>().scenari[1].activeSelf)
                {
                    gestore.GetComponent<GestoreRiordina>().targetCucina -= 1;
                }
                else if (gestore.GetComponent<GestoreRiordina>().scenari[2].activeSelf)
                {
                    gestore.GetComponent<GestoreRiordina>().targetLetto -= 1;
                }
                StartCoroutine(gestore.GetComponent<GestoreRiordina>().ContinueRun(gameObject, cartello[2]));
            }
            else
            {
                gestore.GetComponent<GestoreRiordina>().StartCoroutine("Errore", gameObject);
            }
        }
    }
}
