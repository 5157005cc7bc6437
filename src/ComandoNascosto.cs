/*
 * Watches for a swipe along the top fifth of the screen that starts in the left seventh and is
 * released in the right seventh without moving left. A completed swipe arms the component. While
 * armed, the button's image fades in, and after five 0.02 s ticks the parent's Scurisci is
 * switched on; a click on the button then loads a scene. A release anywhere else disarms it and
 * fades the image out. Once the image is fully transparent, Scurisci is switched off.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ComandoNascosto : MonoBehaviour
{
    /// <summary>
    /// Countdown for one tick; i counts completed ticks, so Scurisci turns on after five ticks,
    /// about 0.1 s.
    /// </summary>
    private float timer = 0.02f;
    private float vecchiaposizione = -1f;
    private bool swipe = false;
    private bool attiva = false;
    private int i;

    void Awake()
    {
        GetComponent<Button>().onClick.AddListener(delegate
        {
            if (attiva)
            {
                // The scene loaded is the one named exactly like this GameObject, so renaming the
                // object changes the target scene.
                SceneManager.LoadScene(gameObject.name);
            }
        });
    }

    void Update()
    {
        // Screen.width / 7 is integer division: at 1400 px wide the start zone is x < 200; the top
        // zone is y above 80% of the height.
        if (Input.GetMouseButtonDown(0) && Input.mousePosition.x < Screen.width / 7 && Input.mousePosition.y > Screen.height / 1.25f)
        {
            swipe = true;
        }
        // This runs even with no button held, so any pointer position below the top zone cancels a
        // pending swipe.
        if (Input.mousePosition.y < Screen.height / 1.25f)
        {
            swipe = false;
        }
        if (Input.GetMouseButton(0) && swipe == true)
        {
            // Any leftward step cancels; vecchiaposizione starts at -1, so the first held frame
            // can never cancel.
            if (Input.mousePosition.x < vecchiaposizione)
                swipe = false;
            vecchiaposizione = Input.mousePosition.x;
        }
        if (Input.GetMouseButtonUp(0) && Input.mousePosition.x > Screen.width - Screen.width / 7 && Input.mousePosition.y > Screen.height / 1.25f)
        {
            vecchiaposizione = -1f;
            if (swipe)
            {
                swipe = false;
                attiva = true;
            }
        }
        else if (Input.GetMouseButtonUp(0) && (Input.mousePosition.x < Screen.width - Screen.width / 7 || Input.mousePosition.y < Screen.height / 1.25f))
        {
            vecchiaposizione = -1f;
            swipe = false;
            if (attiva)
            {
                attiva = false;
            }
            i = 0;
        }
        if (attiva)
        {
            if (GetComponent<Image>().color.a < 1)
                GetComponent<Image>().color += new Color(0, 0, 0, Time.deltaTime * 2);
            if (i < 5)
            {
                timer -= Time.deltaTime;
                if (timer <= 0)
                {
                    i++;
                    timer = 0.02f;
                }
            }
            else
            {
                transform.parent.GetComponent<Scurisci>().Attiva(true);
            }
        }
        else
        {
            if (GetComponent<Image>().color.a > 0)
                GetComponent<Image>().color -= new Color(0, 0, 0, Time.deltaTime * 2);
            else if (transform.parent.GetComponent<Scurisci>().attiva == true)
            {
                transform.parent.gameObject.GetComponent<Scurisci>().Attiva(false);
            }
        }
    }
}
