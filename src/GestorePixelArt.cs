/*
 * Runs the Pixel Art activity. Start loads the 16x16 model image chosen in the parameter scene
 * into the Esempio grid. The colour buttons set the brush colour that Pixel scripts paint onto the
 * Quadro grid. verificaCorrettezza compares the two grids cell by cell, stores a result message in
 * GestorePixelArtParametri.risultati and returns to the parameter scene, which shows that message.
 */
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Classe che gestisce la scena dell'attività di PixelArt
/// </summary>
public class GestorePixelArt : MonoBehaviour
{
    /// <summary>
    /// Tiene traccia del sistema degli eventi per le interazioni dei diversi contronti UI
    /// </summary>
    public EventSystem eventi;

    /// <summary>
    /// Read by each Pixel when it is painted; starts as white.
    /// </summary>
    public Color coloreScelto;
    public Image puntaPennello;
    public Animation Pennello;
    public Transform Esempio;
    public Transform Quadro;
    /// <summary>
    /// Set by the parameter scene before this one loads; used as the PNG file name under
    /// StreamingAssets/PixelArt.
    /// </summary>
    public static string immagine;
    // Start is called before the first frame update
    void Start()
    {
        coloreScelto = Color.white;
        StartCoroutine("caricaIMG");
    }

    public void ScegliColore() {
        eventi.currentSelectedGameObject.GetComponent<Animation>().Play();
        coloreScelto = eventi.currentSelectedGameObject.GetComponent<Image>().color;
        puntaPennello.GetComponent<Image>().color = coloreScelto;
        // Rewinding to time 0 lets the brush animation replay on every pick, even while it is
        // still playing.
        Pennello["Pennello"].time = 0;
        Pennello.Play();
    }
    private IEnumerator caricaIMG()
    {
        string url = Path.Combine(Application.streamingAssetsPath, "PixelArt/"+ immagine + ".png");
        using (UnityWebRequest uwr = UnityWebRequest.Get(url))
        {
            yield return uwr.SendWebRequest();

            if (string.IsNullOrEmpty(uwr.error))
            {
                Texture2D texture = new Texture2D(16, 16);

                texture.LoadImage(uwr.downloadHandler.data);
                for (int i = 0; i < 16; i++)
                {
                    for (int j = 0; j < 16; j++)
                    {
                        // Texture rows count from the bottom, so row child 15 - j gets pixel row
                        // j. For i = 0, j = 0 the pixel at (15, 0) goes to row child 15, column
                        // child 15, and texture row 15 lands in row child 0.
                        Esempio.transform.GetChild(15 - j).GetChild(15 - i).GetComponent<SpriteRenderer>().color = texture.GetPixel(15 - i, j);
                    }
                }
            }
            else
            {
                Debug.Log(uwr.error);
            }
        }
    }
    public void verificaCorrettezza()
    {
        bool diverso = false;
        for(int i = 0;i < 16;i++)
        {
            for(int j=0;j<16;j++)
            {
                // Any mismatching cell sets the flag; break leaves only the inner loop, but once
                // set the flag stays true.
                if(Esempio.transform.GetChild(i).GetChild(j).GetComponent<SpriteRenderer>().color != Quadro.transform.GetChild(i).GetChild(j).GetComponent<SpriteRenderer>().color)
                {
                    diverso = true;
                    break;
                }
            }
        }
        if(diverso)
        {
            GestorePixelArtParametri.risultati = "Esercizio svolto in modo errato";
        }
        else
        {
            GestorePixelArtParametri.risultati = "Esercizio svolto in modo corretto";
        }
        SceneManager.LoadScene("PixelArtParametri");
    }
}
