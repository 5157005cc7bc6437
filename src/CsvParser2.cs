/*
 * Reads the text once, one character at a time: the current cell is built in a StringBuilder, the
 * row's finished cells go into one list and finished rows into another. A flag for being inside
 * quotes decides whether a comma or line break ends a cell or is kept as text.
 */
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Splits CSV text into rows of cells. Every row is returned, the header included. A field in
/// double quotes may hold commas, line breaks and doubled quotes (""), which stand for one quote.
/// </summary>
public static class CsvParser2
{
    public static string[][] Parse(string text)
    {
        List<string[]> righe = new List<string[]>();
        List<string> celle = new List<string>();
        StringBuilder cella = new StringBuilder();
        bool traVirgolette = false;
        bool rigaIniziata = false;

        for (int i = 0; i < text.Length; i++)
        {
            char c = text[i];
            if (traVirgolette)
            {
                // Inside quotes, a pair of quotes adds a single quote, and i is moved past the
                // second one.
                if (c == '"' && i + 1 < text.Length && text[i + 1] == '"')
                {
                    cella.Append('"');
                    i++;
                }
                else if (c == '"')
                    traVirgolette = false;
                else
                    cella.Append(c);
                continue;
            }

            switch (c)
            {
                // A quote starts quoted mode even in the middle of a cell: ab"c,d" gives the one
                // cell abc,d.
                case '"':
                    traVirgolette = true;
                    rigaIniziata = true;
                    break;
                case ',':
                    celle.Add(cella.ToString());
                    cella.Clear();
                    rigaIniziata = true;
                    break;
                // A carriage return outside quotes is dropped, so "\r\n" ends a row just as "\n"
                // does.
                case '\r':
                    break;
                // A blank line still gives a row, holding one empty cell.
                case '\n':
                    celle.Add(cella.ToString());
                    cella.Clear();
                    righe.Add(celle.ToArray());
                    celle.Clear();
                    rigaIniziata = false;
                    break;
                default:
                    cella.Append(c);
                    rigaIniziata = true;
                    break;
            }
        }

        // Text that ends in "\n" adds no empty last row, and empty text gives no rows at all.
        if (rigaIniziata)
        {
            celle.Add(cella.ToString());
            righe.Add(celle.ToArray());
        }

        return righe.ToArray();
    }
}
