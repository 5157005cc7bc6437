using UnityEngine;

/// <summary>
/// A link drawn between two nodes of a concept map: the two node objects and the object that
/// draws the line (its child 0 holds the label). A value type: the default, with every field
/// null, stands for "no link" when a lookup in ListaCollegamenti finds none.
/// </summary>
public struct Collegamento
{
    public GameObject Nodo1;
    public GameObject Nodo2;
    public GameObject gameObjectCollegamento;
}
