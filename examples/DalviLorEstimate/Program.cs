// Example: builds a small estimate with DalviLor, saves it to the file given on the command line
// (estimate.xml by default), loads it back and prints its tree.
using System;
using DalviLor;

static class Program
{
    static void Main(string[] args)
    {
        string file = args.Length > 0 ? args[0] : "estimate.xml";
        // Create makes the root in a new XmlDocument. Every later part is built on
        // root.XmlDocument so that it can be put into this one tree.
        var root = new CYSATOREstimate();
        root.Create();
        root.PutVersion(3.1);
        root.PutVendor("Firma budowlana");
        var estimate = new Estimate(root.XmlDocument);
        estimate.Create();
        estimate.PutTitle("Budynek gospodarczy");
        root.PutEstimate(estimate);
        foreach (var name in new[] { "Roboty ziemne", "Fundamenty" })
        {
            var section = new Section(root.XmlDocument);
            section.PutDescription(name);
            // The section goes into the estimate first and gets its column afterwards. That column
            // is read back below as GetColumn(0).
            estimate.PutSection(section);
            var column = new Column(root.XmlDocument);
            column.PutName("Robocizna");
            section.PutColumnNS(column);
        }
        root.Save(file);

        var loaded = new CYSATOREstimate();
        loaded.Load(file);
        Console.WriteLine("{0} (wersja {1}), zapisany w {2}", loaded.GetVendor(), loaded.GetVersion(), file);
        for (int e = 0; e < loaded.EstimateCount(); e++)
        {
            Estimate est = loaded.GetEstimate(e);
            Console.WriteLine(est.GetTitle());
            for (int i = 0; i < est.GetSectionCount(); i++)
            {
                Section section = est.GetSection(i);
                Console.WriteLine("  {0}: {1} kolumna {2}", section.Locator, section.GetDescription(), section.GetColumn(0).GetName());
            }
        }
    }
}
