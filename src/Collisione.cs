/*
 * When a trigger enters while the GestoreCars component on the linked object has detect set, it
 * plays a clip, hides the fuel object and the car's first child, and clears detect so later
 * triggers do nothing until detect is set again. The coroutine then waits for this object's
 * Animation to stop before moving the car to (0, -7), and Update restores scale, target rotation
 * and colour once this object is within 0.1 of that point.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Collisione : MonoBehaviour
{
    public GameObject carburante;
    public GameObject GestoreCars;

    private void OnTriggerEnter2D(Collider2D coll)
    {
        if (GestoreCars.gameObject.GetComponent<GestoreCars>().detect)
        {
            GestoreCars.gameObject.GetComponent<AudioSource>().clip = Resources.Load<AudioClip>("Audio/Corretto");
            GestoreCars.gameObject.GetComponent<AudioSource>().Play();
            carburante.SetActive(false);
            GestoreCars.gameObject.GetComponent<GestoreCars>().detect = false;
            GestoreCars.gameObject.GetComponent<GestoreCars>().macchina.transform.GetChild(0).gameObject.SetActive(false);
            // The coroutine is started by name, so the string must match the method name
            // InitMacchina exactly.
            StartCoroutine("InitMacchina");
        }
    }

    IEnumerator InitMacchina()
    {
        while(GetComponent<Animation>().isPlaying){
        yield return null;
        }
        GestoreCars.gameObject.GetComponent<GestoreCars>().posizione = new Vector2(0, -7);
        GestoreCars.gameObject.GetComponent<GestoreCars>().macchina.transform.position = new Vector2(0, -7);
    }

    void Update()
    {
        if (Vector2.Distance(transform.position, new Vector2(0, -7)) < 0.1f)
        {
            transform.localScale = new Vector3(0.5f, 0.5f, 1);
            GestoreCars.gameObject.GetComponent<GestoreCars>().targetRotation = Quaternion.Euler(0, 0, 0);
            transform.GetComponent<SpriteRenderer>().color = Color.white;
        }
    }
}
