/*
 * Plain payload classes passed to the monitoring log calls, which destructure them into structured
 * properties. Their constructors create empty lists, so a fresh payload logs empty collections
 * rather than null.
 */
namespace NorvaRa
{
    [System.Reflection.Obfuscation(Exclude = true)]
    public class MonitoringData
        {
        public class Cennik
        {
            public Cennik()
            {
                PoziomyCen = new System.Collections.Generic.List<string>();
            }

            public string KodCennika { get; set; }
            public string ZrodloImportu { get; set; }
            public System.Collections.Generic.List<string> PoziomyCen { get; set; }
        }

        /// <summary>
        /// Payload for Monitoruj_ZaimportowaneCenniki; each Cennik in Cenniki is logged together
        /// with its PoziomyCen list.
        /// </summary>
        public class ZaimportowaneCenniki
        {
            public ZaimportowaneCenniki()
            {
                Cenniki = new System.Collections.Generic.List<Cennik>();
            }
            public System.Collections.Generic.List<Cennik> Cenniki { get; set; }
        }

        public class KatalogiWlasne
        {
            public KatalogiWlasne()
            {
                Katalogi = new System.Collections.Generic.List<KatalogWlasny>();
            }
            public System.Collections.Generic.List<KatalogWlasny> Katalogi { get; set; }
        }

        /// <summary>
        /// Has no constructor, so Nazwa is null until set and IloscPozycji is 0.
        /// </summary>
        public class KatalogWlasny
        {
            public string Nazwa { get; set; }
            public int IloscPozycji { get; set; }
        }
    }
}
