/*
 * Holds timeline events read from a CSV text asset and hands them out as a list or by index.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EventiLaLineaDelTempo {

    private bool              isLoaded = false;
    private List<Evento>            rowList = new List<Evento>();

    public bool           IsLoaded()       { return isLoaded; }
    public List<Evento>   GetRowList()     { return rowList; }

    public class Evento
    {
        public string id;
        public string classe;
        public string epoca;
        public string anno;
        public string descrizione;
        public string evento;
    }

    /// <summary>
    /// Replaces any earlier rows and skips row 0 as the header. Columns map in the order id,
    /// classe, epoca, evento, anno, descrizione, which differs from the field order.
    /// </summary>
    public void Load(TextAsset csv)
    {
        rowList.Clear();
        string[][] grid = CsvParser2.Parse(csv.text);

        for(int i = 1; i < grid.Length; i++) 
        {
            Evento row = new Evento();
            row.id          = grid[i][0];
            row.classe      = grid[i][1];
            row.epoca       = grid[i][2];
            row.evento = grid[i][3];
            row.anno   = grid[i][4];
            row.descrizione      = grid[i][5];

            rowList.Add(row);
        }
        isLoaded = true;
    }

    public Evento GetAt(int i)
    {
        // An index at or past the count gives null instead of throwing.
        if(rowList.Count <= i) return null; 
        return rowList[i];
    }
}
