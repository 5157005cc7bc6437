using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Card face that flips to face-up and/or glides to a target point; the two flags run independently
/// each frame, so both can animate at once.
/// </summary>
public class Carta : MonoBehaviour
{
    public GameObject Emoticons; //oggetto in interfaccia apffichiato solo quando la carta Ã¨ posizionata nel punto di confronto
    public bool ruota; //variabile di controllo per il giroo di carta
    public bool sposta; //variabile di controllo per lo spostamento della carta
    public Vector3 posizione; //variabile associata a posizione di target della carta

    void Update()
    {
        // Lerp toward zero yaw never lands exactly, so below 1 degree the rotation is snapped to
        // zero to let the else branch end the flip.
        if (ruota) {
            if (transform.rotation.eulerAngles.y > 0) {
                transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(0, 0, 0), 10 * Time.deltaTime);
                if (transform.rotation.eulerAngles.y < 1) {
                    transform.rotation = Quaternion.Euler(0, 0, 0);
                }
            }
            else {
                transform.rotation = Quaternion.Euler(0, 0, 0);
                ruota = false;
                // The hand card's collider is re-enabled only once the flip finishes, so a card
                // still turning cannot be clicked.
                if (GetComponent<BoxCollider2D>()) {
                    GetComponent<BoxCollider2D>().enabled = true;
                }
            }
        }
        if (sposta) {
            if (Vector3.Distance(transform.position, posizione) > 0.01f) {
                transform.position = Vector2.Lerp(transform.position, posizione, 10 * Time.deltaTime);
            }
            else {
                // Emoticons appear only when the card has reached its target within 0.01 units.
                Emoticons.SetActive(true);
                sposta = false;
            }
        }
    }
}
