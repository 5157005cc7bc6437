using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine.UI;

public partial class GestoreSentenceCorrector
{
    private System.Random casualeErrori = new System.Random();

    // Forme errate dei digrammi e dei trigrammi: manca la lettera che fa il suono
    private Dictionary<string, string> erroriDigrammi = new Dictionary<string, string>()
    {
        { "gli", "li" }, { "gn", "n" }, { "sce", "se" }, { "sci", "si" }, { "ch", "c" }, { "gh", "g" },
        { "cia", "ca" }, { "cio", "co" }, { "ciu", "cu" }, { "gia", "ga" }, { "gio", "go" }, { "giu", "gu" }
    };
    private Dictionary<string, string> erroriTrigrammi = new Dictionary<string, string>()
    {
        { "glia", "gla" }, { "glie", "gle" }, { "glio", "glo" }, { "scia", "sca" }, { "scie", "sce" }, { "scio", "sco" }, { "sciu", "scu" },
        { "ghia", "gia" }, { "ghie", "gie" }, { "ghio", "gio" }, { "ghiu", "giu" }, { "chia", "cia" }, { "chie", "cie" }, { "chio", "cio" }, { "chiu", "ciu" }
    };
    private Dictionary<string, string> erroriGrafemaOmofono = new Dictionary<string, string>()
    {
        { "cqu", "qu" }, { "qu", "cu" }, { "cu", "qu" }
    };
    private Dictionary<char, char> senzaAccento = new Dictionary<char, char>()
    {
        { 'à', 'a' }, { 'è', 'e' }, { 'é', 'e' }, { 'ì', 'i' }, { 'ò', 'o' }, { 'ù', 'u' }
    };

    private bool TaskApostrofo => DropdownContenuto.value == 1 && DropdownTipoErrore.value == 1;

    /// <summary>
    /// Makes listaModificata, entry i being sentence i of listaFiltrata with
    /// DropdownNumeroDiErrori.value + 1 of its words changed by the chosen content and error type.
    /// The words are the sentence split on spaces (in the apostrophe task after "’ " is joined, as
    /// FiltraFrase and MostraFrase do) and only words that FiltraFrase counts are changed, each
    /// into a different word: the shown sentence keeps the number and order of the words, so
    /// MostraFrase finds exactly that many differences. A sentence with fewer words that can take
    /// the error leaves both lists.
    /// </summary>
    private void ApplicaFiltri()
    {
        listaModificata = new List<string>();
        int numeroErrori = DropdownNumeroDiErrori.value + 1;

        foreach (Frasi.Riga riga in listaFiltrata.ToList())
        {
            string[] parole = (TaskApostrofo ? riga.frase.Replace("’ ", "’") : riga.frase).Split(" ");
            List<int> candidate = Enumerable.Range(0, parole.Length)
                .Where(i => ParolaCandidata(string.Join("", parole[i].Split(new char[] { ',', '!', '?', ':' }))) && ParolaConErrore(parole[i]) != null).ToList();

            if (candidate.Count < numeroErrori)
            {
                listaFiltrata.Remove(riga);
                continue;
            }

            foreach (int i in candidate.OrderBy(x => casualeErrori.Next()).Take(numeroErrori))
            {
                parole[i] = ParolaConErrore(parole[i]);
            }
            listaModificata.Add(string.Join(" ", parole));
        }
    }

    /// <summary>
    /// The test of FiltraFrase for one word (without commas, exclamation and question marks and
    /// colons): whether it counts as a place for the chosen error.
    /// </summary>
    private bool ParolaCandidata(string parola)
    {
        int contenuto = DropdownContenuto.value, tipo = DropdownTipoErrore.value;

        if (contenuto == 0 && tipo == 1) // PAROLE E SOSTITUZIONE
        {
            string primaLettera = campoCoppie.GetChild(0).GetComponent<InputField>().text;
            string secondaLettera = campoCoppie.GetChild(2).GetComponent<InputField>().text;
            return parola.Length > 3 && !parola.Contains("’") &&
                (string.IsNullOrEmpty(primaLettera) || string.IsNullOrEmpty(secondaLettera) || parola.ToUpper().Contains(primaLettera));
        }
        if (contenuto == 0 && tipo == 5) // PAROLE E DIGRAMMI
        {
            return parola.Length > 3 && digrammi.Any(parola.Contains);
        }
        if (contenuto == 0 && tipo == 6) // PAROLE E TRIGRAMMI
        {
            return parola.Length > 3 && trigrammi.Any(parola.Contains);
        }
        if (contenuto == 0) // PAROLE E OMISSIONE, TRASPOSIZIONE, AGGIUNTA, INVERSIONE
        {
            return parola.Length > 3 && !parola.Contains("’");
        }
        if (contenuto == 1 && tipo == 0) // PHONE E SGO
        {
            return parola.Length > 3 && listaScambioGrafemaOmofono.Any(parola.Contains);
        }
        if (contenuto == 1 && tipo == 1) // PHONE E APOSTROFO
        {
            return parola.Contains("’");
        }
        if (contenuto == 1 && tipo == 2) // PHONE E H IN ECCESSO
        {
            return !parola.ToLower().Contains("h") &&
                (listaUsoHContains.Any(parola.ToLower().Contains) || listaUsoHEquals.Contains(parola.ToLower()));
        }
        if (contenuto == 1 && tipo == 3) // PHONE E H MANCANTI
        {
            return parola.ToLower().Contains("h");
        }
        if (contenuto == 2 && tipo == 0) // LETTERA E ACCENTO
        {
            return parola.Length > 3 && listaAccento.Any(parola.Contains);
        }
        if (contenuto == 2 && tipo == 1) // LETTERA E STRUTTURA SILLABICA
        {
            string lettera = campoLettera.GetChild(1).GetComponentInChildren<Text>().text;
            return parola.Replace("’", "").Length > 3 && !parola.Contains("’") &&
                (lettera != "Qualsiasi" ? parola.Substring(1).ToUpper().Contains(lettera + lettera) : Regex.IsMatch(parola, @"(.)\1"));
        }
        return false;
    }

    /// <summary>
    /// The word with one error of the chosen type, or null if the word can't take it:
    /// omissione drops a letter, sostituzione writes the second letter of the pair for the first
    /// (without a pair, a consonant for another consonant or a vowel for another vowel),
    /// trasposizione swaps two letters one apart, aggiunta adds a letter, inversione swaps two
    /// neighbouring letters, digrammi and trigrammi lose the letter that makes their sound
    /// ("gn" → "n", "chia" → "cia"), the homophone graphemes cu, qu and cqu are exchanged, the
    /// apostrophe is left out, an h is added (after c or g before e or i, or before a, ai, anno,
    /// o) or left out, the accent is left out, a double letter is written single.
    /// </summary>
    private string ParolaConErrore(string parola)
    {
        int contenuto = DropdownContenuto.value, tipo = DropdownTipoErrore.value;
        List<int> lettere = Enumerable.Range(0, parola.Length).Where(i => char.IsLetter(parola[i])).ToList();
        string errata = null;

        if (contenuto == 0 && tipo == 0) // Omissione
        {
            errata = lettere.Count > 1 ? parola.Remove(Scegli(lettere), 1) : null;
        }
        else if (contenuto == 0 && tipo == 1) // Sostituzione
        {
            string primaLettera = campoCoppie.GetChild(0).GetComponent<InputField>().text;
            string secondaLettera = campoCoppie.GetChild(2).GetComponent<InputField>().text;
            if (!string.IsNullOrEmpty(primaLettera) && !string.IsNullOrEmpty(secondaLettera))
            {
                List<int> posizioni = Enumerable.Range(0, parola.Length - primaLettera.Length + 1)
                    .Where(i => parola.Substring(i, primaLettera.Length).ToUpper() == primaLettera.ToUpper()).ToList();
                if (posizioni.Count > 0)
                {
                    int i = Scegli(posizioni);
                    string nuova = char.IsUpper(parola[i]) ? secondaLettera.ToUpper() : secondaLettera.ToLower();
                    errata = parola.Substring(0, i) + nuova + parola.Substring(i + primaLettera.Length);
                }
            }
            else
            {
                List<int> posizioni = lettere.Where(i => listaConsonanti.Contains(char.ToLower(parola[i])) || listaVocali.Contains(char.ToLower(parola[i]))).ToList();
                if (posizioni.Count > 0)
                {
                    int i = Scegli(posizioni);
                    List<char> stessoTipo = listaVocali.Contains(char.ToLower(parola[i])) ? listaVocali : listaConsonanti;
                    char nuova = Scegli(stessoTipo.Where(x => x != char.ToLower(parola[i])).ToList());
                    errata = parola.Substring(0, i) + (char.IsUpper(parola[i]) ? char.ToUpper(nuova) : nuova) + parola.Substring(i + 1);
                }
            }
        }
        else if (contenuto == 0 && (tipo == 2 || tipo == 4)) // Trasposizione, Inversione
        {
            int distanza = tipo == 2 ? 2 : 1;
            List<int> posizioni = lettere.Where(i => lettere.Contains(i + distanza) && char.ToLower(parola[i]) != char.ToLower(parola[i + distanza])).ToList();
            if (posizioni.Count > 0)
            {
                char[] caratteri = parola.ToCharArray();
                int i = Scegli(posizioni);
                caratteri[i] = parola[i + distanza];
                caratteri[i + distanza] = parola[i];
                errata = new string(caratteri);
            }
        }
        else if (contenuto == 0 && tipo == 3) // Aggiunta
        {
            if (lettere.Count > 0)
            {
                List<char> alfabeto = listaConsonanti.Concat(listaVocali).ToList();
                int i = Scegli(lettere.Skip(1).Append(lettere.Last() + 1).ToList());
                errata = parola.Insert(i, Scegli(alfabeto).ToString());
            }
        }
        else if (contenuto == 0 && tipo == 5) // Digrammi
        {
            errata = Sostituisci(parola, erroriDigrammi);
        }
        else if (contenuto == 0 && tipo == 6) // Trigrammi
        {
            errata = Sostituisci(parola, erroriTrigrammi);
        }
        else if (contenuto == 1 && tipo == 0) // Scambio grafema omofono
        {
            errata = Sostituisci(parola, erroriGrafemaOmofono);
        }
        else if (contenuto == 1 && tipo == 1) // Apostrofo
        {
            List<int> apostrofi = Enumerable.Range(0, parola.Length).Where(i => parola[i] == '’').ToList();
            errata = apostrofi.Count > 0 ? parola.Remove(Scegli(apostrofi), 1) : null;
        }
        else if (contenuto == 1 && tipo == 2) // H in eccesso
        {
            string pulita = string.Join("", parola.Split(new char[] { ',', '!', '?', ':' })).ToLower();
            if (listaUsoHEquals.Contains(pulita) && lettere.Count > 0)
            {
                int i = lettere[0];
                errata = parola.Substring(0, i) + (char.IsUpper(parola[i]) ? "H" + char.ToLower(parola[i]) : "h" + parola[i]) + parola.Substring(i + 1);
            }
            else
            {
                List<int> posizioni = Enumerable.Range(0, parola.Length - 1).Where(i => listaUsoHContains.Contains(parola.Substring(i, 2).ToLower())).ToList();
                errata = posizioni.Count > 0 ? parola.Insert(Scegli(posizioni) + 1, "h") : null;
            }
        }
        else if (contenuto == 1 && tipo == 3) // H mancanti
        {
            List<int> posizioni = Enumerable.Range(0, parola.Length).Where(i => char.ToLower(parola[i]) == 'h').ToList();
            if (posizioni.Count > 0 && parola.Length > 1)
            {
                int i = Scegli(posizioni);
                errata = parola.Remove(i, 1);
                if (char.IsUpper(parola[i]) && i < errata.Length)
                {
                    errata = errata.Substring(0, i) + char.ToUpper(errata[i]) + errata.Substring(i + 1);
                }
            }
        }
        else if (contenuto == 2 && tipo == 0) // Accento
        {
            List<int> posizioni = Enumerable.Range(0, parola.Length).Where(i => senzaAccento.ContainsKey(parola[i])).ToList();
            if (posizioni.Count > 0)
            {
                int i = Scegli(posizioni);
                errata = parola.Substring(0, i) + senzaAccento[parola[i]] + parola.Substring(i + 1);
            }
        }
        else if (contenuto == 2 && tipo == 1) // Doppie
        {
            string lettera = campoLettera.GetChild(1).GetComponentInChildren<Text>().text;
            List<int> posizioni = Enumerable.Range(1, Math.Max(parola.Length - 2, 0))
                .Where(i => lettera != "Qualsiasi" ? parola.Substring(i, 2).ToUpper() == lettera + lettera : parola[i] == parola[i + 1]).ToList();
            if (lettera == "Qualsiasi" && parola.Length > 1 && parola[0] == parola[1])
            {
                posizioni.Add(0);
            }
            errata = posizioni.Count > 0 ? parola.Remove(Scegli(posizioni), 1) : null;
        }

        return errata != null && errata.Length > 0 && errata.ToLower() != parola.ToLower() ? errata : null;
    }

    /// <summary>
    /// One of the places where a key of the table starts, rewritten as its value.
    /// </summary>
    private string Sostituisci(string parola, Dictionary<string, string> errori)
    {
        var posizioni = errori.SelectMany(e => Enumerable.Range(0, parola.Length).Where(i => i + e.Key.Length <= parola.Length && string.CompareOrdinal(parola, i, e.Key, 0, e.Key.Length) == 0)
            .Select(i => (i, e.Key, e.Value))).ToList();
        if (posizioni.Count == 0)
        {
            return null;
        }
        var scelta = posizioni[casualeErrori.Next(posizioni.Count)];
        return parola.Substring(0, scelta.i) + scelta.Value + parola.Substring(scelta.i + scelta.Key.Length);
    }

    private T Scegli<T>(List<T> lista)
    {
        return lista[casualeErrori.Next(lista.Count)];
    }
}
