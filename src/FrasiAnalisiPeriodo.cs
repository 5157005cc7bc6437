/*
 * Loads sentences and their clause structure from a CSV into a list. It logs any sentence whose
 * word count differs from the total that its structure declares. Load fills the list and sets the
 * loaded flag, GetRowList, NumRows and GetAt read it afterwards, and two static helpers shuffle
 * lists in place.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

[Serializable]
public class FrasiAnalisiPeriodo
{
    bool isLoaded;

    public bool IsLoaded()
    {
        return isLoaded;
    }

    List<FraseAnalisiPeriodo> listaBrani = new List<FraseAnalisiPeriodo>();

    public class FraseAnalisiPeriodo
    {
        public string id;
        public string frase;
        public string struttura;
    }

    public List<FraseAnalisiPeriodo> GetRowList()
    {
        return listaBrani;
    }

    public void Load(TextAsset csv)
    {
        listaBrani.Clear();
        string[][] grid = CsvParser2.Parse(csv.text);

        // Header row 0 is skipped; the columns are id, sentence and structure.
        for (int i = 1; i < grid.Length; i++)
        {
            FraseAnalisiPeriodo row = new FraseAnalisiPeriodo();
            
            row.id = grid[i][0];
            row.frase = grid[i][1];
            row.struttura = grid[i][2];
            // The row is added before the check, so a mismatching row is kept and only reported.
            listaBrani.Add(row);
            
            // A 5-word sentence with structure "AB2 CD3" sums to 5 and logs nothing. With "AB2" it
            // logs the id, 5 and 2, then each word on its own line.
            if (row.frase.Split(" ").Length != CalculateSum(row.struttura))
            {
                Debug.Log(row.id + " " + row.frase.Split(" ").Length+" "+CalculateSum(row.struttura));
                foreach (var parola in row.frase.Split(" "))
                {
                    Debug.Log(parola);
                }
            }

        }

        isLoaded = true;
    }

    /// <summary>
    /// Adds the number that follows each two-letter run. Matches whose number overflows int add
    /// nothing, so empty input or input with no matches yields 0.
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
    /// An index past the end returns null rather than throwing.
    /// </summary>
    public FraseAnalisiPeriodo GetAt(int i)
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
    /// Fisher–Yates shuffle in place; each call creates its own System.Random.
    /// </summary>
    public static void RandomizzaRighe(List<FraseAnalisiPeriodo> list)
    {
        System.Random random = new System.Random();
        for (int i = list.Count - 1; i > 0; i--)
        {
            int rnd = random.Next(i + 1);

            //SWAP
            FraseAnalisiPeriodo value = list[rnd];
            list[rnd] = list[i];
            list[i] = value;
        }
    }

}
