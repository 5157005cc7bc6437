/*
 * Fades a dimming Image in and out each frame and, through Attiva, switches whether it and its
 * first child block clicks.
 */
using UnityEngine;
using UnityEngine.UI;

public class Scurisci : MonoBehaviour
{
    public bool attiva;

     void Update()
    {
        // Alpha rises at 2 per second until it reaches 0.4, or falls until it reaches 0. At 60 fps
        // each step is about 0.033, so fading in takes about 12 frames.
        if (attiva && GetComponent<Image>().color.a < 0.4f)
            GetComponent<Image>().color = GetComponent<Image>().color + new Color(0,0,0,2f) * Time.deltaTime;
        else if (!attiva && GetComponent<Image>().color.a > 0)
            GetComponent<Image>().color = GetComponent<Image>().color - new Color(0, 0, 0, 2f) * Time.deltaTime;
    }

    public void Attiva(bool scurisci)
    {
        if (scurisci)
        {
            attiva = true;
            GetComponent<Image>().raycastTarget = true;
            if(transform.childCount>0)
                transform.GetChild(0).GetComponent<Image>().raycastTarget = true;
        }
        else
        {
            attiva = false;
            GetComponent<Image>().raycastTarget = false;
            if (transform.childCount > 0)
                transform.GetChild(0).GetComponent<Image>().raycastTarget = false;
        }
    }
}
