/*
 * Loads quiz rows from a CSV TextAsset into a list of Riga objects, one per data line, and exposes
 * them by index or as the whole list. Call Load before reading; IsLoaded reports whether it has
 * run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Quesiti{
    
    /// <summary>
    /// The fields hold the 18 CSV columns in order, mapped by position.
    /// </summary>
    public class Riga{
        public string anno;
        public string materia;
        public string argomento;
        public string scheda;
        public string descrizione;
        public string tipo;
        public string id_quesito;
        public string domanda;
        public string img_domanda;
        public string ris1;
        public string ris2;
        public string ris3;
        public string ris4;
        public string ris5;
        public string ris6;
        public string ris7;
        public string ris8;
        public string corretta;
    }

    private bool isLoaded;
    /// <summary>
    /// GetRowList returns this same list object, so a caller's changes show up here.
    /// </summary>
    private List<Quesiti.Riga> rowList = new List<Quesiti.Riga>();

    public bool IsLoaded()
    {
        return isLoaded;
    }

    public List<Quesiti.Riga> GetRowList()
    {
        return this.rowList;
    }

    public void Load(TextAsset csv)
    {
        // Reloading replaces the previous rows, and isLoaded stays true once it has been set.
        this.rowList.Clear();

        string[][] rows = CsvParser2.Parse(csv.text);
        // Starts at 1 to skip the header row; every data row needs at least 18 fields, or indexing
        // throws.
        for (int i = 1; i < rows.Length; i++)
        {
            Quesiti.Riga item = new Quesiti.Riga
            {
                anno = rows[i][0],
                materia = rows[i][1],
                argomento = rows[i][2],
                scheda = rows[i][3],
                descrizione = rows[i][4],
                tipo = rows[i][5],
                id_quesito = rows[i][6],
                domanda = rows[i][7],
                img_domanda = rows[i][8],
                ris1 = rows[i][9],
                ris2 = rows[i][10],
                ris3 = rows[i][11],
                ris4 = rows[i][12],
                ris5 = rows[i][13],
                ris6 = rows[i][14],
                ris7 = rows[i][15],
                ris8 = rows[i][16],
                corretta = rows[i][17]
            };

            this.rowList.Add(item);
        }

        this.isLoaded = true;
    }

    public int NumRows()
    {
        return this.rowList.Count;
    }
    
    public Quesiti.Riga GetAt(int i)
    {
        // Returns null for an index at or past the end instead of throwing.
        if(this.rowList.Count <= i)
            return null;
        return rowList[i];
    }

}
