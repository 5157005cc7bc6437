using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Card back that travels from the deck to a slot, turns 90 degrees edge-on, then hands over to the
/// face card it activates.
/// </summary>
public class Dorso : MonoBehaviour
{
    public Vector3 posizione; //Posizione dove la carta dovrÃ  essere spostata
    public Vector3 posizioneIniziale; //Posizione originale della carta
    public bool sposta;
    public bool avversario;         //variabile di controllo se la carta Ã¨ avversaria o meno    
    public bool ruota;              //variabile di controllo per il giro di carta
    public GameObject CartaDaAttivare;      //carta che si attiverÃ  dopo il giro
    public int numero;              //numero di elementi sulla carta
    public int seme;                //eventuale corrispondenza tra i 3 semi dei simboli delle due carte
    public Sprite img;              //sprite che contiene l'immagine dei vari simboli della carta

    bool suonoRuota;
    private void Awake()
    {
        // Both the target and the home position start at the spawn point, so sposta stays idle
        // until a new posizione is assigned.
        posizione = posizioneIniziale = transform.position; //setto la posizione iniziale di carta
    }
    void Update()
    {
        if (sposta) { //coroutine false di spostamento di carta
            if (Vector3.Distance(transform.position, posizione) > 0.01f) {
                transform.position = Vector2.Lerp(transform.position, posizione, 10 * Time.deltaTime);//movimento avanzamento carte
            }
            else if (transform.rotation.eulerAngles.y < 90 && !avversario) { //giro di carta
                // 5 degrees per frame gives 18 frames to reach 90, independent of frame rate.
                transform.Rotate(0, 5, 0);
                // suonoRuota keeps the flip sound to a single play per turn.
                if (!suonoRuota) {
                    GetComponent<AudioSource>().Play();
                    suonoRuota = true;
                }
            }
            else {
                suonoRuota = false;
                sposta = false;
                // The back returns to the deck at once, so the same object can be sent out again
                // for the next slot.
                transform.position = posizione = posizioneIniziale; //ritorna al centro di mazzo
                transform.rotation = Quaternion.Euler(0, 0, 0);
                CartaDaAttivare.SetActive(true); //attiva la carta in attesa di giro
                // Five symbol slots on a face; numero must stay within 0..5 or indexing the
                // shrinking list fails.
                List<int> posizioni = new List<int>();//creazione lista di int da 0 a 4
                for (int i = 0; i < 5; i++)
                {
                    posizioni.Add(i);
                }
                // Each symbol takes a distinct random slot: with numero 3, three of the five
                // children turn on and the list shrinks from 5 to 2.
                for (int j = 0; j < numero; j++) { //assegna randomicamente la posizione dei simboli
                    int indice = Random.Range(0, posizioni.Count);
                    CartaDaAttivare.transform.GetChild(posizioni[indice]).gameObject.SetActive(true);
                    CartaDaAttivare.transform.GetChild(posizioni[indice]).gameObject.GetComponent<SpriteRenderer>().sprite = img;
                    posizioni.Remove(posizioni[indice]);
                }
                // Only the player's cards flip face-up on arrival; opponent faces stay hidden
                // until revealed.
                if (!avversario) {
                    CartaDaAttivare.GetComponent<Carta>().ruota = true;
                }
            }
        }
       
        else if (ruota) { //coroutine di giro di carta
            if (transform.rotation.eulerAngles.y < 90) {
                transform.Rotate(0, 5, 0);
                if (!suonoRuota) {
                    GetComponent<AudioSource>().Play();
                    suonoRuota = true;
                }
            }
            else {
                // Snapping to exactly 90 ends overshoot from the 5-degree steps, leaving the back
                // edge-on.
                transform.localRotation = Quaternion.Euler(0, 90, 0);
                suonoRuota = false;
                ruota = false;
                CartaDaAttivare.SetActive(true); //attiva la carta in attesa di confronto
                // The face under an opponent card both flips and slides, so it lands on the
                // comparison point and shows the emoticons.
                CartaDaAttivare.GetComponent<Carta>().ruota = true; //fa il giro della seconda carta da posizionare sopra
                CartaDaAttivare.GetComponent<Carta>().sposta = true; //sposta la nuova carta sopra la prima
            }
        }
    }
}
