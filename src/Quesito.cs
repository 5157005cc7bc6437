/*
 * Sets up and grades one question of a sheet, whose type comes from the object's name and, for the
 * choice, RMTT and CT types, whose right answer is kept in the name of child 1. Start wires zoom
 * buttons and, for RMTT, image toggling; VerificaRisposte adds to a counter passed by reference so
 * a caller can sum over questions; GestoreCollegamenti draws lines between toggles picked from two
 * columns. Each type relies on a fixed child layout, with child 2 holding the options.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Quesito : MonoBehaviour
{
	// Tipologia di quesito verifica
	private Tipologia tipo;

	
	// All'inizializzazione dell'oggetto
	private void Awake()
	{
		// Drops the last 7 characters, the length of Unity's "(Clone)" suffix, so "VF(Clone)"
		// parses as VF; an unparsable name leaves tipo at its default value.
		System.Enum.TryParse(gameObject.name.Substring(0, gameObject.name.Length - 7), out tipo);
	}
	
	// All'avvio della scena
	private void Start()
	{
		if (tipo == Tipologia.SMIT)
			transform.GetChild(1).GetChild(1).GetChild(0).GetChild(0).GetComponent<Button>().onClick.AddListener(() => GameObject.Find("GestoreScheda").GetComponent<GestoreScheda>().AttivaZoom(transform.GetChild(1).GetChild(1).GetChild(0).GetComponent<Image>().sprite));
		else if (tipo == Tipologia.SMTI)
			for (int i1 = 0; i1 < 4; i1++)
			{
				// Copying the counter gives each listener its own index instead of the loop's
				// final value.
				int i = i1;
				Transform contenitore = transform.GetChild(2).GetChild(i);
				contenitore.GetComponentInChildren<Button>().onClick.AddListener(() => GameObject.Find("GestoreScheda").GetComponent<GestoreScheda>().AttivaZoom(contenitore.GetChild(0).GetChild(1).GetComponent<Image>().sprite));
			}
		else if (tipo == Tipologia.CTI42)
			for (int i1 = 0; i1 < 2; i1++)
			{
				int i = i1;
				Transform contenitore = transform.GetChild(2).GetChild(1).GetChild(i);
				Button bottoneZoom = contenitore.GetComponentInChildren<Button>();
				Image immagine = contenitore.GetChild(0).GetChild(0).GetChild(0).GetComponent<Image>();
				
				bottoneZoom.onClick.AddListener(() => GameObject.Find("GestoreScheda").GetComponent<GestoreScheda>().AttivaZoom(immagine.sprite));
			}
		else if (tipo == Tipologia.RMTT)
		{
			for (int i1 = 0; i1 < 4; i1++)
			{
				int i = i1;
				// Turning a toggle on hides its container's Image, and turning it off shows it
				// again.
				transform.GetChild(2).GetChild(i).GetChild(0).GetComponent<Toggle>().onValueChanged.AddListener((bool value) => transform.GetChild(2).GetChild(i).GetComponent<Image>().enabled = !value);
			}
		}
	}

	
	// Verifica se i quesiti sono corretti. It runs on every question of the sheet, most of them
	// hidden, so the toggles are searched among inactive objects too.
	public void VerificaRisposte(ref int corretta)
	{
		if (tipo == Tipologia.VF)
		{
			// Child 0 is skipped; a row scores when named "V" with its first toggle on, or "F"
			// with its second on.
			for (int i = 1; i < transform.childCount; i++)
				if (transform.GetChild(i).name == "V" && transform.GetChild(i).GetChild(1).GetChild(0).GetComponent<Toggle>().isOn ||
					transform.GetChild(i).name == "F" && transform.GetChild(i).GetChild(1).GetChild(1).GetComponent<Toggle>().isOn)
						corretta++;
		}
		else if (tipo.ToString().Contains("SMTI"))
		{
			// This must precede the "SM" test, since "SMTI" contains "SM". Child 1's name is the
			// right option's 1-based number, so "3" checks option child 2.
			if (transform.GetChild(2).GetChild(int.Parse(transform.GetChild(1).name) - 1).GetChild(0).GetComponentInChildren<Toggle>(true).isOn)
				corretta++;
		}
		else if (tipo.ToString().Contains("SM"))
		{
			if (transform.GetChild(2).GetChild(int.Parse(transform.GetChild(1).name) - 1).GetComponentInChildren<Toggle>(true).isOn)
				corretta++;
		}
		else if (tipo == Tipologia.RMTT)
		{
			// Child 1's name lists the right 1-based options separated by ';', such as "1;3"; one
			// point only if exactly those toggles are on, so any extra or missing selection fails.
			string[] risposta = transform.GetChild(1).name.Split(";");
			bool sbagliato = false;
			foreach (Transform t in transform.GetChild(2))
				if ((t.GetComponentInChildren<Toggle>(true).isOn &&
					!risposta.Contains((t.GetSiblingIndex() + 1).ToString())) ||
					(!t.GetComponentInChildren<Toggle>(true).isOn && risposta.Contains((t.GetSiblingIndex() + 1).ToString())))
				{
					sbagliato = true;
					break;
				}
			if (!sbagliato)
				corretta++;
		}
		else if (tipo.ToString().Contains("CT"))
		{
			// One point only if every element under the first child of child 2 has a first child
			// whose name is in the ';' list.
			string[] risposta = transform.GetChild(1).name.Split(";");
			bool sbagliato = false;
			foreach (Transform t in transform.GetChild(2).GetChild(0))
				if (!risposta.Contains(t.GetChild(0).name))
				{
					sbagliato = true;
					break;
				}
			if (!sbagliato)
				corretta++;
		}
	}

	
	// Controlla i toggle e se ce ne sono 2 selezionati uno da ognuna delle 2 colonne accoppia le loro coordinate
	public void GestoreCollegamenti()
	{
		GameObject toggle = EventSystem.current.currentSelectedGameObject;
		// Acts only when the clicked toggle turns on, and only if the other column already has an
		// active toggle.
		if (toggle.GetComponent<Toggle>().isOn)
		{
			if (toggle.transform.parent.parent.name == "ToggleGroup1")
			{
				Toggle toggle2 = toggle.transform.parent.parent.parent.GetChild(1).GetComponent<ToggleGroup>().GetFirstActiveToggle();
				if (toggle2 != null)
				{
					// The line always lives on the left-column toggle, so relinking a left item
					// reuses its LineRenderer and replaces its old line.
					if (!toggle.GetComponent<LineRenderer>())
					{
						toggle.AddComponent(typeof(LineRenderer));
					}
					toggle.GetComponent<LineRenderer>();
					toggle.GetComponent<LineRenderer>().startWidth = 0.1f;
					toggle.GetComponent<LineRenderer>().endWidth = 0.1f;
					toggle.GetComponent<LineRenderer>().material = new Material(Shader.Find("Legacy Shaders/Particles/Alpha Blended Premultiply"));
					toggle.GetComponent<LineRenderer>().startColor = new Color32(255, 146, 3, 255);
					toggle.GetComponent<LineRenderer>().endColor = new Color32(255, 146, 3, 255);
					toggle.GetComponent<LineRenderer>().SetPosition(0, Camera.main.ScreenToWorldPoint(new Vector3(toggle.GetComponent<RectTransform>().position.x, toggle.GetComponent<RectTransform>().position.y, 100)));
					toggle.GetComponent<LineRenderer>().SetPosition(1, Camera.main.ScreenToWorldPoint(new Vector3(toggle2.GetComponent<RectTransform>().position.x, toggle2.GetComponent<RectTransform>().position.y, 100)));
					// Both toggles are switched off so the next pair starts fresh, and the left
					// toggle is renamed to its 1-based row plus the right toggle's name, such as
					// "2,B".
					toggle.GetComponent<Toggle>().isOn = false;
					toggle.name = (toggle.transform.parent.GetSiblingIndex() + 1).ToString() + "," + toggle2.name;
					toggle2.GetComponent<Toggle>().isOn = false;
				}
			}
			else if (toggle.transform.parent.parent.name == "ToggleGroup2")
			{
				Toggle toggle2 = toggle.transform.parent.parent.parent.GetChild(0).GetComponent<ToggleGroup>().GetFirstActiveToggle();
				if (toggle2 != null)
				{
					// Mirror case: the right toggle was picked last, so the line and the new name
					// go on toggle2 from the left column.
					if (!toggle2.GetComponent<LineRenderer>())
					{
						toggle2.gameObject.AddComponent(typeof(LineRenderer));
					}
					toggle2.GetComponent<LineRenderer>();
					toggle2.GetComponent<LineRenderer>().startWidth = 0.1f;
					toggle2.GetComponent<LineRenderer>().endWidth = 0.1f;
					toggle2.GetComponent<LineRenderer>().material = new Material(Shader.Find("Legacy Shaders/Particles/Alpha Blended Premultiply"));
					toggle2.GetComponent<LineRenderer>().startColor = new Color32(255, 146, 3, 255);
					toggle2.GetComponent<LineRenderer>().endColor = new Color32(255, 146, 3, 255);
					toggle2.GetComponent<LineRenderer>().SetPosition(0, Camera.main.ScreenToWorldPoint(new Vector3(toggle2.GetComponent<RectTransform>().position.x, toggle2.GetComponent<RectTransform>().position.y, 100)));
					toggle2.GetComponent<LineRenderer>().SetPosition(1, Camera.main.ScreenToWorldPoint(new Vector3(toggle.GetComponent<RectTransform>().position.x, toggle.GetComponent<RectTransform>().position.y, 100)));
					toggle2.GetComponent<Toggle>().isOn = false;
					toggle2.name = (toggle2.transform.parent.GetSiblingIndex() + 1).ToString() + "," + toggle.name;
					toggle.GetComponent<Toggle>().isOn = false;
				}
			}
		}
	}
}
