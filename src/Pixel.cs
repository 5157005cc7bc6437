using UnityEngine;

/// <summary>
/// Classe dello script del singolo pixel per permetterne la colorazione
/// </summary>
public class Pixel : MonoBehaviour
{
    public GestorePixelArt gestore;
    // Start is called before the first frame update
    void Start()
    {

    }

    /// <summary>
    /// Click paints a single cell.
    /// </summary>
    private void OnMouseDown()
    {
        if (Input.GetKey(KeyCode.Mouse0))
        {
            this.GetComponent<SpriteRenderer>().color = gestore.coloreScelto;
        }
    }
    private void OnMouseEnter()
    {
        // Dragging with the button held paints every cell the pointer enters.
        if (Input.GetKey(KeyCode.Mouse0))
        {
            this.GetComponent<SpriteRenderer>().color = gestore.coloreScelto;
        }
    }
}
