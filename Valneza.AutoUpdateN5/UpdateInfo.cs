using System.Collections.Generic;

namespace Valneza.AutoUpdateN5
{
    /// <summary>
    /// Informacja o nowej wersji albo aktualizacji programu, zwracana przez IUpdater.
    /// </summary>
    public class UpdateInfo
    {
        public enum Typ
        {
            NowaWersja,
            Aktualizacja
        }

        private readonly Typ _rodzaj;

        public UpdateInfo(Typ rodzaj)
        {
            _rodzaj = rodzaj;
        }

        public Typ Rodzaj
        {
            get { return _rodzaj; }
        }

        public string Description { get; set; }
        public string Monit { get; set; }
        public string Version { get; set; }
        public string Link { get; set; }
        public bool IsCritical { get; set; }
        public string UpdateUrl { get; set; }

        /// <summary>
        /// Null until a version is added.
        /// </summary>
        public List<string> Versions { get; set; }
    }
}
