using System;
using System.IO;
using System.Data;
using System.Collections.Generic;

namespace DORMEVIK.ConfigReader
{
    /// <summary>
    /// Reads the whole configuration in the constructor; an instance exists only if the file
    /// loaded, so RodzajeNakladow is always set on a constructed object.
    /// </summary>
    public class ConfigReader
    {
        #region Fields

        /// <summary>
        /// xmlDataSet
        /// </summary>
        private DataSet xmlDataSet;

        private List<RodzajNakladu> rodzajeNakladow;
        /// <summary>
        /// The caller gets the reader's own list, so changes made through it show in later reads.
        /// </summary>
        public List<RodzajNakladu> RodzajeNakladow
        {
            get { return rodzajeNakladow; }
        }

        #endregion

        #region Konstruktor i inicjalizacja

        /// <summary>
        /// Metoda tworząca obiekt odpowiedzialny za obsługę pliku konfiguracyjnego
        /// </summary>
        /// <param name="cfgFile">Plik konfiguracyjny</param>
        public ConfigReader(string cfgFile)
        {
            FileInfo fi = new FileInfo(cfgFile);

            if (fi.Exists)
            {
                // A .CFG file is rejected with the same error as any other non-XML extension; only
                // .XML goes on to be read. The check ignores case, so ".xml" also passes.
                if (fi.Extension.ToUpper().Equals(".CFG"))
                {
                    throw new FileLoadException(Errors.BLAD_PLIKU);
                }
                else
                    if (fi.Extension.ToUpper().Equals(".XML"))
                    {

                        xmlDataSet = new DataSet();

                        xmlDataSet.ReadXml(cfgFile);

                        readXML();

                    }
                    else
                    {
                        throw new FileLoadException(Errors.BLAD_PLIKU);
                    }
            }
            else
            {
                throw new FileNotFoundException(Errors.BRAK_PLIKU);
            }
        }

        /// <summary>
        /// Odczytuje rodzaje nakładów z pliku xml
        /// </summary>
        private void readXML()
        {
            // DataSet.ReadXml names tables after repeated XML elements, so the config must contain
            // RodzajeNakladu elements, each carrying name, nameShow and dll.
            DataTable dt = xmlDataSet.Tables[Const.RODZAJE_NAKLADU];
            if (dt == null)
            {
                // Without that table the layout counts as invalid, and RodzajeNakladow stays null
                // because the list is created only after this check.
                throw new Exception(Errors.ZLY_FORMAT);
            }

            rodzajeNakladow = new List<RodzajNakladu>();

            foreach (DataRow row in dt.Rows)
            {
                // Tworzę rodzaj końcowego pliku
                RodzajNakladu rn = new RodzajNakladu(
                    row[Const.RN_NAZWA] as string,  // technikalna nazwa rodzaju końcówki
                    row[Const.RN_NAZWA_SHOW] as string, // użytkowników nazwa rodzaju końcówki
                    row[Const.RN_BIBLIOTEKA] as string); // nazwa biblioteki dla tego etapu

                    // Each kind's file list comes from a separate table named after the kind's
                    // technical name; a kind without a matching table has no files.
                    DataTable pliki = xmlDataSet.Tables[rn.Name];

                    if (pliki != null)
                    foreach (DataRow fileRow in pliki.Rows)
                    {
                        rn.Files.Add(fileRow[Const.RN_PLIK] as string);
                    }


                    rodzajeNakladow.Add(rn);



            }
        }

        #endregion

        /// <summary>
        /// Klasa przechowująca informacje o danym rodzaju końcówki pliku wsadowego.
        /// </summary>
        public class RodzajNakladu
            : IComparable
        {
            #region Fields

            /// <summary>
            /// technicalna nazwa rodzaju końcówki
            /// </summary>
            private string nameId;

            /// <summary>
            /// użytkownika nazwa rodzaju końcówki
            /// </summary>
            private string nameShow;

            /// <summary>
            /// Nazwa biblioteki
            /// </summary>
            private string dll;

            /// <summary>
            /// Pliki przetwarzane przez daną bibliotekę
            /// </summary>
            private List<string> files;

            #endregion

            public RodzajNakladu(string nameId, string nameShow, string dll)
            {
                this.nameId = nameId;
                this.nameShow = nameShow;
                this.dll = dll;
                // Files starts empty and is filled by the reader, one entry per row of the kind's
                // table.
                this.files = new List<string>();
            }

            #region Properties

            /// <summary>
            /// technicalna nazwa rodzaju końcówki
            /// </summary>
            public string Name
            {
                get { return nameId; }
                set { nameId = value; }
            }

            /// <summary>
            /// użytkownika nazwa rodzaju końcówki
            /// </summary>
            public string NameShow
            {
                get { return nameShow; }
                set { nameShow = value; }
            }

            /// <summary>
            /// Nazwa biblioteki
            /// </summary>
            public string DllName
            {
                get { return dll; }
                set { dll = value; }
            }

            /// <summary>
            /// Pliki przetwarzane przez daną bibliotekę
            /// </summary>
            public List<string> Files
            {
                get { return files; }
                set { files = value; }
            }

            #endregion

            #region IComparable Members

            public int CompareTo(object obj)
            {
                // A null argument makes rn null, so the next line throws.
                RodzajNakladu rn = (RodzajNakladu)obj;

                // Kinds sort by library name only; a null dll on this object throws, and an
                // argument that is not a RodzajNakladu makes the cast throw.
                return dll.CompareTo(rn.dll);
            }
            #endregion
        }

        private class Const
        {
            public const string RODZAJE_NAKLADU = "RodzajeNakladu";

            public const string RN_NAZWA = "name";
            public const string RN_NAZWA_SHOW = "nameShow";
            public const string RN_BIBLIOTEKA = "dll";
            public const string RN_PLIK = "file";
        }

        private class Errors
        {
            public const string BRAK_PLIKU = "Plik konfiguracyjny nie został znaleziony.";
            public const string BLAD_PLIKU = "Plik konfiguracyjny nie ma poprawnego rozszerzenia";
            public const string ZLY_FORMAT = "Niepoprawny format pliku xml";
        }

    }
}
