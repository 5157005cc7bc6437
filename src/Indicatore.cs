using UnityEngine;

/// <summary>
/// Tip of the pin: records the name of the territory it is touching and highlights that territory's
/// child sprite while the contact lasts.
/// </summary>
public class Indicatore : MonoBehaviour
{
    public string territorio = "";

    void OnCollisionEnter2D(Collision2D collision)
    {
        transform.GetChild(0).gameObject.SetActive(true);
        collision.transform.GetChild(0).GetComponent<SpriteRenderer>().enabled = true;
        territorio = collision.gameObject.name;
        GetComponent<AudioSource>().Play();
    }

    /// <summary>
    /// Leaving the recorded territory clears the name; leaving any other collider keeps the
    /// current contact.
    /// </summary>
    void OnCollisionExit2D(Collision2D collision)
    {

        collision.transform.GetChild(0).GetComponent<SpriteRenderer>().enabled = false;
        if (territorio == collision.gameObject.name)
        {
            transform.GetChild(0).gameObject.SetActive(false);
            territorio = "";
        }
    }
}
