/// <summary>
/// Tipologia di quesito di una scheda didattica. Ogni nome è anche il valore della colonna "tipo"
/// del database dei quesiti e il nome del prefab in Prefab/Quesiti.
/// </summary>
public enum Tipologia
{
    // Vero o falso
    VF,
    // Scelta multipla: domanda testo, risposte testo
    SMTT,
    // Scelta multipla: domanda testo, risposte immagine
    SMTI,
    // Scelta multipla: domanda immagine, risposte testo
    SMIT,
    // Risposta multipla: domanda testo, risposte testo
    RMTT,
    // Collegamenti: quattro testi a sinistra, quattro testi a destra
    CTT44,
    // Collegamenti: quattro testi a sinistra, due testi a destra
    CTT42,
    // Collegamenti: quattro testi a sinistra, due immagini a destra
    CTI42
}
