/*
 * Keeps one table handler per loaded file and, when a table is read, flags for export each column
 * whose name starts with a colNames entry, ignoring case and surrounding spaces.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using DORMEVIK;

namespace DORMEVIK_Rurociagi
{
    [ComVisible(true)]
    public class DORMEVIK_Rurociagi : DORMEVIKGeneral
    {
        //Określ kolumny, które mają być eksportowane
        private string[] colNames = new string[] { 
            "Powierzchnia"
        };

        /// <summary>
        /// Indexed by ReadTable's tableIndex, so a table must be loaded before it is read; an
        /// unknown index throws ArgumentOutOfRangeException.
        /// </summary>
        private List<TableHandler> tableHandlers;

        #region PJOBGENERAL

        public DORMEVIK_Rurociagi()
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
            // A handler object already in the list is not added again.
            if (!tableHandlers.Contains(tabHandler))
            {
                tableHandlers.Add(tabHandler);
            }
        }

        protected override void MarkColumnsToExport(TableHandler th)
        {
            foreach (string colName in colNames) {
                foreach (Table.Column col in th.Naklad.Kolumny) {
                    // Prefix match, so " Powierzchnia całkowita" matches "Powierzchnia"; nothing
                    // resets Export to false.
                    if (col.Name.ToLower().Trim().StartsWith(colName.ToLower().Trim()))
                        col.Export = true;
                }            
            }
        }
   
        #endregion
    }
}
