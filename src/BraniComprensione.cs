/*
 * Loads reading-comprehension passages from a CSV text asset into a list of Brano objects, each
 * with a title, a text and its multiple-choice questions. It also offers index access and in-place
 * shuffles for string lists and passage lists. Load must run before NumRows or GetAt return
 * anything, and Load also sets the loaded flag.
 */
using System.Collections.Generic;
using System;
using Newtonsoft.Json;
using UnityEngine;

public class BraniComprensione
{
    public class Brano
    {
        public string titolo;
        public string testo;
        public List<Domanda> listaDomande = new List<Domanda>();
        public class Domanda
        {
            public string testo;
            public string a;
            public string b;
            public string c;
            public string d;
            public string corretta;
            /// <summary>
            /// Each question instance gets a fresh GUID string when it is created, so two questions
            /// with identical text still have distinct ids.
            /// </summary>
            public string id = System.Guid.NewGuid().ToString();
        }
    }

    private List<Brano> branoList = new List<Brano>();
    private bool isLoaded;
    public bool IsLoaded()
    {
        return isLoaded; 
    }

    public List<Brano> GetBranoList()
    {
        return branoList;
    }

    public void Load(TextAsset csv)
    {
        branoList.Clear();
        string[][] grid = CsvParser2.Parse(csv.text);
        // Row 0 is skipped as a header; each later row is one passage, with the title in column 0
        // and the text in column 1.
        for (int i = 1; i < grid.Length; i++) {

            Brano brano = new Brano
            {
                titolo = grid[i][0],
                testo = grid[i][1]
            };

            // Questions follow in blocks of six cells (text, four options, correct answer): a
            // 14-cell row yields questions starting at columns 2 and 8.
            for (int j = 2; j < grid[i].Length; j += 6){

                Brano.Domanda domanda = new Brano.Domanda
                {
                    testo = grid[i][j],
                    a = grid[i][j+1],
                    b = grid[i][j+2],
                    c = grid[i][j+3],
                    d = grid[i][j+4],
                    corretta = grid[i][j+5],
                };
                brano.listaDomande.Add(domanda);
            }
            branoList.Add(brano);
        }

        isLoaded = true;
    }
    public int NumRows() { return branoList.Count; }
    public Brano GetAt(int i) {
        // Returns null instead of throwing when the index is past the end of the list.
        if (branoList.Count <= i)
            return null;
        return branoList[i];
    }
    
    public static void Randomizza(List<string> list)
    {
        System.Random rand = new System.Random();
        // Fisher–Yates shuffle in place: each position, walking down from the end, swaps with a
        // random index in 0..i inclusive.
        for (int i = list.Count - 1; i > 0; i--)
        {
            int rnd = rand.Next(i + 1);

            var value = list[rnd];
            list[rnd] = list[i];
            list[i] = value;
        }
    }

    public static void RandomizzaRighe(List<Brano> list)
    {
        System.Random rand = new System.Random();
        for (int i = list.Count - 1; i > 0; i--)
        {
            int rnd = rand.Next(i + 1);

            var value = list[rnd];
            list[rnd] = list[i];
            list[i] = value;
        }
    }
}
