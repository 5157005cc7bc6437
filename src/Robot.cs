/*
 * Makes one object draggable toward a lid for the GestoreSnowman exercise. Update keeps it inside
 * a vertical band and glides it home after a release. The mouse handlers record the onset of the
 * first touch, follow the pointer, show the lid's child sprite while dragging, and treat a
 * position within 1.5 units of the lid as a drop. A drop turns off the toy colliders and starts
 * LoadRun on the manager, which scores the answer and moves this object back.
 */
using UnityEngine;

public class Robot : MonoBehaviour
{
    public GameObject coperchio;
    public GameObject gestore;
    public GameObject freccia;
    bool attivo;
    bool riposiziona;

    bool trascina;
    bool posizionato;
    /// <summary>
    /// Public so that LoadRun can move the object back here after scoring.
    /// </summary>
    public Vector2 posizioneiniziale;

    private void OnEnable() {
        //Imposto la posizione iniziale (fissa)
        posizioneiniziale = transform.position;
        posizionato = false;
    }

    void Update () {
        //Mantieni dentro lo schermo
        if(transform.position.y > 4.2f) {
            transform.position = new Vector2(transform.position.x, 4.2f);
        }
        if(transform.position.y < -4.3f) {
            transform.position = new Vector2(transform.position.x, -4.3f);
        }

        //Se non trascinata e riposiziona posizione iniziale
        if(attivo == false && riposiziona == true && posizionato == false) {
            transform.position = Vector2.Lerp(transform.position, posizioneiniziale, Time.deltaTime * 5);

            // Within 0.2 units of home the draw order drops from the dragging value 6 back to 2,
            // unless it is 1.
            if(Vector2.Distance(transform.position, posizioneiniziale) < 0.2f)
            {
                if(GetComponent<SpriteRenderer>().sortingOrder != 1)
                {
                    GetComponent<SpriteRenderer>().sortingOrder = 2;
                }
            }
            
            if(Vector2.Distance(transform.position, posizioneiniziale) < 0.01f) {
                riposiziona = false;
            }
        }
    }

    void OnMouseDown() {
        // Records an onset only on the first press of each exercise, in whole milliseconds.
        if(gestore.GetComponent<GestoreSnowman>().onsetattivo == true)
        {
            gestore.GetComponent<GestoreSnowman>().onsetattivo = false;

            gestore.GetComponent<GestoreSnowman>().listaOnset.Add((int)(gestore.GetComponent<GestoreSnowman>().onset * 1000));
        }

        trascina = true;
        if(freccia.activeSelf == false)
        {
            freccia.SetActive(true);
        }
        //abilito la scia
        GetComponent<TrailRenderer>().enabled = true;
    }

    void OnMouseDrag() {
        if(trascina == true)
        {
            //Imposta collider
            if(coperchio.transform.GetChild(0).GetComponent<SpriteRenderer>().enabled == false)
            {
                coperchio.transform.GetChild(0).GetComponent<SpriteRenderer>().enabled = true;
                coperchio.GetComponent<AudioSource>().Play();
            }


            //attivo il riposiziona
            if(attivo == false) {
                attivo = true;
                riposiziona = true;
            }

            // A z of 10 places the converted point 10 units in front of the camera.
            Vector3 mousePosition =  new Vector3(Input.mousePosition.x, Input.mousePosition.y, 10); /*used to set the position of the mouse*/
            transform.position = Camera.main.ScreenToWorldPoint (mousePosition);
            GetComponent<SpriteRenderer>().sortingOrder = 6;
            
            // Within 1.5 units of the lid the drag ends; posizionato stops the return glide so
            // LoadRun can move the object itself.
            if(Vector2.Distance(transform.position, coperchio.transform.position) < 1.5f)
            {
                //disabilito scia
                GetComponent<TrailRenderer>().enabled = false;
                freccia.SetActive(false);

                //Disattiva la collisione dei toys
                for(int i = 0; i < gestore.GetComponent<GestoreSnowman>().step[gestore.GetComponent<GestoreSnowman>().difficolta].transform.childCount; i++) {
                    gestore.GetComponent<GestoreSnowman>().step[gestore.GetComponent<GestoreSnowman>().difficolta].transform.GetChild(i).GetComponent<BoxCollider2D>().enabled = false;
                }

                attivo = false;
                trascina = false;
                posizionato = true;
                // LoadRun is started by name, with this object as its argument.
                gestore.GetComponent<GestoreSnowman>().StartCoroutine("LoadRun", gameObject);
            }
        }
    }

    void OnMouseUp() {
        // A release before reaching the lid hides the lid sprite shown during the drag.
        if(coperchio.transform.GetChild(0).GetComponent<SpriteRenderer>().enabled == true && posizionato == false)
        {
            coperchio.transform.GetChild(0).GetComponent<SpriteRenderer>().enabled = false;
        }
        
        if(posizionato == false)
        {
            if(freccia.activeSelf == true)
            {
                freccia.SetActive(false);
            }
        }

        GetComponent<TrailRenderer>().enabled = false;

        // Clearing attivo lets Update glide the object home unless it was delivered.
        attivo = false;
    }
}
