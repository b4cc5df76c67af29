/*
 * Collects table handlers as tables are loaded, then flags matching columns for export when a
 * table is read by index. LoadTable must run first, since ReadTable finds handlers by their list
 * position, which follows first-load order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using DORMEVIK;

namespace DORMEVIK_RobotyKolejowe
{
    [ComVisible(true)]
    public class DORMEVIK_RobotyKolejowe : DORMEVIKGeneral
    {
        private List<TableHandler> tableHandlers;
        private string[] colNames = new string[] { "Masa jednostkowa" };

        public DORMEVIK_RobotyKolejowe()
        {
            tableHandlers = new List<TableHandler>();
        }

        public override void ReadTable(int tableIndex)
        {
            base.ReadTable(tableIndex);
            // An index beyond the handlers added so far throws.
            tableHandlers[tableIndex].ReadTable();
            MarkColumnsToExport(tableHandlers[tableIndex]);
        }

        public override void LoadTable(string nazwaPliku)
        {
            base.LoadTable(nazwaPliku);
            // Skipping handlers already in the list keeps existing indices from shifting on
            // reload.
            if (!tableHandlers.Contains(tabHandler))
            {
                tableHandlers.Add(tabHandler);
            }
        }

        protected override void MarkColumnsToExport(TableHandler th)
        {
            foreach (string cname in colNames)
            {
                foreach (Table.Column col in th.Naklad.Kolumny)
                {
                    // The prefix match ignores case and surrounding spaces, so " masa jednostkowa
                    // [kg]" matches; non-matching columns keep their existing Export value.
                    if (col.Name.ToLower().Trim().StartsWith(cname.ToLower().Trim())) col.Export = true;
                }
            }
        }
    }
}
