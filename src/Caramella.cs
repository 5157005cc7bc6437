/*
 * Drives one draggable candy in a feeding round run by a GestoreSweets component on the gestore
 * object. Update keeps the candy on screen, glides it home after a release and bobs it while it is
 * idle. The mouse handlers record the onset of the first touch, make the candy follow the pointer
 * and detect a drop within 2 units of the child. A drop starts Wait on the manager, which scores
 * the candy against the sprite of the child's first child, may close the round, and animates the
 * candy into the bag before handing it back through ProssimaRun. The flags attivo, riposiziona,
 * trascina and posizionato carry these phases across frames.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Caramella : MonoBehaviour
{
    public GameObject bambino;
    public GameObject gestore;
    public GameObject freccia;
    /// <summary>
    /// Home position captured in OnEnable; used for the return glide, the idle bob and the jump
    /// back at the end of Wait.
    /// </summary>
    Vector2 posizioneiniziale;
    bool attivo;
    bool riposiziona;

    /// <summary>
    /// Set only by OnMouseDown, so drag events act only after a press on this candy; cleared once
    /// the candy is delivered.
    /// </summary>
    bool trascina;
    /// <summary>
    /// Set when the candy reaches the child; it blocks the return glide and is reset to false only
    /// in OnEnable.
    /// </summary>
    bool posizionato;

    /// <summary>
    /// Phase in radians of the idle bob.
    /// </summary>
    float valore;

    private void OnEnable() {
        //imposto valori
        gestore.GetComponent<GestoreSweets>().count = gestore.GetComponent<GestoreSweets>().target[gestore.GetComponent<GestoreSweets>().difficolta];
        // Every enabled candy rewrites the same counter, so the count starts at the target for the
        // current difficulty whichever candy is enabled.
        posizioneiniziale = transform.position;
        posizionato = false;
        // The integer overload of Random.Range gives 0 to 89, so candies start their bob at
        // different phases.
        valore = Random.Range(0, 90);
    }

    void Update () {
        //Mantieni dentro lo schermo
        if(transform.position.y > 4.6f) {
            transform.position = new Vector2(transform.position.x, 4.6f);
        }
        if(transform.position.y < -4.6f) {
            transform.position = new Vector2(transform.position.x, -4.6f);
        }

        //Se non trascinata e riposiziona posizione iniziale
        if(attivo == false && riposiziona == true && posizionato == false) {
            // At 60 fps the factor is about 0.083, so each frame covers roughly 8% of the
            // remaining distance and the glide slows as it nears home.
            transform.position = Vector2.Lerp(transform.position, posizioneiniziale, Time.deltaTime * 5);
            if(Vector2.Distance(transform.position, posizioneiniziale) < 0.01f) {
                // Restores the resting draw order that OnMouseDrag raised to 5 for the duration of
                // the drag.
                GetComponent<SpriteRenderer>().sortingOrder = 2;
                riposiziona = false;
            }
        }

        // The bob moves the candy by at most 0.04 units, so it stays inside the 0.1 radius and
        // keeps itself running.
        if(attivo == false && Vector2.Distance(transform.position, posizioneiniziale) < 0.1f && riposiziona == false)
        {
            // Sin(valore)/25 gives a vertical swing of plus or minus 0.04 around home; for
            // example, at valore = π/2 the candy sits 0.04 above posizioneiniziale.
            transform.position = new Vector2(posizioneiniziale.x, posizioneiniziale.y + (Mathf.Sin(valore) / 25));
            valore += Time.deltaTime * 5;
        }
    }

    void OnMouseDown() {
        // Only the first press after an exercise starts records an onset, because the flag is
        // cleared here.
        if(gestore.GetComponent<GestoreSweets>().onsetattivo == true)
        {
            gestore.GetComponent<GestoreSweets>().onsetattivo = false;

            // Stored in whole milliseconds; for example, an onset of 0.734 s becomes 734.
            gestore.GetComponent<GestoreSweets>().listaOnset.Add((int)(gestore.GetComponent<GestoreSweets>().onset * 1000));
        }

        trascina = true;

        //abilito la scia
        GetComponent<TrailRenderer>().enabled = true;
        if(freccia.activeSelf == false)
        {
            freccia.SetActive(true);
        }
    }

    void OnMouseDrag() {
        if(trascina == true)
        {
            //attivo il riposiziona
            if(attivo == false) {
                // The first drag frame arms the return glide, which Update runs once attivo is
                // cleared by a release.
                attivo = true;
                riposiziona = true;
            }

            // A z of 10 places the converted point 10 units in front of the camera.
            Vector3 mousePosition =  new Vector3(Input.mousePosition.x, Input.mousePosition.y, 10); /*used to set the position of the mouse*/
            transform.position = Camera.main.ScreenToWorldPoint (mousePosition);
            GetComponent<SpriteRenderer>().sortingOrder = 5;
            GetComponent<TrailRenderer>().sortingOrder = 4;
            transform.localScale = new Vector2(1f, 1f);

            // A candy dropped within 2 world units of the child counts as delivered; dragging
            // stops and the collider is turned off so it can't be picked up again.
            if(Vector2.Distance(transform.position, bambino.transform.position) < 2f)
            {
                //disabilito scia
                GetComponent<TrailRenderer>().enabled = false;
                freccia.SetActive(false);
                GetComponent<CircleCollider2D>().enabled = false;
                attivo = false;
                trascina = false;
                posizionato = true;

                // The coroutine is started on the manager, so it runs as part of that component
                // rather than this candy.
                gestore.GetComponent<GestoreSweets>().StartCoroutine(Wait());
            }
        }
    }

    IEnumerator Wait()
    {
        //Disabilita suggerimento
        gestore.GetComponent<GestoreSweets>().animazioneSuggerimento.GetComponent<Button>().interactable = false;

        //Att fase soddisfa bimbo
        if(GetComponent<SpriteRenderer>().sprite.name == bambino.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite.name)
        {
            // A candy whose sprite name matches the sprite under the child's first child lowers
            // the remaining count; for example, with a target of 3, three matching candies bring
            // it to 0.
            gestore.GetComponent<GestoreSweets>().count--;
        }

        //disaticvo
        if(GetComponent<SpriteRenderer>().sprite.name != bambino.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite.name || gestore.GetComponent<GestoreSweets>().count == 0)
        {
            //Disattiva la collisione delle caramelle nel caso
            for(int i = 0; i < gestore.GetComponent<GestoreSweets>().step[gestore.GetComponent<GestoreSweets>().difficolta].transform.childCount; i++) {
                gestore.GetComponent<GestoreSweets>().step[gestore.GetComponent<GestoreSweets>().difficolta].transform.GetChild(i).GetComponent<CircleCollider2D>().enabled = false;

                //attiva caramelle tranne quella attuale
                if(gestore.GetComponent<GestoreSweets>().step[gestore.GetComponent<GestoreSweets>().difficolta].transform.GetChild(i).name != transform.name)
                {
                    //mando fuori campo l'ombra
                    gestore.GetComponent<GestoreSweets>().step[gestore.GetComponent<GestoreSweets>().difficolta].transform.GetChild(i).GetComponent<Animation>()["Apparizione"].speed = -1;
                    // Setting speed to -1 and time to the clip length plays Apparizione backwards
                    // from its end, hiding the other candies.
                    gestore.GetComponent<GestoreSweets>().step[gestore.GetComponent<GestoreSweets>().difficolta].transform.GetChild(i).GetComponent<Animation>()["Apparizione"].time = gestore.GetComponent<GestoreSweets>().step[gestore.GetComponent<GestoreSweets>().difficolta].transform.GetChild(i).GetComponent<Animation>()["Apparizione"].length;
                    gestore.GetComponent<GestoreSweets>().step[gestore.GetComponent<GestoreSweets>().difficolta].transform.GetChild(i).GetComponent<Animation>().Play("Apparizione");
                }

                //spegni collider pancia e ombra
                bambino.transform.GetChild(0).gameObject.SetActive(false);
                bambino.transform.GetChild(1).gameObject.SetActive(false);
            }
        }

        //Torna dolcetto target alla ciotola
        while(Vector2.Distance(transform.position, new Vector2(6.1f, -3f)) > 0.1f)
        {
            // Moves at about 10 units per second toward the bag and eases the scale back to 0.8 on
            // the way.
            transform.position = Vector2.MoveTowards(transform.position, new Vector2(6.1f, -3f), Time.deltaTime * 10);
            transform.localScale = Vector2.Lerp(transform.localScale, new Vector2(0.8f, 0.8f), Time.deltaTime * 10);
            yield return new WaitForSeconds(0.01f);
        }

        //ANIMAZIONE CARAMELLA NELLA BUSTA SCORS
        GetComponent<Animation>().Play("NellaBusta");
        bambino.transform.GetChild(3).GetComponent<Animation>().Play();

        // Returns the candy and its trail to the resting draw order after the drag raised them.
        GetComponent<SpriteRenderer>().sortingOrder = 2;
        GetComponent<TrailRenderer>().sortingOrder = 1;

        yield return new WaitForSeconds(0.5f);

        //Torna in posizione iniziale
        transform.position = posizioneiniziale;
        attivo = false;
        trascina = false;

        // ProssimaRun is started by name with this candy as its argument, after the candy is back
        // home.
        gestore.GetComponent<GestoreSweets>().StartCoroutine("ProssimaRun", gameObject);
    }

    void OnMouseUp() {
        // Undoes the full size applied in OnMouseDrag.
        transform.localScale = new Vector2(0.8f, 0.8f);

        GetComponent<TrailRenderer>().enabled = false;
        if(posizionato == false)
        {
            if(freccia.activeSelf == true)
            {
                freccia.SetActive(false);
            }
        }
        // Restarts the bob phase from 0 after each release.
        valore = 0;

        // Clearing attivo lets Update run the return glide armed during the drag.
        attivo = false;
    }
}
