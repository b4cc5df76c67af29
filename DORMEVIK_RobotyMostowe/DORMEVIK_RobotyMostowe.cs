/*
 * Keeps a handler for each loaded table and, when a table is read by index, reads it and marks for
 * export every column whose name starts with one of the fixed prefixes. A table must be loaded
 * before it can be read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using DORMEVIK;

namespace DORMEVIK_RobotyMostowe
{
    [ComVisible(true)]
    public class DORMEVIK_RobotyMostowe : DORMEVIKGeneral
    {
        /// <summary>
        /// Handlers in load order, with duplicates skipped, so ReadTable's index picks an entry
        /// from this list.
        /// </summary>
        List<TableHandler> tableHandlers;

        string[] colNames = { "Powierzchnia przekroju", "Ilość metrów na 1 m3",
            "Ilość m3 przy długości drewna okrągłego w m", "...", "Objętość 1 szt. w m3" };

        public DORMEVIK_RobotyMostowe()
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
            if (!tableHandlers.Contains(tabHandler))
            {
                tableHandlers.Add(tabHandler);
            }
        }

        protected override void MarkColumnsToExport(TableHandler th)
        {
            foreach (String colName in colNames)
            {
                foreach (Table.Column col in th.Naklad.Kolumny)
                {
                    // Both sides are lowercased and trimmed, so the match ignores case and outer
                    // spaces. A match only sets Export and never clears it.
                    if (col.Name.ToLower().Trim().StartsWith(colName.ToLower().Trim()))
                    {
                        col.Export = true;
                    }
                }
            }
        }
    }
}
