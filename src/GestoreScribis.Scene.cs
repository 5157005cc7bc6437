/*
 * Runs the Scribis screens that lead from a patient's saved lists, through word filters, to task
 * settings. The forward and back buttons check which of the three scene objects is active and
 * start the coroutine that opens the next or previous one. The modalità field decides whether
 * going back from settings returns to the filters or to the menu. List loading fetches the
 * patient's lists over REST and builds one button per list. The orthographic-structure handler
 * fills numbered slots in order, unlocking the next slot and resetting later ones, then
 * regenerates the list and closes the popup.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;
using RestSharp;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;

public partial class GestoreScribis : MonoBehaviour
{
    /// <summary>
    /// Applies the choice just clicked in the non-word popup to one slot of the structure panel.
    /// The first character of the popup title, '1' to '8', picks the slot: digit n writes the label
    /// at child n+1, so the slots sit at children 2 to 9. Any other first character does nothing at
    /// all, not even the list refresh. An empty title throws when it is indexed.
    /// </summary>
    public void GestioneStrutturaOrtograficaNonParole()
    {
        // Every branch has the same shape, shifted by one child: set or clear this slot, reset
        // each later slot to Tutte and lock its button, then start GeneraLista and WaitChiudi.
        if (PopUpNonParole.transform.GetChild(0).GetComponent<Text>().text[0] == '1')
        {
            // The button caption TUTTE is stored in the slot as Tutte, which is the text the other
            // checks in this method compare against.
            if (eventi.currentSelectedGameObject.GetComponentInChildren<Text>().text != "TUTTE")
            {
                strutturaOrtograficaNonParole.GetChild(2).GetChild(1).GetChild(2).GetComponent<Text>().text = eventi.currentSelectedGameObject.GetComponentInChildren<Text>().text;
                // The reset loop runs while i is below the count shown beside valoreAPiù plus 2,
                // so the last child it resets is count+1. For example, with a count of 5 in case
                // '1' it resets children 3 to 6. A count below 2 resets nothing, and int.Parse
                // throws if that text is not a whole number.
                if (strutturaOrtograficaNonParole.GetChild(3).GetChild(1).GetChild(2).GetComponent<Text>().text != "Tutte")
                    for (int i = 3; i < int.Parse(valoreAPiù.transform.parent.GetChild(1).GetComponent<Text>().text) + 2; i++)
                    {
                        strutturaOrtograficaNonParole.GetChild(i).GetChild(1).GetChild(2).GetComponent<Text>().text = "Tutte";
                        strutturaOrtograficaNonParole.GetChild(i).GetComponentInChildren<Button>().interactable = false;
                    }
                // Only the slot right after this one is unlocked here, so the slots can only be
                // filled one after another.
                strutturaOrtograficaNonParole.GetChild(3).GetComponentInChildren<Button>().interactable = true;
            }
            else
            {
                // Choosing TUTTE clears this slot and relocks every later slot up to count+1,
                // without unlocking the next one.
                strutturaOrtograficaNonParole.GetChild(2).GetChild(1).GetChild(2).GetComponent<Text>().text = "Tutte";
                for (int i = 3; i < int.Parse(valoreAPiù.transform.parent.GetChild(1).GetComponent<Text>().text) + 2; i++)
                {
                    strutturaOrtograficaNonParole.GetChild(i).GetChild(1).GetChild(2).GetComponent<Text>().text = "Tutte";
                    strutturaOrtograficaNonParole.GetChild(i).GetComponentInChildren<Button>().interactable = false;
                }
            }
            // GeneraLista and WaitChiudi run as separate coroutines started in the same frame;
            // neither waits for the other.
            StartCoroutine(GeneraLista());
            StartCoroutine(WaitChiudi());
        }
        else if (PopUpNonParole.transform.GetChild(0).GetComponent<Text>().text[0] == '2')
        {
            if (eventi.currentSelectedGameObject.GetComponentInChildren<Text>().text != "TUTTE")
            {
                // Digit 2 writes child 3 and resets from child 4. With a count of 5 that resets
                // children 4 to 6, and then unlocks the button of child 4.
                strutturaOrtograficaNonParole.GetChild(3).GetChild(1).GetChild(2).GetComponent<Text>().text = eventi.currentSelectedGameObject.GetComponentInChildren<Text>().text;
                if (strutturaOrtograficaNonParole.GetChild(3).GetChild(1).GetChild(2).GetComponent<Text>().text != "Tutte")
                    for (int i = 4; i < int.Parse(valoreAPiù.transform.parent.GetChild(1).GetComponent<Text>().text) + 2; i++)
                    {
                        strutturaOrtograficaNonParole.GetChild(i).GetChild(1).GetChild(2).GetComponent<Text>().text = "Tutte";
                        strutturaOrtograficaNonParole.GetChild(i).GetComponentInChildren<Button>().interactable = false;
                    }
                strutturaOrtograficaNonParole.GetChild(4).GetComponentInChildren<Button>().interactable = true;
            }
            else
            {
                strutturaOrtograficaNonParole.GetChild(3).GetChild(1).GetChild(2).GetComponent<Text>().text = "Tutte";
                for (int i = 4; i < int.Parse(valoreAPiù.transform.parent.GetChild(1).GetComponent<Text>().text) + 2; i++)
                {
                    strutturaOrtograficaNonParole.GetChild(i).GetChild(1).GetChild(2).GetComponent<Text>().text = "Tutte";
                    strutturaOrtograficaNonParole.GetChild(i).GetComponentInChildren<Button>().interactable = false;
                }
            }
            StartCoroutine(GeneraLista());
            StartCoroutine(WaitChiudi());
        }
        else if (PopUpNonParole.transform.GetChild(0).GetComponent<Text>().text[0] == '3')
        {
            if (eventi.currentSelectedGameObject.GetComponentInChildren<Text>().text != "TUTTE")
            {
                // Digit 3 writes child 4, resets from child 5 and unlocks child 5.
                strutturaOrtograficaNonParole.GetChild(4).GetChild(1).GetChild(2).GetComponent<Text>().text = eventi.currentSelectedGameObject.GetComponentInChildren<Text>().text;
                if (strutturaOrtograficaNonParole.GetChild(3).GetChild(1).GetChild(2).GetComponent<Text>().text != "Tutte")
                    for (int i = 5; i < int.Parse(valoreAPiù.transform.parent.GetChild(1).GetComponent<Text>().text) + 2; i++)
                    {
                        strutturaOrtograficaNonParole.GetChild(i).GetChild(1).GetChild(2).GetComponent<Text>().text = "Tutte";
                        strutturaOrtograficaNonParole.GetChild(i).GetComponentInChildren<Button>().interactable = false;
                    }
                strutturaOrtograficaNonParole.GetChild(5).GetComponentInChildren<Button>().interactable = true;
            }
            else
            {
                strutturaOrtograficaNonParole.GetChild(4).GetChild(1).GetChild(2).GetComponent<Text>().text = "Tutte";
                for (int i = 5; i < int.Parse(valoreAPiù.transform.parent.GetChild(1).GetComponent<Text>().text) + 2; i++)
                {
                    strutturaOrtograficaNonParole.GetChild(i).GetChild(1).GetChild(2).GetComponent<Text>().text = "Tutte";
                    strutturaOrtograficaNonParole.GetChild(i).GetComponentInChildren<Button>().interactable = false;
                }
            }
            StartCoroutine(GeneraLista());
            StartCoroutine(WaitChiudi());
        }
        else if (PopUpNonParole.transform.GetChild(0).GetComponent<Text>().text[0] == '4')
        {
            if (eventi.currentSelectedGameObject.GetComponentInChildren<Text>().text != "TUTTE")
            {
                // Digit 4 writes child 5, resets from child 6 and unlocks child 6.
                strutturaOrtograficaNonParole.GetChild(5).GetChild(1).GetChild(2).GetComponent<Text>().text = eventi.currentSelectedGameObject.GetComponentInChildren<Text>().text;
                if (strutturaOrtograficaNonParole.GetChild(3).GetChild(1).GetChild(2).GetComponent<Text>().text != "Tutte")
                    for (int i = 6; i < int.Parse(valoreAPiù.transform.parent.GetChild(1).GetComponent<Text>().text) + 2; i++)
                    {
                        strutturaOrtograficaNonParole.GetChild(i).GetChild(1).GetChild(2).GetComponent<Text>().text = "Tutte";
                        strutturaOrtograficaNonParole.GetChild(i).GetComponentInChildren<Button>().interactable = false;
                    }
                strutturaOrtograficaNonParole.GetChild(6).GetComponentInChildren<Button>().interactable = true;
            }
            else
            {
                strutturaOrtograficaNonParole.GetChild(5).GetChild(1).GetChild(2).GetComponent<Text>().text = "Tutte";
                for (int i = 6; i < int.Parse(valoreAPiù.transform.parent.GetChild(1).GetComponent<Text>().text) + 2; i++)
                {
                    strutturaOrtograficaNonParole.GetChild(i).GetChild(1).GetChild(2).GetComponent<Text>().text = "Tutte";
                    strutturaOrtograficaNonParole.GetChild(i).GetComponentInChildren<Button>().interactable = false;
                }
            }
            StartCoroutine(GeneraLista());
            StartCoroutine(WaitChiudi());
        }
        else if (PopUpNonParole.transform.GetChild(0).GetComponent<Text>().text[0] == '5')
        {
            if (eventi.currentSelectedGameObject.GetComponentInChildren<Text>().text != "TUTTE")
            {
                // Digit 5 writes child 6, resets from child 7 and unlocks child 7.
                strutturaOrtograficaNonParole.GetChild(6).GetChild(1).GetChild(2).GetComponent<Text>().text = eventi.currentSelectedGameObject.GetComponentInChildren<Text>().text;
                if (strutturaOrtograficaNonParole.GetChild(3).GetChild(1).GetChild(2).GetComponent<Text>().text != "Tutte")
                    for (int i = 7; i < int.Parse(valoreAPiù.transform.parent.GetChild(1).GetComponent<Text>().text) + 2; i++)
                    {
                        strutturaOrtograficaNonParole.GetChild(i).GetChild(1).GetChild(2).GetComponent<Text>().text = "Tutte";
                        strutturaOrtograficaNonParole.GetChild(i).GetComponentInChildren<Button>().interactable = false;
                    }
                strutturaOrtograficaNonParole.GetChild(7).GetComponentInChildren<Button>().interactable = true;
            }
            else
            {
                strutturaOrtograficaNonParole.GetChild(6).GetChild(1).GetChild(2).GetComponent<Text>().text = "Tutte";
                for (int i = 7; i < int.Parse(valoreAPiù.transform.parent.GetChild(1).GetComponent<Text>().text) + 2; i++)
                {
                    strutturaOrtograficaNonParole.GetChild(i).GetChild(1).GetChild(2).GetComponent<Text>().text = "Tutte";
                    strutturaOrtograficaNonParole.GetChild(i).GetComponentInChildren<Button>().interactable = false;
                }
            }
            StartCoroutine(GeneraLista());
            StartCoroutine(WaitChiudi());
        }
        else if (PopUpNonParole.transform.GetChild(0).GetComponent<Text>().text[0] == '6')
        {
            if (eventi.currentSelectedGameObject.GetComponentInChildren<Text>().text != "TUTTE")
            {
                // Digit 6 writes child 7, resets from child 8 and unlocks child 8.
                strutturaOrtograficaNonParole.GetChild(7).GetChild(1).GetChild(2).GetComponent<Text>().text = eventi.currentSelectedGameObject.GetComponentInChildren<Text>().text;
                if (strutturaOrtograficaNonParole.GetChild(3).GetChild(1).GetChild(2).GetComponent<Text>().text != "Tutte")
                    for (int i = 8; i < int.Parse(valoreAPiù.transform.parent.GetChild(1).GetComponent<Text>().text) + 2; i++)
                    {
                        strutturaOrtograficaNonParole.GetChild(i).GetChild(1).GetChild(2).GetComponent<Text>().text = "Tutte";
                        strutturaOrtograficaNonParole.GetChild(i).GetComponentInChildren<Button>().interactable = false;
                    }
                strutturaOrtograficaNonParole.GetChild(8).GetComponentInChildren<Button>().interactable = true;
            }
            else
            {
                strutturaOrtograficaNonParole.GetChild(7).GetChild(1).GetChild(2).GetComponent<Text>().text = "Tutte";
                for (int i = 8; i < int.Parse(valoreAPiù.transform.parent.GetChild(1).GetComponent<Text>().text) + 2; i++)
                {
                    strutturaOrtograficaNonParole.GetChild(i).GetChild(1).GetChild(2).GetComponent<Text>().text = "Tutte";
                    strutturaOrtograficaNonParole.GetChild(i).GetComponentInChildren<Button>().interactable = false;
                }
            }
            StartCoroutine(GeneraLista());
            StartCoroutine(WaitChiudi());
        }
        else if (PopUpNonParole.transform.GetChild(0).GetComponent<Text>().text[0] == '7')
        {
            if (eventi.currentSelectedGameObject.GetComponentInChildren<Text>().text != "TUTTE")
            {
                // Digit 7 writes child 8, resets from child 9 and unlocks child 9, the last slot.
                strutturaOrtograficaNonParole.GetChild(8).GetChild(1).GetChild(2).GetComponent<Text>().text = eventi.currentSelectedGameObject.GetComponentInChildren<Text>().text;
                if (strutturaOrtograficaNonParole.GetChild(9).GetChild(1).GetChild(2).GetComponent<Text>().text != "Tutte")
                    for (int i = 9; i < int.Parse(valoreAPiù.transform.parent.GetChild(1).GetComponent<Text>().text) + 2; i++)
                    {
                        strutturaOrtograficaNonParole.GetChild(i).GetChild(1).GetChild(2).GetComponent<Text>().text = "Tutte";
                        strutturaOrtograficaNonParole.GetChild(i).GetComponentInChildren<Button>().interactable = false;
                    }
                strutturaOrtograficaNonParole.GetChild(9).GetComponentInChildren<Button>().interactable = true;
            }
            else
            {
                strutturaOrtograficaNonParole.GetChild(8).GetChild(1).GetChild(2).GetComponent<Text>().text = "Tutte";
                for (int i = 9; i < int.Parse(valoreAPiù.transform.parent.GetChild(1).GetComponent<Text>().text) + 2; i++)
                {
                    strutturaOrtograficaNonParole.GetChild(i).GetChild(1).GetChild(2).GetComponent<Text>().text = "Tutte";
                    strutturaOrtograficaNonParole.GetChild(i).GetComponentInChildren<Button>().interactable = false;
                }
            }
            StartCoroutine(GeneraLista());
            StartCoroutine(WaitChiudi());
        }
        else if (PopUpNonParole.transform.GetChild(0).GetComponent<Text>().text[0] == '8')
        {
            // Digit 8 fills the last slot, child 9, so there is no later slot to reset or unlock.
            if (eventi.currentSelectedGameObject.GetComponentInChildren<Text>().text != "TUTTE")
                strutturaOrtograficaNonParole.GetChild(9).GetChild(1).GetChild(2).GetComponent<Text>().text = eventi.currentSelectedGameObject.GetComponentInChildren<Text>().text;
            else
                strutturaOrtograficaNonParole.GetChild(9).GetChild(1).GetChild(2).GetComponent<Text>().text = "Tutte";
            StartCoroutine(GeneraLista());
            StartCoroutine(WaitChiudi());
        }
    }

    /// <summary>
    /// Fills contenitoreListe with one button per saved list of the selected patient. The request
    /// is awaited, so frames keep running until the server answers, and the loading overlay is
    /// hidden on both success and failure.
    /// </summary>
    private async void CaricaListe()
    {
        // Lists are requested for GestoreInterfaccia.idStudenteSelezionato, and the bearer token
        // is read from the PlayerPrefs key token at the moment of the call.
        RestClient client = new RestClient("https://apps.server.example/ted-mobile/liste/" + GestoreInterfaccia.idStudenteSelezionato);
        RestRequest request = new RestRequest("", Method.Get);

        request.AddHeader("Content-Type", "application/json");
        request.AddHeader("x-app-ted", "");
        request.AddHeader("authorization", "Bearer " + PlayerPrefs.GetString("token"));
        // An await inside a MonoBehaviour resumes on Unity's main thread, which the Instantiate
        // and UI calls below require.
        RestResponse response = await client.ExecuteAsync(request);
        if (response.IsSuccessful)
        {
            // Each element of data is read for its id, nome and elenco keys. A missing key makes
            // the JToken indexer return null, and the ToString call on it then throws.
            foreach (var child in JObject.Parse(response.Content)["data"].Children())
            {
                GameObject nuovaLista = Instantiate(PrefabLista);
                // The button's GameObject name is set to the list's server id in text form.
                nuovaLista.name = child["id"].ToString();
                nuovaLista.transform.GetChild(1).GetChild(0).GetComponent<TextMeshProUGUI>().text = child["nome"].ToString();
                nuovaLista.transform.SetParent(contenitoreListe);
                // foreach gives each iteration its own child and nuovaLista, so every button's
                // delegate previews its own list. Spaces in elenco become line breaks, so "casa
                // pane" is shown on two lines. The element is reparsed so the preview gets its own
                // JObject.
                nuovaLista.GetComponent<Button>().onClick.AddListener(delegate
                {
                    MostraAnteprimaListaScelta(child["nome"].ToString(), child["elenco"].ToString().Replace(' ', '\n'), JObject.Parse(child.ToString()), nuovaLista);
                });

                // SetParent keeps world scale by default, which can change the local scale under a
                // scaled canvas. Resetting it to one gives the button the prefab's size.
                nuovaLista.transform.localScale = Vector3.one;
            }
        }
        else
        {
            string messaggio = "Caricamento liste fallito";
            // StatusCode is an HttpStatusCode whose name Unauthorized means HTTP 401. Only that
            // status gets the session message; any other failure shows the generic one.
            if (response.StatusCode.ToString() == "Unauthorized")
            {
                messaggio = "Sessione scaduta, Logout.";
            }
            MostraToast(messaggio);
        }
        caricamento.SetActive(false);
    }

    /// <summary>
    /// Advances one step from whichever scene is active, checked in the order lists, filters,
    /// settings. If none of the three is active, nothing happens.
    /// </summary>
    public void CambiaScenaAvanti()
    {
        if (ScenaListePaziente.activeSelf)
        {
            StartCoroutine("ApriScenaFiltri");
        }
        else if (ScenaFiltri.activeSelf)
        {
            // Leaving the filters needs at least one word in contenitoreParole. An empty list
            // shows a warning popup and the filters scene stays open.
            if (contenitoreParole.childCount > 0)
            {
                StartCoroutine("ApriScenaImpostazioni");
            }
            else
            {
                StartCoroutine(ApriPopup("Attenzione", "La lista non ha elementi al suo interno.", false));
            }
        }
        else if (ScenaImpostazioni.activeSelf)
        {
            // In settings the forward button reads Inizia, the label set by ApriScenaImpostazioni.
            StartCoroutine(AvviaMostraLista());
        }
    }

    /// <summary>
    /// Marks the session as working on a loaded list, so going back from settings leads to the menu
    /// instead of the filters, and then opens settings.
    /// </summary>
    private void UsaQuestaLista()
    {
        modalità = "Carica";
        StartCoroutine("ApriScenaImpostazioni");
    }

    private void GestioneCompito()
    {
        // The video path is built from the dropdown index, so value 2 plays Scribis2.mp4 from
        // StreamingAssets.
        video.url = System.IO.Path.Combine(Application.streamingAssetsPath, "Scribis" + DropdownCompito.value + ".mp4");
        // The size field's parent object is shown only for the first task, index 0, and hidden for
        // every other task.
        if (DropdownCompito.value == 0)
        {
            campoDimensione.transform.parent.gameObject.SetActive(true);
        }
        else
        {
            campoDimensione.transform.parent.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Steps back from the active scene. The lists and filters scenes both exit, while settings
    /// returns according to modalità. A modalità other than Crea or Carica leaves settings open.
    /// </summary>
    public void CambiaScenaIndietro()
    {
        if (ScenaListePaziente.activeSelf)
        {
            StartCoroutine("Esci");
        }
        else if (ScenaFiltri.activeSelf)
        {
            StartCoroutine("Esci");
        }
        else if (ScenaImpostazioni.activeSelf)
        {
            // Stopping by name only affects an AvviaAnteprima coroutine that was started with the
            // string overload of StartCoroutine.
            StopCoroutine("AvviaAnteprima");
            if (modalità == "Crea")
            {
                StartCoroutine("ApriScenaFiltri");
            }
            else if (modalità == "Carica")
            {
                StartCoroutine(ApriScenaMenu());
            }
        }
    }

    public IEnumerator ApriScenaImpostazioni()
    {
        // The EventSystem is off for 0.05 s of scaled time, so UI input is ignored during the
        // switch. If Time.timeScale were 0, this wait would never end.
        eventi.enabled = false;
        yield return new WaitForSeconds(0.05f);
        eventi.enabled = true;
        // The forward button now reads Inizia. Each navigation button is activated only if it is
        // currently hidden.
        ButtonAvanti.GetComponentInChildren<Text>().text = "Inizia";
        if (!ButtonAvanti.activeSelf)
        {
            ButtonAvanti.SetActive(true);
        }

        if (!Indietro.activeSelf)
        {
            Indietro.SetActive(true);
        }
        ScenaListePaziente.SetActive(false);
        ScenaFiltri.SetActive(false);
        ScenaImpostazioni.SetActive(true);
        // GestioneCompito is called after settings becomes active, so the video URL and the size
        // field match the current dropdown value.
        GestioneCompito();
    }

    public IEnumerator AvviaAnteprima()
    {
        // Yields one frame and ends. CambiaScenaIndietro stops it by name when leaving settings.
        yield return null;
    }
}
