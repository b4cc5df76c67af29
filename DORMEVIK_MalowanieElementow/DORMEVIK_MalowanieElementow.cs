/*
 * Keeps each table handler loaded through the base class and, when a table is read, flags its
 * matching columns for export. Handlers are indexed in load order, so LoadTable must run first.
 */
using DORMEVIK;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DORMEVIK_MalowanieElementow
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public class DORMEVIK_MalowanieElementow : DORMEVIKGeneral
    {
        private List<TableHandler> tableHandlers;
        private string[] colNames = { "Współczynnik" };

        public DORMEVIK_MalowanieElementow()
        {
            tableHandlers = new List<TableHandler>();
        }

        public override void ReadTable(int tableIndex)
        {
            base.ReadTable(tableIndex);
            // tableIndex must be below the number of distinct handlers loaded, or the list indexer
            // throws.
            tableHandlers[tableIndex].ReadTable();
            MarkColumnsToExport(tableHandlers[tableIndex]);
        }

        public override void LoadTable(string nazwaPliku)
        {
            base.LoadTable(nazwaPliku);
            // One entry per handler instance, so reloading it doesn't shift later indices.
            if (!tableHandlers.Contains(tabHandler))
            {
                tableHandlers.Add(tabHandler);
            }
        }

        protected override void MarkColumnsToExport(TableHandler th)
        {
            foreach (string s in colNames)
            {
                foreach (Table.Column col in th.Naklad.Kolumny)
                {
                    // Trimmed, lower-cased prefix match, so " WSPÓŁCZYNNIK 2" also matches.
                    if (col.Name.ToLower().Trim().StartsWith(s.ToLower().Trim()))
                    {
                        col.Export = true;
                    }
                }
            }
        }
    }
}
