/*
 * Holds one loaded data table in memory: a name, a heading line, column definitions, and data rows
 * kept as string arrays. Columns are built from a list of header texts, given either as strings or
 * as a DataRow. Text between square brackets in a header becomes that column's unit. Rows are
 * added as raw string arrays, or from a DataRow with empty cells dropped and rows of fewer than
 * two values discarded.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Security.Cryptography;

using System.Data;
using System.Data.SqlClient;
using System.Data.Common;

namespace DORMEVIK
{
    public class Table
    {
        /// <summary>
        /// ToString returns Description, so a Metric shown as text displays its description.
        /// </summary>
        public class Metric
        {
            public string Code     = "";
            public string Name     = "";
            public string Description = "";
            public override string ToString()
            {
                return this.Description;
            }
        }
        public class Column
        {
            public bool Export;
            public string Text        = "";
            public string Name        = "";
            /// <summary>
            /// Every column starts with an empty unit, so Unit is never null even when the header
            /// names none.
            /// </summary>
            public Metric Unit       = new Metric();
        }
        string nazwa;
        string naglowek;
        /// <summary>
        /// Null until dodajKolumny runs, so it must be called before LiczbaKolumn or Kolumny is
        /// used.
        /// </summary>
        Column[] kolumny;
        List<string[]> wiersze = new List<string[]>();
        public string Nazwa
        {
            get
            {
                return nazwa;
            }
            set
            {
                nazwa = value;
            }
        }
        public string Naglowek
        {
            get
            {
                return naglowek;
            }
            set
            {
                naglowek = value;
            }
        }

        public int LiczbaKolumn
        {
            get
            {
                return kolumny.Length;
            }
        }

        public int LiczbaWierszy
        {
            get
            {
                return wiersze.Count;
            }
        }

        /// <summary>
        /// Returns the stored array and list themselves, so changes made by callers alter this
        /// table.
        /// </summary>
        public Column[] Kolumny
        {
            get
            {
                return kolumny;
            }
        }

        public List<string[]> Wiersze
        {
            get
            {
                return wiersze;
            }
        }

        public void dodajKolumny(string[] nazwy)
        {
            kolumny = new Column[nazwy.Length];
            for(int i=0;i<nazwy.Length;i++)
            {
                kolumny[i] = new Column();
                kolumny[i].Name = nazwy[i];
                kolumny[i].Text = nazwy[i];

                string nazwa = nazwy[i];
                // Only the first "[" and the first "]" count. "Power [kW]" gives the unit "kW",
                // "a]b[c" gives none because "]" comes first, and "x []" gives an empty unit.
                int start = nazwa.IndexOf("[");
                int end = nazwa.IndexOf("]");
                if (start > -1 && end > -1 && end > start)
                {
                    string unit = nazwa.Substring(start + 1, end - start - 1);
                    kolumny[i].Unit = new Metric();
                    kolumny[i].Unit.Code = unit;
                    kolumny[i].Unit.Name = unit;
                    kolumny[i].Unit.Description = unit;
                }
            }
        }

        /// <summary>
        /// Every cell is kept, empty ones included, so the column positions follow the row. A
        /// DBNull cell becomes an empty string.
        /// </summary>
        public void dodajKolumny(DataRow nazwy)
        {
            List<string> pkt = new List<string>();
            for (int i = 0; i < nazwy.ItemArray.Length; i++)
            {
                string value = nazwy.ItemArray[i].ToString();
                pkt.Add(value);
            }
            string[] warr = new string[pkt.Count];
            pkt.CopyTo(warr);
            dodajKolumny(warr);
        }

        /// <summary>
        /// Stored as given, with no check of its length against the column count.
        /// </summary>
        public void dodajWiersz(string[] wiersz)
        {
            wiersze.Add(wiersz);
        }

        /// <summary>
        /// Unlike the string overload, empty cells are removed and the later values move left:
        /// ("a", "", "3") is stored as ("a", "3"), and ("a", "", "") is dropped.
        /// </summary>
        public void dodajWiersz(DataRow wiersz)
        {
            List<string> pkt = new List<string>();
            for (int i = 0; i < wiersz.ItemArray.Length; i++)
            {
                string value = wiersz.ItemArray[i].ToString();
                if (value != "")    //pomijaj puste kolumny - tutaj z niejasnych powodów pojawiają się puste kolumny
                {
                    pkt.Add(value);
                }
            }
            if (pkt.Count > 1)  // wierszyk musi składać się conajmniej z dwóch kolumn
            {
                string[] warr = new string[pkt.Count];
                pkt.CopyTo(warr);
                wiersze.Add(warr);
            }
        }

        /// <summary>
        /// Only the rows are removed; name, heading and columns keep their values until
        /// overwritten.
        /// </summary>
        public void Clear()
        {
            wiersze.Clear();
        }
    }
}
