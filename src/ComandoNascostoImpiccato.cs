/*
 * Detects a hidden gesture: a press in the top-left corner of the screen, dragged right without
 * moving left or leaving the top band, then released in the top-right corner, sets attiva. While
 * attiva is set, the Image fades in, and after a short count it starts taking raycasts and turns
 * on the parent's Scurisci. When attiva is cleared, the Image fades out and turns Scurisci off
 * once it is fully transparent. esci acts only while attiva is set: it resets the GestoreImpiccato
 * scene and counters, then ResetComandoNascosto restores every field.
 */
using UnityEngine;
using UnityEngine.UI;

public class ComandoNascostoImpiccato : MonoBehaviour
{

    public bool swipe = false;
    public bool attiva = false;
    private float timer = 0.02f;
    public GestoreImpiccato gestoreImpiccato;

    public float vecchiaposizione = -1;
    public int i = 0;
    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            // The start zone is the left sixth of the top fifth of the screen; on a 1920x1080
            // screen that means x below 320 and y above 864.
            if (Input.mousePosition.x<Screen.width/6 && Input.mousePosition.y > Screen.height / 1.25f){
                swipe = true;
            }

        }

        if (Input.mousePosition.y < Screen.height / 1.25f)
        {
            // Leaving the top band cancels the gesture on any frame, even with no button held.
            swipe = false;
        }

        if(Input.GetMouseButton(0) && swipe == true)
        {
            // vecchiaposizione is reset to -1, so the first comparison never cancels, and any
            // later leftward step does.
            if (Input.mousePosition.x < vecchiaposizione)
            {
                swipe = false;
            }
            vecchiaposizione = Input.mousePosition.x;

        }

        if (Input.GetMouseButtonUp(0))
        {
            // A release in the right sixth of the top band completes the gesture only if swipe is
            // still set.
            if (Input.mousePosition.x > Screen.width-(Screen.width / 6) && Input.mousePosition.y > Screen.height / 1.25f)
            {
                vecchiaposizione = -1;
                if (swipe)
                {
                    swipe = false;
                    attiva = true;

                }
            }
            else if(Input.GetMouseButtonUp(0))
            {
                // Any other release also clears attiva, so an open overlay starts fading out.
                if(Input.mousePosition.x < Screen.width - (Screen.width / 6) || Input.mousePosition.y < Screen.height / 1.25f)
                {
                    vecchiaposizione = -1;
                    swipe = false;
                    if (attiva)
                    {
                        attiva = false;
                        
                    }

                    i = 0;


                }
                
                
            }
        }




        if (attiva)
        {
            if (GetComponent<Image>().color.a < 1)
            {
                // Alpha rises by 2 per second, so a full fade takes about half a second.
                GetComponent<Image>().color = GetComponent<Image>().color + new Color(0, 0, 0, Time.deltaTime  *2);
            }

            // i grows at most once per frame, so reaching 5 takes at least five frames and about
            // 0.1 s.
            if (i < 5)
            {
                timer -= Time.deltaTime;

                if (timer <= 0)
                {
                    i += 1;
                    timer = 0.02f;
                }
            }
            else
            {
                GetComponent<Image>().raycastTarget = true;
                transform.parent.gameObject.GetComponent<Scurisci>().Attiva(true);
            }
        }
        else
        {
            if (GetComponent<Image>().color.a > 0)
            {
                GetComponent<Image>().color = GetComponent<Image>().color - new Color(0, 0, 0, Time.deltaTime  *2);
            }
            else
            {
                // The check on attiva calls Attiva(false) only once, not on every transparent
                // frame.
                if(transform.parent.gameObject.GetComponent<Scurisci>().attiva == true)
                {
                    transform.parent.gameObject.GetComponent<Scurisci>().Attiva(false);
                    GetComponent<Image>().raycastTarget = false;
                }
                
            }
        }
    }

    public void esci()
    {
        if (attiva == true)
        {
            gestoreImpiccato.ResetScena();
            gestoreImpiccato.paroleCorrette = 0;
            gestoreImpiccato.paroleErrate = 0;
            gestoreImpiccato.aiutiUtilizzati = 0;
            ResetComandoNascosto();
        }

    }

    public void ResetComandoNascosto()
    {
        transform.parent.gameObject.GetComponent<Scurisci>().Attiva(false);
        GetComponent<Image>().raycastTarget = false;
        // Alpha 0 hides both images at once, with no fade.
        GetComponent<Image>().color = new Color(255, 255, 255, 0);
        transform.parent.GetComponent<Image>().color = new Color(0, 0, 0, 0);
        vecchiaposizione = -1;
        swipe = false;
        attiva = false;
        i = 0;

    }



}
