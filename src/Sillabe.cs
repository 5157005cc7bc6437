/*
 * Holds syllable rows read from a CSV asset, each with its text and orthographic structure, and
 * offers in-place shuffles for string lists and for rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Sillabe {
	
	private bool isLoaded = false;
	public bool IsLoaded(){
		return isLoaded;
	}
	
	private List<Riga> rowList = new List<Riga>();
	public List<Riga> GetRowList(){
		return rowList;
	}
	
	public void Load(TextAsset csv){
		rowList.Clear();
		string[][] grid = CsvParser2.Parse(csv.text);
		// Row 0 is the header and is skipped; each later row needs at least two fields.
		for(int i = 1; i < grid.Length; i++){
			Riga row = new Riga();
			row.sillaba = grid[i][0];
			row.struttura_ortografica = grid[i][1];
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
	
	
	public class Riga{
		public string sillaba;
		public string struttura_ortografica;
	}
	
	public static void Randomizza(List<string> list){
    System.Random _random = new System.Random ();
 
    int i;
    var count = list.Count;
 
    // In-place Fisher–Yates shuffle: each position from the end swaps with a random index at or
    // below it.
    for (i = count - 1; i > 0; i--)
    {
        int randomIndex = _random.Next (i + 1);
 
        string temp = list[randomIndex];
        list [randomIndex] = list [i];
        list [i] = temp;
    }
	}
	
	public static void RandomizzaRighe(List<Sillabe.Riga> list){
    System.Random _random = new System.Random ();
 
    int i;
    var count = list.Count;
 
    for (i = count - 1; i > 0; i--)
    {
        int randomIndex = _random.Next (i + 1);
 
        Sillabe.Riga temp = list[randomIndex];
        list [randomIndex] = list [i];
        list [i] = temp;
    }
	}
}
