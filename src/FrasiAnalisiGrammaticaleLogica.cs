/*
 * Loads sentences with their grammatical and logical analysis from a CSV into a list. While
 * loading, it checks that each analysis accounts for every word of its sentence. Load fills the
 * list and sets the loaded flag, and GetRowList, NumRows and GetAt then read it. Two static
 * helpers shuffle lists in place.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

[Serializable]
public class FrasiAnalisiGrammaticaleLogica
{
    bool isLoaded;

    public bool IsLoaded()
    {
        return isLoaded;
    }

    List<FraseAnalisiGrammaticaleLogica> listaBrani = new List<FraseAnalisiGrammaticaleLogica>();

    public class FraseAnalisiGrammaticaleLogica
    {
        public string id;
        public string frase;
        public string strutturaAnalisiGrammaticale;
        public string strutturaAnalisiLogica;
    }

    public List<FraseAnalisiGrammaticaleLogica> GetRowList()
    {
        return listaBrani;
    }

    public void Load(TextAsset csv)
    {
        listaBrani.Clear();
        string[][] grid = CsvParser2.Parse(csv.text);

        // Row 0 is skipped as a header; the columns are id, sentence, grammatical structure and
        // logical structure.
        for (int i = 1; i < grid.Length; i++)
        {
            FraseAnalisiGrammaticaleLogica row = new FraseAnalisiGrammaticaleLogica();
            row.id = grid[i][0];
            row.frase = grid[i][1];
            row.strutturaAnalisiGrammaticale = grid[i][2];
            row.strutturaAnalisiLogica = grid[i][3];
            // The row is added before the check, so a mismatch is only logged and never drops the
            // row.
            listaBrani.Add(row);
            
            // The word count is the sentence split on single spaces. For example, "il cane corre"
            // gives 3, which must equal the sum of each structure, such as "AB1 CD2" giving 3; if
            // either differs, both sums are logged.
            if (row.frase.Split(" ").Length != CalculateSum(row.strutturaAnalisiGrammaticale) || row.frase.Split(" ").Length != CalculateSum(row.strutturaAnalisiLogica))
            {
                Debug.Log(row.id +" "+ row.frase +"\n"+ "Numero parole: "+ row.frase.Split(" ").Length + "\n" + "Numero analisi grammaticale: "+CalculateSum(row.strutturaAnalisiGrammaticale)+ "\nNumero analisi logica: " + CalculateSum(row.strutturaAnalisiLogica));
            
            }

        }

        isLoaded = true;
    }

    /// <summary>
    /// Sums the number after every run of two letters: "AB1 CD2 x3" matches AB1 and CD2 only,
    /// giving 3. Input with no matches gives 0, and a number too large for int fails TryParse and
    /// adds nothing.
    /// </summary>
    int CalculateSum(string input)
    {
        // Espressione regolare per cercare due lettere seguite da un numero
        System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(@"[a-zA-Z]{2}(\d+)");
        int somma = 0;

        // Trovare tutte le corrispondenze e sommare i numeri
        foreach (System.Text.RegularExpressions.Match match in regex.Matches(input))
        {
            if (int.TryParse(match.Groups[1].Value, out int adder))
            {
                somma += adder;
            }
        }

        return somma;
    }

    public int NumRows()
    {
        return listaBrani.Count;
    }

    /// <summary>
    /// An index past the end returns null instead of throwing.
    /// </summary>
    public FraseAnalisiGrammaticaleLogica GetAt(int i)
    {
        if (listaBrani.Count <= i)
        {
            return null;
        }

        return listaBrani[i];
    }

    public static void Randomizza(List<string> list)
    {
        System.Random random = new System.Random();
        for (int i = list.Count - 1; i > 0; i--)
        {
            int rnd = random.Next(i + 1);

            //SWAP
            string value = list[rnd];
            list[rnd] = list[i];
            list[i] = value;
        }
    }

    /// <summary>
    /// Fisher–Yates shuffle in place, swapping each position from the end with a random index at or
    /// before it.
    /// </summary>
    public static void RandomizzaRighe(List<FraseAnalisiGrammaticaleLogica> list)
    {
        System.Random random = new System.Random();
        for (int i = list.Count - 1; i > 0; i--)
        {
            int rnd = random.Next(i + 1);

            //SWAP
            FraseAnalisiGrammaticaleLogica value = list[rnd];
            list[rnd] = list[i];
            list[i] = value;
        }
    }

}
