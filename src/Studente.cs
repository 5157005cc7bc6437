/*
 * Data holder for one student; the challenge screen reads the name, the Sesso code (1 or 2 is
 * shown as a sex, any other value as a dash) and Data_n, a date string parsed to give the age.
 */
using Newtonsoft.Json;

public class Studente
{
    private string id;
    private string nome;
    private string cognome;
    private int sesso;
    private string data_n;
    private bool alunno;
    public string idClasse;

    public string Id { get => id; set => id = value; }
    public string Nome { get => nome; set => nome = value; }
    public string Cognome { get => cognome; set => cognome = value; }
    public int Sesso { get => sesso; set => sesso = value; }
    public string Data_n { get => data_n; set => data_n = value; }
    public bool Alunno { get => alunno; set => alunno = value; }
    public string IdClasse { get => idClasse; set => idClasse = value; }
}
