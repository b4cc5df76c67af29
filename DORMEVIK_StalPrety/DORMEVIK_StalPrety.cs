/*
 * Keeps each table handler the base class loads and, after a table is read, marks for export every
 * column of its Naklad whose name begins with "Masa" or "Powierzchnia do malowania". ReadTable
 * indexes the list that LoadTable fills, so a table must be loaded before it is read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DORMEVIK;

namespace DORMEVIK_StalPrety
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public class DORMEVIK_StalPrety : DORMEVIKGeneral
    {
        List<TableHandler> tableHandlers;
        string[] colNames = new string[] {"Masa", "Powierzchnia do malowania"};

        public DORMEVIK_StalPrety()
            : base()
        {
            tableHandlers = new List<TableHandler>();
        }
        public override void ReadTable(int tableIndex)
        {
            base.ReadTable(tableIndex);
            tableHandlers[tableIndex].ReadTable();
            MarkColumnsToExport(tableHandlers[tableIndex]);
        }
        public override void LoadTable(string nazwaPliku)
        {
            base.LoadTable(nazwaPliku);
            // Skipping a handler already listed avoids duplicates, so list indices follow
            // first-load order.
            if (!tableHandlers.Contains(tabHandler))
            {
                tableHandlers.Add(tabHandler);
            }
        }
        protected override void MarkColumnsToExport(TableHandler th)
        {
            foreach (string s in colNames)
            {
                foreach (Table.Column c in th.Naklad.Kolumny)
                {
                    // The match is a trimmed, case-insensitive prefix, so a column named " MASA
                    // [kg]" is marked for "Masa".
                    if (c.Name.ToLower().Trim().StartsWith(s.ToLower().Trim()))
                    {
                        c.Export = true;
                    }
                }
            }
        }
    }
}
