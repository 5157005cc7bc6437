/*
 * Parses a CSV text asset into an in-memory list of title, text and category records, skipping the
 * first row. Reads go through the returned list or by index. Load clears earlier rows before
 * adding new ones. The static helpers shuffle lists in place.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BraniReader
{
    private bool isLoaded = false;
    public bool IsLoaded() { return isLoaded; }
    /// <summary>
    /// Returns the internal list itself, so changes made by callers alter this reader's rows.
    /// </summary>
    public List<Brano_reader> GetRowList() { return listaBrani; }

    // Load and convert the CSV datas
    public void Load(TextAsset csv)
    {
        listaBrani.Clear();

        string[][] rows = CsvParser2.Parse(csv.text);
        // Starting at 1 skips the header row, and each later row needs at least three columns or
        // indexing throws.
        for (int i = 1; i < rows.Length; i++)
        {
            Brano_reader row = new Brano_reader();
            row.titolo = rows[i][0];
            row.testo = rows[i][1];
            row.categoria = rows[i][2];
            listaBrani.Add(row);
        }
        isLoaded = true;
    }
    public int NumRows()
    {
        return listaBrani.Count;
    }
    public Brano_reader GetAt(int i)
    {
        // Indexes at or past the end return null, but negative indexes still throw.
        if (listaBrani.Count <= i)
            return null;
        return listaBrani[i];
    }

    private List<Brano_reader> listaBrani = new List<Brano_reader>();

    public class Brano_reader
    {
        public string titolo;
        public string testo;
        public string categoria;
    }

    public static void Randomizza(List<string> list)
    {
        System.Random rng = new System.Random();
        for (int i = list.Count - 1; i > 0; i--)
        {
            // Next(i + 1) picks from 0 to i inclusive, so an element may stay put. With three
            // items, i takes 2 then 1.
            int randomIndex = rng.Next(i + 1);
            string randElement = list[randomIndex];
            list[randomIndex] = list[i];
            list[i] = randElement;
        }
    }
    public static void RandomizzaRighe(List<Brano_reader> list)
    {
        System.Random rng = new System.Random();
        for (int i = list.Count - 1; i > 0; i--)
        {
            int randomIndex = rng.Next(i + 1);
            Brano_reader randElement = list[randomIndex];
            list[randomIndex] = list[i];
            list[i] = randElement;
        }
    }
}
