/*
 * Loads word rows from a CSV asset with 28 columns per row and derives minimal pairs from them.
 * CoppieMinimeDoppieTutte sorts words that differ from their undoubled form by a double consonant
 * into fourteen static per-letter lists and returns them joined. CoppieMinimeFonemi pairs words
 * whose phonology differs by swapping one given string for another. Static helpers shuffle lists
 * of strings, pairs or rows in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Tabella {
	
	private bool isLoaded = false;
	public bool IsLoaded(){
		return isLoaded;
	}
	
	private List<Riga> rowList = new List<Riga>();

	/// <summary>
	/// Holds references to the fourteen static lists below, in the same letter order
	/// CoppieMinimeDoppieTutte tests, so every Tabella instance clears and fills the same shared
	/// lists.
	/// </summary>
	public List<List<Coppia>> listaCoppieMinimeDoppie = new List<List<Coppia>>{ listB, listC, listD, listF, listG, listL, listM, listN, listP, listR, listS, listT, listV, listZ };
	
	public List<Riga> GetRowList(){
		return rowList;
	}

	/// <summary>
	/// These lists are static; CoppieMinimeDoppieTutte empties them before it fills them again.
	/// </summary>
	public static List<Coppia> listB = new List<Coppia>();
	public static List<Coppia> listC = new List<Coppia>();
	public static List<Coppia> listD = new List<Coppia>();
	public static List<Coppia> listF = new List<Coppia>();
	public static List<Coppia> listG = new List<Coppia>();
	public static List<Coppia> listL = new List<Coppia>();
	public static List<Coppia> listM = new List<Coppia>();
	public static List<Coppia> listN = new List<Coppia>();
	public static List<Coppia> listP = new List<Coppia>();
	public static List<Coppia> listR = new List<Coppia>();
	public static List<Coppia> listS = new List<Coppia>();
	public static List<Coppia> listT = new List<Coppia>();
	public static List<Coppia> listV = new List<Coppia>();
	public static List<Coppia> listZ = new List<Coppia>();
	
	public void Load(TextAsset csv){
		rowList.Clear();
		string[][] grid = CsvParser2.Parse(csv.text);
		// Row 0 is the header; each later row needs at least 28 fields, columns 0 to 27, or
		// indexing throws.
		for(int i = 1; i < grid.Length; i++){
			Riga row = new Riga();
			row.frequenza = grid[i][0];
			row.classe_grammaticale = grid[i][1];
			row.lemma = grid[i][2];
			row.parola = grid[i][3];
			// Columns follow the CSV order, which differs from the field order of Riga: accento is
			// column 4 and fonologia column 5.
			row.accento = grid[i][4];
			row.fonologia = grid[i][5];
			row.struttura_sillabe = grid[i][6];
			row.senza_doppia = grid[i][7];
			row.numero_lettere = grid[i][8];
			row.numero_sillabe = grid[i][9];
			row.accento_tonico = grid[i][10];
			row.struttura_ortografica = grid[i][11];
			row.I_sillaba = grid[i][12];
			row.II_sillaba = grid[i][13];
			row.III_sillaba = grid[i][14];
			row.IV_sillaba = grid[i][15];
			row.V_sillaba = grid[i][16];
			row.VI_sillaba = grid[i][17];
			row.VII_sillaba = grid[i][18];
			row.VIII_sillaba = grid[i][19];
			row.ortografia_I_sillaba = grid[i][20];
			row.ortografia_II_sillaba = grid[i][21];
			row.ortografia_III_sillaba = grid[i][22];
			row.ortografia_IV_sillaba = grid[i][23];
			row.ortografia_V_sillaba = grid[i][24];
			row.ortografia_VI_sillaba = grid[i][25];
			row.ortografia_VII_sillaba = grid[i][26];
			row.ortografia_VIII_sillaba = grid[i][27];
		rowList.Add(row);

		}
		isLoaded = true;
	}
	
	public int NumRows() {
		return rowList.Count;
	}
	
	
	public Riga GetAt(int i) {
		// An index past the end returns null; a negative index throws.
		if(rowList.Count <= i) return null;
		return rowList[i];
	}
	
	
	/// <summary>
	/// Each field keeps the raw CSV text, numeric columns such as numero_lettere included, so any
	/// numeric use needs parsing.
	/// </summary>
	public class Riga{
		public string frequenza;
		public string classe_grammaticale;
		public string lemma;
		public string parola;
		public string fonologia;
		public string struttura_sillabe;
		public string senza_doppia;
		public string numero_lettere;
		public string numero_sillabe;
		public string accento_tonico;
		public string accento;
		public string struttura_ortografica;
		public string I_sillaba;
		public string II_sillaba;
		public string III_sillaba;
		public string IV_sillaba;
		public string V_sillaba;
		public string VI_sillaba;
		public string VII_sillaba;
		public string VIII_sillaba;
		public string ortografia_I_sillaba;
		public string ortografia_II_sillaba;
		public string ortografia_III_sillaba;
		public string ortografia_IV_sillaba;
		public string ortografia_V_sillaba;
		public string ortografia_VI_sillaba;
		public string ortografia_VII_sillaba;
		public string ortografia_VIII_sillaba;
	}

	/// <summary>
	/// An ordered pair of words: in CoppieMinimeDoppieTutte prima is the undoubled form and seconda
	/// the word, in CoppieMinimeFonemi prima has c1 and seconda has c2.
	/// </summary>
	public class Coppia{
		public string prima;
		public string seconda;

		public Coppia(string primaCoppia, string secondaCoppia){
			prima = primaCoppia;
			seconda = secondaCoppia;
		}
	}

	/// <summary>
	/// Returns a new list, so a later call clearing the static lists does not empty what an earlier
	/// call returned, though the Coppia objects are shared with those lists.
	/// </summary>
	public List<Coppia> CoppieMinimeDoppieTutte(List<Riga> lista){

		List<Coppia> list = new List<Coppia>();
		foreach (List<Coppia> lettera in listaCoppieMinimeDoppie) lettera.Clear();


		// Only rows with a non-empty undoubled form can form a pair.
		List<Tabella.Riga> newList2 = lista.FindAll(x => x.senza_doppia != "");

        //lettera raddoppiata e se tutte le same raddoppiate allora non deve essere considerata coppia minima
        for (int j = 0; j < newList2.Count; j++)
        {
            // The letters are tested in the order b, c, d, f, g, l, m, n, p, r, s, t, v, z and
            // only the first double found decides the list, so a word with two different doubles
            // is checked for the earlier letter only. Example: parola "palla" with senza_doppia
            // "pala" has "ll", and "pala" lacks it, so listL gets ("pala", "palla"); if
            // senza_doppia still had "ll" no pair is added.
            if (newList2[j].parola.Contains("bb"))
                {
                    if (!newList2[j].senza_doppia.Contains("bb"))
                    {
                        listB.Add(new Coppia(newList2[j].senza_doppia, newList2[j].parola));
                    }
                }
                else if (newList2[j].parola.Contains("cc"))
                {
                    if (!newList2[j].senza_doppia.Contains("cc"))
                    {
                        listC.Add(new Coppia(newList2[j].senza_doppia, newList2[j].parola));
                    }

                }
                else if (newList2[j].parola.Contains("dd"))
                {
                    if (!newList2[j].senza_doppia.Contains("dd"))
                    {
                        listD.Add(new Coppia(newList2[j].senza_doppia, newList2[j].parola));
                    }
                }
                else if (newList2[j].parola.Contains("ff"))
                {
                    if (!newList2[j].senza_doppia.Contains("ff"))
                    {
                        listF.Add(new Coppia(newList2[j].senza_doppia, newList2[j].parola));
                    }
                }
                else if (newList2[j].parola.Contains("gg"))
                {
                    if (!newList2[j].senza_doppia.Contains("gg"))
                    {
                        listG.Add(new Coppia(newList2[j].senza_doppia, newList2[j].parola));
                    }
                }
                else if (newList2[j].parola.Contains("ll"))
                {
                    if (!newList2[j].senza_doppia.Contains("ll"))
                    {
                        listL.Add(new Coppia(newList2[j].senza_doppia, newList2[j].parola));
                    }
                }
                else if (newList2[j].parola.Contains("mm"))
                {
                    if (!newList2[j].senza_doppia.Contains("mm"))
                    {
                        listM.Add(new Coppia(newList2[j].senza_doppia, newList2[j].parola));
                    }
                }
                else if (newList2[j].parola.Contains("nn"))
                {
                    if (!newList2[j].senza_doppia.Contains("nn"))
                    {
                        listN.Add(new Coppia(newList2[j].senza_doppia, newList2[j].parola));
                    }
                }
                else if (newList2[j].parola.Contains("pp"))
                {
                    if (!newList2[j].senza_doppia.Contains("pp"))
                    {
                        listP.Add(new Coppia(newList2[j].senza_doppia, newList2[j].parola));
                    }
                }
                else if (newList2[j].parola.Contains("rr"))
                {
                    if (!newList2[j].senza_doppia.Contains("rr"))
                    {
                        listR.Add(new Coppia(newList2[j].senza_doppia, newList2[j].parola));
                    }
                }
                else if (newList2[j].parola.Contains("ss"))
                {
                    if (!newList2[j].senza_doppia.Contains("ss"))
                    {
                        listS.Add(new Coppia(newList2[j].senza_doppia, newList2[j].parola));
                    }
                }
                else if (newList2[j].parola.Contains("tt"))
                {
                    if (!newList2[j].senza_doppia.Contains("tt"))
                    {
                        listT.Add(new Coppia(newList2[j].senza_doppia, newList2[j].parola));
                    }
                }
                else if (newList2[j].parola.Contains("vv"))
                {
                    if (!newList2[j].senza_doppia.Contains("vv"))
                    {
                        listV.Add(new Coppia(newList2[j].senza_doppia, newList2[j].parola));
                    }
                }
                else if (newList2[j].parola.Contains("zz"))
                {
                    if (!newList2[j].senza_doppia.Contains("zz"))
                    {
                        listZ.Add(new Coppia(newList2[j].senza_doppia, newList2[j].parola));
                    }
                }
        }

		// Joining in letter order groups the pairs by consonant, b first and z last.
		return list.Concat(listB).Concat(listC).Concat(listD).Concat(listF).Concat(listG).Concat(listL).Concat(listM).Concat(listN).Concat(listP).Concat(listR).Concat(listS).Concat(listT).Concat(listV).Concat(listZ).ToList();

	}

	/// <summary>
	/// Returns pairs of words whose phonology strings become equal when every occurrence of c1 is
	/// replaced by c2.
	/// </summary>
	public List<Coppia> CoppieMinimeFonemi(List<Riga> lista, string c1, string c2){
		
		string tmp;

		List<string> fonemi = lista.Select(x => x.fonologia).ToList();

		List<Coppia> list = new List<Coppia>();

		// String.Replace throws for an empty oldValue, so c1 must not be empty; an empty c1 would
		// also match every phonology here.
		List<string> fonemiC1 = fonemi.FindAll(x => x.Contains(c1));
		List<string> fonemiC2 = fonemi.FindAll(x => x.Contains(c2));

			foreach(string fonema in fonemiC1){

				// Replace swaps every occurrence, so with c1 "p" and c2 "b" a form with two p's
				// matches only the form with both changed to b.
				tmp = fonema.Replace(c1, c2);
				// Words are looked up by phonology with Find, which returns the first row, so
				// repeated phonology strings map to the same word and also yield repeated pairs.
				if(fonemiC2.Contains(tmp))

					list.Add(new Coppia(lista.Find(x => x.fonologia == fonema).parola,lista.Find(x => x.fonologia ==tmp).parola));

			}

        return list;
		
	}


	/// <summary>
	/// In-place Fisher–Yates shuffle; RandomizzaCoppie and RandomizzaRighe repeat it for pairs and
	/// rows. Lists of zero or one item stay unchanged.
	/// </summary>
	public static void Randomizza(List<string> list){
    System.Random _random = new System.Random ();
 
    int i;
    var count = list.Count;
 
    for (i = count - 1; i > 0; i--)
    {
        int randomIndex = _random.Next (i + 1);
 
        string temp = list[randomIndex];
        list [randomIndex] = list [i];
        list [i] = temp;
    }
	}

	public static void RandomizzaCoppie(List<Coppia> list){
    System.Random _random = new System.Random ();
 
    int i;
    var count = list.Count;
 
    for (i = count - 1; i > 0; i--)
    {
        int randomIndex = _random.Next (i + 1);
 
        Coppia temp = list[randomIndex];
        list [randomIndex] = list [i];
        list [i] = temp;
    }
	}

	public static void RandomizzaRighe(List<Tabella.Riga> list){
    System.Random _random = new System.Random ();
 
    int i;
    var count = list.Count;
 
    for (i = count - 1; i > 0; i--)
    {
        int randomIndex = _random.Next (i + 1);
 
        Tabella.Riga temp = list[randomIndex];
        list [randomIndex] = list [i];
        list [i] = temp;
    }
	}

	 /// <summary>
	 /// True only when a and b differ at exactly one index and there a has primo and b has secondo;
	 /// any other difference, or none, gives false. Only the first a.Length characters are
	 /// compared, so b must be at least as long as a.
	 /// </summary>
	 private bool UnaLetteraDifferente(string a, string b, string primo, string secondo)
	{
        int cont = 0;
        for (int i = 0; i < a.Length; i++)
        {
            if (a[i] != b[i])
            {
                // primo and secondo are compared with one-character strings, so a longer argument
                // never matches. Example: "pala" and "bala" with "p" and "b" give true; "papa" and
                // "baba" give two matches and false.
                if (a[i].ToString() == primo && b[i].ToString() == secondo)
                {
                    cont++;
                    if (cont > 1)
                    {
                        return false;
                    }
                    else
                    {
                        continue;
                    }
                }

                return false;
            }
        }
        if(cont == 1)
        {
            return true;
        }
        return false;
    }
}
