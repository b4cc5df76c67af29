/*
 * Wraps the DORMEVIK base processing and keeps one TableHandler per loaded file, so that LoadTable
 * must run before ReadTable for the same index. After each read, columns whose names begin with a
 * listed header are flagged for export.
 */
namespace DORMEVIK_ObjetosciWykopow
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using DORMEVIK;

    [System.Runtime.InteropServices.ComVisible(true)]
    public class DORMEVIK_ObjetosciWykopow : DORMEVIKGeneral
    {

        /// <summary>
        /// Lista obiektów do przetwarzania tabel.
        /// </summary>
        List<TableHandler> tableHandlers;

        /// <summary>
        /// Nagłówki kolumn do wyszukania w obliczonych tabelach.
        /// </summary>
        string[] colNames = new string[] {
            "Objętość wykopów i fundamentów",
            "Objętość wykopu dla kategorii",
            "...",
            "Średni ciężar objętościowy w stanie naturalnym",
            "Średnia gęstość w stanie naturalnym"
        };
        /// <summary>
        /// Konstruktor domyślny - inicjalizuje listę obiektów do przetwarzania tabel.
        /// </summary>
        public DORMEVIK_ObjetosciWykopow()
            : base()
        {
            tableHandlers = new List<TableHandler>(); 
        }

        public override void ReadTable(int tableIndex)
        {
            base.ReadTable(tableIndex);

            // The index refers to the order of first loads, so reading an index that has not been
            // loaded yet throws.
            tableHandlers[tableIndex].ReadTable();

            MarkColumnsToExport(tableHandlers[tableIndex]);
        }

        public override void LoadTable(string nazwaPliku)
        {
            base.LoadTable(nazwaPliku);

            // The check stops the same handler from being listed twice when LoadTable repeats it,
            // so list indices stay in step with the loaded tables.
            if (!tableHandlers.Contains(tabHandler))
            {
                tableHandlers.Add(tabHandler);
            }
        }

        protected override void MarkColumnsToExport(TableHandler th)
        {
            foreach (string colName in colNames)
            {
                foreach (DORMEVIK.Table.Column col in th.Naklad.Kolumny)
                {
                    // Matching is by prefix, ignoring case and outer spaces, so " Objętość wykopu
                    // dla kategorii III" matches "Objętość wykopu dla kategorii".
                    if (col.Name.ToLower().Trim().StartsWith(colName.ToLower().Trim()))
                    {
                        col.Export = true;
                    }
                }
            }
        }

    }
}
