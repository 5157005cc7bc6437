/*
 * Moves the ninja to a chosen rock, landing 0.65 units above its centre with a short upward arc.
 * On arrival it reports back to GestoreNinja. SetDestination starts each jump, and Update moves
 * the ninja every frame until it arrives.
 */
using UnityEngine;

public class Ninja : MonoBehaviour
{
    private GameObject target;
    public GameObject gestore;
    public Vector2 posizioneIniziale;
    private float distanza, velocità;
    public bool attiva;

    // Start is called before the first frame update
    void Start()
    {
        posizioneIniziale = transform.position;        
    }

    // Update is called once per frame
    void Update()
    {   
        if(attiva)
        {
            // While farther than a third of the starting distance and more than 2.5 units away
            // horizontally, it also rises 3 units per second, giving long jumps an arc.
            if((Vector2.Distance(transform.position, new Vector2(target.transform.position.x, target.transform.position.y + 0.65f)) > distanza / 3) && (Mathf.Abs(transform.position.x - target.transform.position.x) > 2.5f))
                transform.Translate(0, 3 * Time.deltaTime, 0);

            // The step grows with the jump length plus 0.05. For a 5-unit jump at 60 fps that is
            // about 0.0167 × 6 + 0.05 ≈ 0.15 per frame, so long jumps take roughly as long as
            // short ones.
            if(transform.position != new Vector3(target.transform.position.x, target.transform.position.y + 0.65f) && attiva)  //Mappa l'evoluzione dello spostamento del ninja in linea retta lungo la traiettoria prefissata
                transform.position = Vector2.MoveTowards(transform.position, new Vector2(target.transform.position.x, target.transform.position.y + 0.65f), Time.deltaTime * (velocità * 1.2f) + 0.05f);
               
            if(Mathf.Approximately(transform.position.x, target.transform.position.x) && Mathf.Approximately(transform.position.y, target.transform.position.y + 0.65f))
            {   
                GetComponent<SpriteRenderer>().sprite = (Resources.Load<Sprite>("Immagini/Abilità strumentali/FunzioniEsecutive/MemoriaDiLavoro/Ninja/3"));
                attiva = false;
                
                // Landing on a rock whose sprite is named "RisorsaDx" hides GestoreNinja's ramen.
                if(target.GetComponent<SpriteRenderer>().sprite.name == "RisorsaDx")
                {
                    gestore.GetComponent<GestoreNinja>().ramen.SetActive(false);
                }

                // Verifica is started by name with the target rock, and only outside
                // GestoreNinja's demonstration.
                if(!gestore.GetComponent<GestoreNinja>().simulazioneAttiva)
                    gestore.GetComponent<GestoreNinja>().StartCoroutine("Verifica", target);
            }
        }
    }
    public void SetDestination(GameObject roccia)    //Imposta la traiettoria del movimento
    {
        // velocità measures to the rock's centre, while distanza measures to the landing point
        // above it.
        velocità = Vector2.Distance(transform.position, roccia.transform.position);
        distanza = Vector2.Distance(transform.position, new Vector2(roccia.transform.position.x, roccia.transform.position.y + 0.65f));
        GetComponent<SpriteRenderer>().sprite = (Resources.Load<Sprite>("Immagini/Abilità strumentali/FunzioniEsecutive/MemoriaDiLavoro/Ninja/1"));
        attiva = true;
        GetComponent<AudioSource>().Play();
        target = roccia;
    }
}
