/// <summary>
/// Holds one record as public, mutable string fields, with no logic or validation.
/// </summary>
public class Mappa
{
    public string id;
    public string email;
    public string terapista;
    public string scuola;
    public string titolo;
    public string materia;
    public string mappa;
    /// <summary>
    /// Timestamps are kept as plain strings, so no format is parsed or enforced.
    /// </summary>
    public string createdAt;
    public string updatedAt;
}
