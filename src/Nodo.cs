/*
 * Makes a concept-map node draggable, selectable and editable, with the shared state held by the
 * GestoreMappeConcettuali reference. Press, drag and release decide whether a tap feeds the
 * current link or delete mode, or whether the node is selected, moved and has its tools menu
 * opened. Three Animation clips show the tools menu, the text-editing panel and the colour
 * palette. Each clip plays forward to open and backward to close, and three flags record which
 * clip is open. The text field's listeners clean the typed text and lock the field again once
 * editing ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Nodo : MonoBehaviour
{
    private string ultimoTesto = "";
    private Vector3 offset;
    private Vector2 offsetTools = new Vector2();
    private bool trascina = false;
    /// <summary>
    /// Links whose Nodo1 or Nodo2 is this node, gathered on each press so that drag and release
    /// only reposition the links attached to this node.
    /// </summary>
    private List<Collegamento> ListaCollegamentiAssociati;
    /// <summary>
    /// Seconds the pointer has been held and dragging since selection, used to hide an open menu
    /// only after a real drag rather than a tap.
    /// </summary>
    private float tempoAttesaTools = 0;
    private int limiteInferioreDrag;
    private int limiteSuperioreDrag;
    private int limiteOrizzontaleDrag;
    public Button[] PaletteColori;
    public Button[] GestioneModificaTesto;
    public GestoreMappeConcettuali gestoreMappeConcettuali;
    public Button ModificaTestoNodoButton, CambiaColoreSfondoButton, RidimensionaNodoButton;
    public TMP_InputField InputFieldNodo;
    public Image Illuminazione;
    public bool animazioneToolsAttivo;
    public bool animazioneGestioneModificaTestoAttivo;
    public bool animazionePaletteColoriAttivo;

    // Start is called before the first frame update
    void Start()
    {
        // Drag limits depend on the map orientation. Only limiteSuperioreDrag is read afterwards,
        // to clamp y while dragging.
        if(gestoreMappeConcettuali.orientamento == "Verticale")
        {
            limiteInferioreDrag = -(1080 + 509);
            limiteSuperioreDrag = 1080 + 585;
            limiteOrizzontaleDrag = 1080 - 50;
        }
        else
        {
            limiteInferioreDrag = -(1080);
            limiteSuperioreDrag = 1080 + 70;
            limiteOrizzontaleDrag = 1080 + 465;
        }

        // The sprite path ends with stileNodo, and the glow sprite uses the same name with an
        // IlluminazioneNodo prefix, so both assets must exist under Resources for each style.
        InputFieldNodo.GetComponent<Image>().sprite = Resources.Load<Sprite>("Immagini/Tools/Mappe concettuali/" + gestoreMappeConcettuali.stileNodo);
        InputFieldNodo.GetComponent<Image>().pixelsPerUnitMultiplier = 1.5f;
        Illuminazione.GetComponent<Image>().sprite = Resources.Load<Sprite>("Immagini/Tools/Mappe concettuali/IlluminazioneNodo" + gestoreMappeConcettuali.stileNodo);
        Illuminazione.GetComponent<Image>().pixelsPerUnitMultiplier = 1.5f;

        // Coroutines are started by string name, so the strings here and below must match the
        // method names exactly.
        ModificaTestoNodoButton.onClick.AddListener(() => StartCoroutine("ModificaTesto"));
        CambiaColoreSfondoButton.onClick.AddListener(() => ApriPaletteColori());
        // Each palette button passes its own index, so PaletteColori needs at least five entries
        // or Start throws.
        PaletteColori[0].onClick.AddListener(() => ChiudiPaletteColori(0));
        PaletteColori[1].onClick.AddListener(() => ChiudiPaletteColori(1));
        PaletteColori[2].onClick.AddListener(() => ChiudiPaletteColori(2));
        PaletteColori[3].onClick.AddListener(() => ChiudiPaletteColori(3));
        PaletteColori[4].onClick.AddListener(() => ChiudiPaletteColori(4));

        InputFieldNodo.onValueChanged.AddListener((a) => OnValueChangedInputField());
        // Cleanup after editing runs as a coroutine so that it can wait for the end of the frame
        // before locking the field.
        InputFieldNodo.onEndEdit.AddListener((a) => StartCoroutine("OnEndEditInputField"));
    }


    /// <summary>
    /// Picks one of two paths on press: in a link or delete mode it only records the press point
    /// for the tap test in OnMouseUp, otherwise it selects this node and prepares the drag.
    /// </summary>
    private void OnMouseDown()
    {
        if (gestoreMappeConcettuali.InterazioneNodiBloccata)
            return;

        gestoreMappeConcettuali.bottoni.Play();

        ListaCollegamentiAssociati = gestoreMappeConcettuali.ListaCollegamenti.FindAll(x => x.Nodo1 == gameObject || x.Nodo2 == gameObject);

        //Azioni per poter creare o eliminare collegamenti
        if (gestoreMappeConcettuali.modalitàCreaCollegamento || gestoreMappeConcettuali.modalitàEliminaNodo || gestoreMappeConcettuali.modalitàEliminaCollegamento || gestoreMappeConcettuali.modalitàModificaTestoCollegamento)
        {
            // The press position in screen pixels; OnMouseUp treats the gesture as a tap only if
            // the release lands within 50 pixels of it.
            this.offsetTools = Input.mousePosition;
        }
        //Azioni per poter selezionare e spostare il nodo
        else if (!gestoreMappeConcettuali.modalitàCreaNodo && gestoreMappeConcettuali.CheckButtonClick() && gestoreMappeConcettuali.eventi.enabled)
        {
            // A second click sound plays only when the node was not already lit, i.e. on a fresh
            // selection.
            if (!Illuminazione.enabled)
                gestoreMappeConcettuali.bottoni.Play();

            gestoreMappeConcettuali.panCameraAttivo = false;

            Illuminazione.enabled = true;
            trascina = true;
            gestoreMappeConcettuali.DecreasePosizione();


            // Only one node stays selected: the previous selection, if it is a different node,
            // closes its menus and loses its glow first.
            if (gestoreMappeConcettuali.ElementoSelezionato != null && gestoreMappeConcettuali.ElementoSelezionato != gameObject)
                gestoreMappeConcettuali.ElementoSelezionato.GetComponent<Nodo>().DeselezionaNodo();

            tempoAttesaTools = 0;

            // SetAsLastSibling draws the node after its siblings so it appears on top. Its z comes
            // from posizioneZ, read after DecreasePosizione, so swapping these calls changes the
            // value used.
            transform.SetAsLastSibling();
            transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, gestoreMappeConcettuali.posizioneZ);

            gestoreMappeConcettuali.ElementoSelezionato = gameObject;
            // World-space gap between the node and the pointer; adding it back while dragging
            // keeps the grab point under the finger instead of snapping the node's centre to it.
            offset = gameObject.transform.localPosition - Camera.main.ScreenToWorldPoint(Input.mousePosition);

        }
    }

    private void OnMouseDrag()
    {
        if (gestoreMappeConcettuali.InterazioneNodiBloccata)
            return;

        // && binds tighter than ||, so this reads as one touch, or the left mouse button held with
        // no touches.
        if (Input.touchCount == 1 || Input.GetMouseButton(0) && Input.touchCount == 0)
        {
            // Dragging requires this node to be the selected one and the pointer to be outside the
            // MenuElementi circle collider.
            if (trascina && gestoreMappeConcettuali.ElementoSelezionato == gameObject && !gestoreMappeConcettuali.MenuElementi.GetComponent<CircleCollider2D>().OverlapPoint(Input.mousePosition))
            {
                tempoAttesaTools += Time.deltaTime;


                // Once the hold passes 0.3 s, whichever menu is open is played backward to close.
                // The else-if chain closes at most one menu per frame.
                if (animazioneToolsAttivo && tempoAttesaTools > 0.3f)
                {
                    StartCoroutine("ApparizioneToolsNodo", false);
                    animazioneToolsAttivo = false;
                }
                else if (animazionePaletteColoriAttivo && tempoAttesaTools > 0.3f)
                {
                    StartCoroutine("ApparizionePaletteColori", false);
                    animazionePaletteColoriAttivo = false;
                }
                else if (animazioneGestioneModificaTestoAttivo && tempoAttesaTools > 0.3f)
                {
                    StartCoroutine("ApparizioneGestioneModificaTesto", false);
                    animazioneGestioneModificaTestoAttivo = false;
                }


                transform.position = Camera.main.ScreenToWorldPoint(Input.mousePosition) + offset;
                // Clamps only the upper edge; for example, in vertical mode a y of 1700 is reset
                // to 1665.
                if (transform.position.y > limiteSuperioreDrag)
                    transform.position = new Vector2(transform.position.x, limiteSuperioreDrag);

                gestoreMappeConcettuali.AggiornaPosizioneCollegamenti(this.gameObject, ListaCollegamentiAssociati);
            }
        }
        else if (Input.touchCount == 2)
        {
            // A second finger turns the gesture into a camera pan, and the hold timer restarts so
            // no menu closes because of it.
            tempoAttesaTools = 0;
            gestoreMappeConcettuali.AttivaPan();
            gestoreMappeConcettuali.AggiornaPosizioneCollegamenti(this.gameObject, ListaCollegamentiAssociati);
        }
    }

    /// <summary>
    /// Checks on release, in order: delete-node mode, create-link mode, delete-link mode,
    /// edit-link-text mode, and finally selection. The annullaTools flag and a release inside the
    /// MenuElementi circle cancel every mode action.
    /// </summary>
    private void OnMouseUp()
    {
        if (gestoreMappeConcettuali.InterazioneNodiBloccata)
            return;

        gestoreMappeConcettuali.bottoni.Play();

        //Azioni per eliminare il nodo
        if (gestoreMappeConcettuali.modalitàEliminaNodo && !gestoreMappeConcettuali.annullaTools && !gestoreMappeConcettuali.MenuElementi.GetComponent<CircleCollider2D>().OverlapPoint(Input.mousePosition))
        {
            // Tap test, for example: press at (100,100) and release at (130,140) gives distance
            // 50, which is not below 50, so nothing is deleted.
            if (Vector2.Distance(Input.mousePosition, offsetTools) < 50)
            {
                gestoreMappeConcettuali.StartCoroutine("DestroyNodo", gameObject);
            }
        }
        //Azioni per creare il collegamento
        else if (gestoreMappeConcettuali.modalitàCreaCollegamento && !gestoreMappeConcettuali.annullaTools && !gestoreMappeConcettuali.MenuElementi.GetComponent<CircleCollider2D>().OverlapPoint(Input.mousePosition))
        {
            if (Vector2.Distance(Input.mousePosition, offsetTools) < 50)
            {
                gestoreMappeConcettuali.bottoni.Play();

                // Tapping the node already stored as Nodo1Collegamento does not raise the counter,
                // so the same node cannot fill both ends of a link.
                if (gestoreMappeConcettuali.Nodo1Collegamento != gameObject)
                {
                    gestoreMappeConcettuali.numeroNodiSelezionatiPerCollegamento++;
                }


                // A count of 1 stores and lights the first node and updates the hint; a count of 2
                // stores the second node and lets the manager create the link.
                if (gestoreMappeConcettuali.numeroNodiSelezionatiPerCollegamento == 1)
                {
                    Illuminazione.enabled = true;
                    gestoreMappeConcettuali.Nodo1Collegamento = gameObject;
                    gestoreMappeConcettuali.Suggerimenti.text = "Seleziona un altro nodo per creare il collegamento";
                }
                else if (gestoreMappeConcettuali.numeroNodiSelezionatiPerCollegamento == 2)
                {
                    gestoreMappeConcettuali.Nodo2Collegamento = gameObject;
                    gestoreMappeConcettuali.CreaCollegamento();
                }
            }
        }
        //Azioni per eliminare il collegamento
        else if (gestoreMappeConcettuali.modalitàEliminaCollegamento && !gestoreMappeConcettuali.annullaTools && !gestoreMappeConcettuali.MenuElementi.GetComponent<CircleCollider2D>().OverlapPoint(Input.mousePosition))
        {
            if (Vector2.Distance(Input.mousePosition, offsetTools) < 50)
            {
                gestoreMappeConcettuali.bottoni.Play();

                // Same two-tap counting as link creation, but the second tap starts the manager's
                // EliminaCollegamento coroutine.
                if (gestoreMappeConcettuali.Nodo1Collegamento != gameObject)
                {
                    gestoreMappeConcettuali.numeroNodiSelezionatiPerCollegamento++;
                }


                if (gestoreMappeConcettuali.numeroNodiSelezionatiPerCollegamento == 1)
                {
                    Illuminazione.enabled = true;
                    gestoreMappeConcettuali.Suggerimenti.text = "Seleziona un altro nodo per eliminare il loro collegamento";
                    gestoreMappeConcettuali.Nodo1Collegamento = gameObject;
                }
                else if (gestoreMappeConcettuali.numeroNodiSelezionatiPerCollegamento == 2)
                {
                    gestoreMappeConcettuali.Nodo2Collegamento = gameObject;
                    gestoreMappeConcettuali.StartCoroutine("EliminaCollegamento");
                }
            }
        }
        //Azioni per modificare il collegamento
        else if (gestoreMappeConcettuali.modalitàModificaTestoCollegamento && !gestoreMappeConcettuali.annullaTools && !gestoreMappeConcettuali.MenuElementi.GetComponent<CircleCollider2D>().OverlapPoint(Input.mousePosition))
        {
            if (Vector2.Distance(Input.mousePosition, offsetTools) < 50)
            {
                gestoreMappeConcettuali.bottoni.Play();

                // Same two-tap counting, ending in ModificaTestoCollegamento on the manager.
                if (gestoreMappeConcettuali.Nodo1Collegamento != gameObject)
                {
                    gestoreMappeConcettuali.numeroNodiSelezionatiPerCollegamento++;
                }


                if (gestoreMappeConcettuali.numeroNodiSelezionatiPerCollegamento == 1)
                {
                    Illuminazione.enabled = true;
                    gestoreMappeConcettuali.Suggerimenti.text = "Seleziona un altro nodo per modificare il testo del loro collegamento";
                    gestoreMappeConcettuali.Nodo1Collegamento = gameObject;
                }
                else if (gestoreMappeConcettuali.numeroNodiSelezionatiPerCollegamento == 2)
                {
                    gestoreMappeConcettuali.Nodo2Collegamento = gameObject;
                    gestoreMappeConcettuali.ModificaTestoCollegamento();
                }
            }
        }
        //Azioni per aprire i Tools del nodo. Bisogna controllare se il nodo è stato trascinato o se è stato rilasciato e basta.
        else if (gestoreMappeConcettuali.ElementoSelezionato == gameObject)
        {
            // With no menu open, a release opens the tools menu. If the text panel is open, the
            // field gets focus again instead.
            tempoAttesaTools = 0;
            gestoreMappeConcettuali.AttivaPan();

            if (!animazioneToolsAttivo && !animazionePaletteColoriAttivo && !animazioneGestioneModificaTestoAttivo)
                StartCoroutine("ApparizioneToolsNodo", true);
            else if (animazioneGestioneModificaTestoAttivo)
            {
                InputFieldNodo.interactable = true;
                InputFieldNodo.Select();
            }
        }


        gestoreMappeConcettuali.AggiornaPosizioneCollegamenti(this.gameObject, ListaCollegamentiAssociati);
    }

    /// <summary>
    /// statoTools true opens the tools menu: it waits until no clip on this node is playing, clears
    /// the other menu flags, and plays forward from 0, but only if the node is still selected.
    /// false plays the clip backward to close it.
    /// </summary>
    IEnumerator ApparizioneToolsNodo(bool statoTools)
    {
        var animazioneToolsNodo = GetComponent<Animation>()["ApparizioneToolsNodo"];

        //Premiamo il nodo
        if (statoTools)
        {
            while (GetComponent<Animation>().isPlaying)
                yield return null;

            animazioneGestioneModificaTestoAttivo = false;
            animazionePaletteColoriAttivo = false;


            if (gestoreMappeConcettuali.ElementoSelezionato == gameObject)
            {
                animazioneToolsAttivo = true;
                animazioneToolsNodo.speed = 1;
                animazioneToolsNodo.time = 0;
                GetComponent<Animation>().Play("ApparizioneToolsNodo");
            }
        }
        //Spostiamo il nodo
        else if (!GetComponent<Animation>().IsPlaying("ApparizioneToolsNodo") || animazioneToolsNodo.speed != -1 || !GetComponent<Animation>().IsPlaying("ApparizioneToolsNodo"))
        {
            // A negative speed plays the clip backward. If time is 0 (clip idle at its start), it
            // is moved to the clip length so the reverse run starts at the fully open frame.
            animazioneToolsNodo.speed = -1;

            if (animazioneToolsNodo.time == 0)
                animazioneToolsNodo.time = animazioneToolsNodo.length;

            GetComponent<Animation>().Play("ApparizioneToolsNodo");
        }
    }

    /// <summary>
    /// Same open/close pattern as ApparizioneToolsNodo, applied to the text-editing panel; opening
    /// also hides the placeholder so an empty field shows no hint text while typing.
    /// </summary>
    IEnumerator ApparizioneGestioneModificaTesto(bool statoTools)
    {
        var animazioneGestioneModificaTesto = GetComponent<Animation>()["ApparizioneGestioneModificaTesto"];

        //Premiamo il nodo
        if (statoTools)
        {
            while (GetComponent<Animation>().isPlaying)
                yield return null;

            animazioneToolsAttivo = false;


            if (gestoreMappeConcettuali.ElementoSelezionato == gameObject)
            {
                animazioneGestioneModificaTestoAttivo = true;
                animazioneGestioneModificaTesto.speed = 1;
                animazioneGestioneModificaTesto.time = 0;
                InputFieldNodo.placeholder.gameObject.SetActive(false);
                GetComponent<Animation>().Play("ApparizioneGestioneModificaTesto");
            }
        }
        //Spostiamo il nodo
        else if (!GetComponent<Animation>().IsPlaying("ApparizioneGestioneModificaTesto") || animazioneGestioneModificaTesto.speed != -1 || !GetComponent<Animation>().IsPlaying("ApparizioneGestioneModificaTesto"))
        {
            animazioneGestioneModificaTesto.speed = -1;

            if (animazioneGestioneModificaTesto.time == 0)
                animazioneGestioneModificaTesto.time = animazioneGestioneModificaTesto.length;

            GetComponent<Animation>().Play("ApparizioneGestioneModificaTesto");
        }
    }

    /// <summary>
    /// Same open/close pattern for the colour palette; opening clears only the tools flag, as the
    /// tools menu is what it replaces.
    /// </summary>
    IEnumerator ApparizionePaletteColori(bool statoTools)
    {
        var animazionePaletteColori = GetComponent<Animation>()["ApparizionePaletteColori"];

        //Premiamo il nodo
        if (statoTools)
        {
            while (GetComponent<Animation>().isPlaying)
                yield return null;

            animazioneToolsAttivo = false;

            if (gestoreMappeConcettuali.ElementoSelezionato == gameObject)
            {
                animazionePaletteColoriAttivo = true;
                animazionePaletteColori.speed = 1;
                animazionePaletteColori.time = 0;
                GetComponent<Animation>().Play("ApparizionePaletteColori");
            }
        }
        //Spostiamo il nodo
        else if (!GetComponent<Animation>().IsPlaying("ApparizionePaletteColori") || animazionePaletteColori.speed != -1 || !GetComponent<Animation>().IsPlaying("ApparizionePaletteColori"))
        {
            animazionePaletteColori.speed = -1;

            if (animazionePaletteColori.time == 0)
                animazionePaletteColori.time = animazionePaletteColori.length;

            GetComponent<Animation>().Play("ApparizionePaletteColori");
        }
    }

    #region Tools Gestione Nodo

    /// <summary>
    /// Saves the current text so AnnullaModificaTesto can restore it, swaps the tools menu for the
    /// edit panel, then waits 0.1 s before unlocking and focusing the field.
    /// </summary>
    IEnumerator ModificaTesto()
    {
        gestoreMappeConcettuali.bottoni.Play();

        ultimoTesto = InputFieldNodo.text;

        StartCoroutine("ApparizioneToolsNodo", false);
        StartCoroutine("ApparizioneGestioneModificaTesto", true);

        yield return new WaitForSeconds(0.1f);

        InputFieldNodo.interactable = true;
        InputFieldNodo.Select();
    }

    /// <summary>
    /// Closes the tools menu and opens the palette in its place; the opening half waits until the
    /// closing clip has finished.
    /// </summary>
    void ApriPaletteColori()
    {
        gestoreMappeConcettuali.bottoni.Play();

        StartCoroutine("ApparizioneToolsNodo", false);
        StartCoroutine("ApparizionePaletteColori", true);
    }

    /// <summary>
    /// Waits for the end of the frame before locking the field, then swaps the edit panel back for
    /// the tools menu.
    /// </summary>
    IEnumerator ChiudiGestioneModificaTesto()
    {
        yield return new WaitForEndOfFrame();

        InputFieldNodo.interactable = false;

        StartCoroutine("ApparizioneGestioneModificaTesto", false);
        StartCoroutine("ApparizioneToolsNodo", true);
    }

    /// <summary>
    /// Keeps the typed text; MoveTextEnd(false) puts the caret at the end without selecting, and
    /// the field is locked before the panel closes.
    /// </summary>
    public void ConfermaModificaTesto()
    {
        gestoreMappeConcettuali.bottoni.Play();

        if(string.IsNullOrEmpty(InputFieldNodo.text))
            InputFieldNodo.text = "";

        InputFieldNodo.MoveTextEnd(false);

        InputFieldNodo.interactable = false;

        StartCoroutine("ChiudiGestioneModificaTesto");
    }

    /// <summary>
    /// Restores the text saved by ModificaTesto, discarding the edits, then closes the panel like a
    /// confirm.
    /// </summary>
    public void AnnullaModificaTesto()
    {
        gestoreMappeConcettuali.bottoni.Play();

        InputFieldNodo.text = ultimoTesto;

        if (string.IsNullOrEmpty(InputFieldNodo.text))
            InputFieldNodo.text = "";

        InputFieldNodo.MoveTextEnd(false);

        StartCoroutine("ChiudiGestioneModificaTesto");
    }

    /// <summary>
    /// Copies the chosen palette button's colour onto the field background, then swaps the palette
    /// back for the tools menu.
    /// </summary>
    void ChiudiPaletteColori(int posizioneColore)
    {
        gestoreMappeConcettuali.bottoni.Play();

        InputFieldNodo.GetComponent<Image>().color = PaletteColori[posizioneColore].GetComponent<Image>().color;

        StartCoroutine("ApparizionePaletteColori", false);
        StartCoroutine("ApparizioneToolsNodo", true);
    }

    /// <summary>
    /// Each branch fires only when its flag is set and its clip is either playing forward (speed 1)
    /// or not playing. The else-if chain closes at most one menu, and the glow is always turned
    /// off.
    /// </summary>
    public void DeselezionaNodo()
    {
        //Quando si seleziona un nodo, chiude l'animazione di deselezione, se essa è già in riproduzione. Inoltre si chiude, solitamente, anche l'animazione di questo nodo che sta per essere chiuso.
        if (animazioneToolsAttivo && (GetComponent<Animation>().IsPlaying("ApparizioneToolsNodo") && GetComponent<Animation>()["ApparizioneToolsNodo"].speed == 1 || !GetComponent<Animation>().IsPlaying("ApparizioneToolsNodo")))
        {
            StartCoroutine("ApparizioneToolsNodo", false);
            animazioneToolsAttivo = false;
        }
        else if (animazioneGestioneModificaTestoAttivo && (GetComponent<Animation>().IsPlaying("ApparizioneGestioneModificaTesto") && GetComponent<Animation>()["ApparizioneGestioneModificaTesto"].speed == 1 || !GetComponent<Animation>().IsPlaying("ApparizioneGestioneModificaTesto")))
        {
            StartCoroutine("ApparizioneGestioneModificaTesto", false);
            animazioneGestioneModificaTestoAttivo = false;
        }
        else if (animazionePaletteColoriAttivo && (GetComponent<Animation>().IsPlaying("ApparizionePaletteColori") && GetComponent<Animation>()["ApparizionePaletteColori"].speed == 1 || !GetComponent<Animation>().IsPlaying("ApparizionePaletteColori")))
        {
            StartCoroutine("ApparizionePaletteColori", false);
            animazionePaletteColoriAttivo = false;
        }

        Illuminazione.enabled = false;
    }

    /// <summary>
    /// Each pair of spaces becomes one space.
    /// </summary>
    public void OnValueChangedInputField()
    {
        InputFieldNodo.text = InputFieldNodo.text.Replace("  ", " ");
        // ';' and '|' are removed because they separate the records and fields of the saved map text.
        InputFieldNodo.text = InputFieldNodo.text.Replace(";", "").Replace("|", "");
    }

    /// <summary>
    /// Runs after the frame so other end-edit handling sees the field first. It then locks the
    /// field, trims surrounding whitespace, and shows the placeholder again if nothing is left.
    /// </summary>
    IEnumerator OnEndEditInputField()
    {
        yield return new WaitForEndOfFrame();

        InputFieldNodo.interactable = false;

        InputFieldNodo.text = InputFieldNodo.text.Trim();
        if (string.IsNullOrEmpty(InputFieldNodo.text))
            InputFieldNodo.placeholder.gameObject.SetActive(true);

    }
    #endregion
}
