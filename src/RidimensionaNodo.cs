/*
 * Resizes a node by dragging a handle that is a child of the node's text field. On press it
 * records the pointer in the field's local space and the field's size, and on drag it applies the
 * pointer's offset to both the rect and its BoxCollider2D, then moves the attached links. While
 * resizing, the manager's eventi component is disabled and the edit and colour buttons are hidden;
 * release restores them.
 */
using System.Collections.Generic;
using UnityEngine;

public class RidimensionaNodo : MonoBehaviour
{
    public GameObject modificaTestoNodo;
    public GameObject CambiaColoreSfondo;
    public GestoreMappeConcettuali gestoreMappeConcettuali;

    /// <summary>
    /// Links attached to the parent node, collected on press and repositioned on every drag step.
    /// </summary>
    private List<Collegamento> ListaCollegamentiAssociati;

    private RectTransform rectTransformInputField;
    private Vector2 posizioneInizialeMouse;
    private Vector2 dimensioniIniziali;

    // Start is called before the first frame update
    void Start()
    {
        rectTransformInputField = transform.parent.gameObject.GetComponent<RectTransform>();
    }

    private void OnMouseDown()
    {
        if (gestoreMappeConcettuali.InterazioneNodiBloccata)
            return;

        gestoreMappeConcettuali.bottoni.Play();
        gestoreMappeConcettuali.eventi.enabled = false;

        ListaCollegamentiAssociati = gestoreMappeConcettuali.ListaCollegamenti.FindAll(x => x.Nodo1 == transform.parent.gameObject || x.Nodo2 == transform.parent.gameObject);

        modificaTestoNodo.SetActive(false);
        CambiaColoreSfondo.SetActive(false);

        // The pointer's starting point, in the field's local coordinates; drag offsets are
        // measured from here.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransformInputField, Input.mousePosition, Camera.main, out posizioneInizialeMouse);
        dimensioniIniziali = rectTransformInputField.sizeDelta;
    }

    private void OnMouseDrag()
    {
        if (gestoreMappeConcettuali.InterazioneNodiBloccata)
            return;

        if (Input.touchCount == 1 || Input.GetMouseButton(0) && Input.touchCount == 0)
        {
            Vector2 posizioneMouseCorrente;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransformInputField, Input.mousePosition, Camera.main, out posizioneMouseCorrente);

            // Width grows as the pointer moves right and height grows as it moves down (negative
            // local y). Sizes are floored at 400×200, so a 500×300 field dragged by (+50, −80)
            // becomes 550×380.
            Vector2 differenza = posizioneMouseCorrente - posizioneInizialeMouse;
            rectTransformInputField.sizeDelta = new Vector2(Mathf.Max(400, dimensioniIniziali.x + differenza.x), Mathf.Max(200, dimensioniIniziali.y - differenza.y));
            rectTransformInputField.GetComponent<BoxCollider2D>().size = new Vector2(Mathf.Max(400, dimensioniIniziali.x + differenza.x), Mathf.Max(200, dimensioniIniziali.y - differenza.y));
            // The collider is offset by half its size right and down, so it spans the rect from
            // its top-left corner; for 550×380 the offset is (275, −190).
            rectTransformInputField.GetComponent<BoxCollider2D>().offset = new Vector2(rectTransformInputField.GetComponent<BoxCollider2D>().size.x / 2, -rectTransformInputField.GetComponent<BoxCollider2D>().size.y / 2);


            gestoreMappeConcettuali.AggiornaPosizioneCollegamenti(transform.parent.gameObject, ListaCollegamentiAssociati);
        }
    }

    private void OnMouseUp()
    {
        if (gestoreMappeConcettuali.InterazioneNodiBloccata)
            return;

        gestoreMappeConcettuali.bottoni.Play();

        modificaTestoNodo.SetActive(true);
        CambiaColoreSfondo.SetActive(true);

        gestoreMappeConcettuali.eventi.enabled = true;
    }
}
