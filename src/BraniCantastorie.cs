/*
 * Reads a CSV of stories into Brano objects, each holding a title, a text and its multiple-choice
 * questions. It keeps them in a list that callers read through GetBranoList, NumRows or GetAt once
 * IsLoaded is true. Load must run before those readers return anything, and two static helpers
 * shuffle lists in place.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

[Serializable]
public class BraniCantastorie
{
    /// <summary>
    /// Set only at the end of Load and never cleared, so it stays true while a later Load refills
    /// the list.
    /// </summary>
    bool isLoaded;

    public bool IsLoaded()
    {
        return isLoaded;
    }

    List<Brano> branoList = new List<Brano>();

    public class Brano
    {
        public string titolo;
        public string testo;
        public List<Domanda> listaDomande = new List<Domanda>();

        public class Domanda
        {
            /// <summary>
            /// Each question gets a fresh GUID when it is constructed, so ids are never read from
            /// the CSV.
            /// </summary>
            public string id = Guid.NewGuid().ToString();
            public string testo;
            public string a;
            public string b;
            public string c;
            public string corretta;
        }
    }

    public List<Brano> GetBranoList()
    {
        return branoList;
    }

    public void Load(TextAsset csv)
    {
        branoList.Clear();
        string[][] grid = CsvParser2.Parse(csv.text);

        // Row 0 is skipped as a header. Cells 0 and 1 are title and text, and the rest are read as
        // groups of five, so a row of 12 cells gives two questions (cells 2–6 and 7–11).
        for (int i = 1; i < grid.Length; i++)
        {
            Brano row = new Brano();
            row.titolo = grid[i][0];
            row.testo = grid[i][1];
            for (int x = 2; x < grid[i].Length; x += 5)
            {
                Brano.Domanda dom = new Brano.Domanda();
                dom.testo = grid[i][x];
                dom.a = grid[i][x + 1];
                dom.b = grid[i][x + 2];
                dom.c = grid[i][x + 3];
                dom.corretta = grid[i][x + 4];
                row.listaDomande.Add(dom);
            }

            branoList.Add(row);
        }

        isLoaded = true;
    }

    public int NumRows()
    {
        return branoList.Count;
    }

    /// <summary>
    /// An index past the end returns null instead of throwing.
    /// </summary>
    public Brano GetAt(int i)
    {
        if (branoList.Count <= i)
        {
            return null;
        }

        return branoList[i];
    }

    /// <summary>
    /// Fisher–Yates shuffle in place; each call creates its own System.Random.
    /// </summary>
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

    public static void RandomizzaRighe(List<Brano> list)
    {
        System.Random random = new System.Random();
        for (int i = list.Count - 1; i > 0; i--)
        {
            int rnd = random.Next(i + 1);

            //SWAP
            Brano value = list[rnd];
            list[rnd] = list[i];
            list[i] = value;
        }
    }
}
