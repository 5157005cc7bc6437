using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The sentences database: one sentence a row in column "frase"; row 0 is the header.
/// </summary>
public class Frasi
{
    private List<Riga> rowList = new List<Riga>();

    public List<Riga> GetRowList()
    {
        return rowList;
    }

    public void Load(TextAsset csv)
    {
        rowList.Clear();
        string[][] grid = CsvParser2.Parse(csv.text);
        for (int i = 1; i < grid.Length; i++)
        {
            Riga row = new Riga();
            row.frase = grid[i][0];
            rowList.Add(row);
        }
    }

    public class Riga
    {
        public string frase;
    }

    /// <summary>
    /// Fisher-Yates shuffle in place.
    /// </summary>
    public static void RandomizzaRighe(List<Riga> list)
    {
        System.Random random = new System.Random();
        for (int i = list.Count - 1; i > 0; i--)
        {
            int rnd = random.Next(i + 1);
            Riga value = list[rnd];
            list[rnd] = list[i];
            list[i] = value;
        }
    }
}
