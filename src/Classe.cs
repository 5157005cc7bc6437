/*
 * Plain data holder for one Classe: school, id, year, ordinamento and section as strings, plus the
 * ids of its users.
 */
using System.Collections.Generic;

public class Classe
{
    private string scuola;
    private string id;
    private string anno;
    private string ordinamento;
    private string sezione;

    /// <summary>
    /// Has no initializer, so it stays null until the setter assigns a list.
    /// </summary>
    private List<string> listaIdUtenti;

    public string Scuola { get => scuola; set => scuola = value; }
    public string Id { get => id; set => id = value; }
    public string Anno { get => anno; set => anno = value; }
    public string Ordinamento { get => ordinamento; set => ordinamento = value; }
    public string Sezione { get => sezione; set => sezione = value; }
    public List<string> ListaIdUtenti { get => listaIdUtenti; set => listaIdUtenti = value; }
}
