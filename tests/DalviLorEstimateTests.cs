/*
 * Checks the DalviLor estimate model, whose wrapper objects (CYSATOREstimate, Estimate, Section,
 * Column, Resource, Summary and others) each wrap one element of an XmlDocument. Parts are built
 * on the root's XmlDocument, filled by Put calls and attached to their parent with Put or Insert.
 * The tests read the result back through getters, through ChildNames of the raw elements, or after
 * a save and load. Most assertions fix two rules. First, lookups, counts and indexes see only an
 * element's direct children. Second, each kind of child keeps its fixed place among its siblings,
 * whatever order it was put in.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using DalviLor;
using DalviLor.Valneza;
using Xunit;

public class DalviLorEstimateTests
{
    // A root with version, vendor and header holding one estimate titled "Budynek".
    static CYSATOREstimate NewRoot(out Estimate estimate)
    {
        var root = new CYSATOREstimate();
        root.Create();
        root.PutVersion(3.1);
        root.PutVendor("Firma");
        root.PutHeader("Kosztorys");
        estimate = new Estimate(root.XmlDocument);
        estimate.Create();
        estimate.PutTitle("Budynek");
        root.PutEstimate(estimate);
        return root;
    }

    /// <summary>
    /// The part is built on doc but not put anywhere yet; the caller attaches it.
    /// </summary>
    static Section NewSection(XmlDocument doc, string description)
    {
        var section = new Section(doc);
        section.PutDescription(description);
        return section;
    }

    static Column NewColumn(XmlDocument doc, string name)
    {
        var column = new Column(doc);
        column.PutName(name);
        return column;
    }

    static Feature NewFeature(XmlDocument doc, string name, string value)
    {
        var feature = new Feature(doc);
        feature.PutNameAndValue(name, value);
        return feature;
    }

    static NakladyKosztorysu NewEntry(XmlDocument doc, string name)
    {
        var entry = new NakladyKosztorysu(doc);
        entry.PutNazwa(name);
        return entry;
    }

    /// <summary>
    /// Gives the qualified names of the direct child nodes in document order, for example
    /// Title,Section,Summary. Prefixed elements keep their prefix, and text nodes would appear as
    /// #text.
    /// </summary>
    static string ChildNames(XmlNode node)
    {
        return string.Join(",", node.ChildNodes.Cast<XmlNode>().Select(n => n.Name));
    }

    static string TempFile()
    {
        return Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
    }

    [Fact]
    public void EstimateTreeSavesLoadsAndWalksBack()
    {
        Estimate estimate;
        var root = NewRoot(out estimate);
        var doc = root.XmlDocument;
        // Each section is put into the estimate before it gets its column.
        foreach (var name in new[] { "A", "B" })
        {
            var section = NewSection(doc, name);
            estimate.PutSection(section);
            section.PutColumnNS(NewColumn(doc, "Robocizna " + name));
        }
        var summary = new Summary(doc);
        summary.PutLabour(120.5);
        estimate.PutSummary(summary);
        estimate.PutFeature(NewFeature(doc, "Waluta", "PLN"), false);
        string file = TempFile();
        // Save and Load report success through their bool result.
        Assert.True(root.Save(file));

        var loaded = new CYSATOREstimate();
        Assert.True(loaded.Load(file));
        // Version is a double, so it is compared to three decimal places.
        Assert.Equal(3.1, loaded.GetVersion(), 3);
        Assert.Equal("Firma", loaded.GetVendor());
        Assert.Equal("Kosztorys", loaded.GetHeader());
        // Version is not a child element, so the root holds only Vendor, Header and the estimate.
        Assert.Equal("Vendor,Header,Estimate", ChildNames(loaded.XmlDocument.DocumentElement));
        Assert.Equal(1, loaded.EstimateCount());
        var back = loaded.GetEstimate(0);
        Assert.Equal("Budynek", back.GetTitle());
        Assert.Equal(120.5, back.GetSummary().GetLabour());
        Assert.Equal("PLN", back.GetFeature("Waluta").GetValue());
        var b = back.GetSection(1);
        Assert.Equal(1, back.GetSection(0).GetColumnCount());
        Assert.Equal(1, b.GetColumnCount());
        Assert.Equal("Robocizna B", b.GetColumn(0).GetName());
        // Locator is an XPath with 1-based positions, so GetSection(1), the second section, is
        // Section[2]. GetElementByXPath turns that path back into a wrapper of the matching type.
        Assert.Equal("/*/Estimate[1]/Section[2]", b.Locator);
        var found = (Section)back.GetElementByXPath(b.Locator);
        Assert.Equal("B", found.GetDescription());
    }

    [Fact]
    public void EncryptedEstimateLoadsBack()
    {
        Estimate estimate;
        var root = NewRoot(out estimate);
        string file = TempFile();
        Assert.True(root.SaveEncrypted(file));
        // The title must not appear in the file's text. LastError is passed as the assertion
        // message so a failure shows its cause.
        Assert.DoesNotContain("Budynek", File.ReadAllText(file));

        var loaded = new CYSATOREstimate();
        Assert.True(loaded.LoadEncrypted(file), loaded.LastError);
        Assert.Equal("Budynek", loaded.GetEstimate(0).GetTitle());
        // An edit made after LoadEncrypted must survive a second encrypted save and load.
        Assert.True(loaded.GetEstimate(0).PutTitle("Hala"));
        Assert.True(loaded.SaveEncrypted(file), loaded.LastError);
        Assert.True(loaded.LoadEncrypted(file), loaded.LastError);
        Assert.Equal("Hala", loaded.GetEstimate(0).GetTitle());
    }

    [Fact]
    public void ColumnGroupsGoAfterTheTitleOfTheirOwnElement()
    {
        Estimate estimate;
        var root = NewRoot(out estimate);
        var doc = root.XmlDocument;
        // PutColumnNS and PutColumn both leave one ovColumn:CYSATOROverheadsColumn group, right
        // after the element's Title.
        estimate.PutColumnNS(NewColumn(doc, "K1"));
        var other = new Estimate(doc);
        other.Create();
        other.PutTitle("Drugi");
        // The second estimate is attached before it gets its column. That column must land in its
        // own element and not in the first estimate.
        root.PutEstimate(other);
        other.PutColumn(NewColumn(doc, "K2"));

        Assert.Equal("Title,ovColumn:CYSATOROverheadsColumn", ChildNames(estimate.EstimateXmlElement));
        Assert.Equal("Title,ovColumn:CYSATOROverheadsColumn", ChildNames(other.EstimateXmlElement));
        Assert.Equal("K2", other.GetColumn(0).GetName());
        Assert.Equal("Vendor,Header,Estimate,Estimate", ChildNames(doc.DocumentElement));
    }

    [Fact]
    public void LookupsSeeOnlyTheirOwnChildren()
    {
        Estimate estimate;
        var doc = NewRoot(out estimate).XmlDocument;
        var a = NewSection(doc, "A");
        var nested = NewSection(doc, "A.1");
        estimate.PutSection(a);
        estimate.PutSection(NewSection(doc, "B"));
        a.PutSection(nested);
        nested.PutColumn(NewColumn(doc, "zagnieżdżona"));
        nested.PutFeature(NewFeature(doc, "F", "nested"), false);
        nested.PutSection(NewSection(doc, "A.1.1"));

        // Each count sees only direct children, so the estimate, a and nested each report one
        // column group even though a's subtree holds more.
        estimate.PutColumn(NewColumn(doc, "E"));
        a.PutColumn(NewColumn(doc, "S"));
        Assert.Equal(1, estimate.GetColumnCount());
        Assert.Equal(1, a.GetColumnCount());
        Assert.Equal(1, nested.GetColumnCount());
        Assert.Equal("S", a.GetCYSATOROverheadsColumn(0).GetColumn(0).GetName());

        // After a put with false and then a put with true, GetFeature returns the second F. nested
        // keeps its own F, which a's lookup does not reach.
        estimate.PutFeature(NewFeature(doc, "F", "1"), false);
        estimate.PutFeature(NewFeature(doc, "F", "2"), true);
        a.PutFeature(NewFeature(doc, "F", "1"), false);
        a.PutFeature(NewFeature(doc, "F", "2"), true);
        Assert.Equal("2", estimate.GetFeature("F").GetValue());
        Assert.Equal("2", a.GetFeature("F").GetValue());
        Assert.Equal("nested", nested.GetFeature("F").GetValue());

        // Index 1 puts X between A and B. After Remove, the estimate is back to A,B.
        Assert.True(estimate.InsertSection(NewSection(doc, "X"), 1));
        Assert.Equal("A,X,B", string.Join(",", Enumerable.Range(0, 3).Select(i => estimate.GetSection(i).GetDescription())));
        Assert.True(estimate.GetSection(1).Remove());
        Assert.Equal("B", estimate.GetSection(1).GetDescription());
        var c = NewSection(doc, "C");
        a.PutSection(c);
        // Positions count only a's own sections, A.1 and C, and not A.1.1, which is nested under
        // A.1.
        Assert.True(a.InsertSection(NewSection(doc, "Y"), 1));
        Assert.Equal("A.1,Y,C", string.Join(",", Enumerable.Range(0, 3).Select(i => a.GetSection(i).GetDescription())));
    }

    [Fact]
    public void AnIndexEqualToTheCountPutsAfterTheLastOfItsKind()
    {
        Estimate estimate;
        var doc = NewRoot(out estimate).XmlDocument;
        var a = NewSection(doc, "A");
        estimate.PutSection(a);
        // EstimateValneza writes its naklad_kosztorysu entries into the estimate's own element.
        var valneza = new EstimateValneza(estimate);
        valneza.PutNaklady(NewEntry(doc, "Cement"));
        valneza.PutNaklady(NewEntry(doc, "Piasek"));
        // With two entries, index 2 equals the count. Wapno goes right after the last entry, ahead
        // of Title and Section, not at the end of the element.
        Assert.True(valneza.InsertNaklady(NewEntry(doc, "Wapno"), 2), valneza.LastError);
        Assert.Equal("naklad_kosztorysu,naklad_kosztorysu,naklad_kosztorysu,Title,Section", ChildNames(estimate.EstimateXmlElement));
        Assert.Equal("Wapno", valneza.GetNaklady(2).GetNazwa());

        a.PutSection(NewSection(doc, "A.1"));
        a.PutSummary(new Summary(doc));
        // Index 1 equals a's section count, so A.2 follows A.1 and stays before the Summary.
        Assert.True(a.InsertSection(NewSection(doc, "A.2"), 1), a.LastError);
        Assert.Equal("Description,Section,Section,Summary", ChildNames(a.SectionXmlElement));
    }

    [Fact]
    public void SubColumnLookupsSeeOnlyTheirOwnChildren()
    {
        Estimate estimate;
        var doc = NewRoot(out estimate).XmlDocument;
        var column = NewColumn(doc, "K");
        var first = NewColumn(doc, "K1");
        column.PutColumn(first);
        column.PutColumn(NewColumn(doc, "K2"));
        first.PutColumn(NewColumn(doc, "K1a"));
        first.PutFeature(NewFeature(doc, "F", "nested"), false);

        // Only direct Column children are numbered, so K1a inside K1 is not counted and X lands
        // between K1 and K2. Column/Name selects just those direct children.
        Assert.True(column.InsertColumn(NewColumn(doc, "X"), 1));
        Assert.Equal("K1,X,K2", string.Join(",", column.ColumnXmlElement.SelectNodes("Column/Name").Cast<XmlNode>().Select(n => n.InnerText)));

        // The column's F is the one from the put with true. first keeps its own nested F.
        column.PutFeature(NewFeature(doc, "F", "1"), false);
        column.PutFeature(NewFeature(doc, "F", "2"), true);
        Assert.Equal("2", column.GetFeature("F").GetValue());
        Assert.Equal("nested", first.GetFeature("F").GetValue());
    }

    [Fact]
    public void ResourceSeesOnlyItsOwnChildrenAndReplacesItsPrice()
    {
        Estimate estimate;
        var doc = NewRoot(out estimate).XmlDocument;
        var r1 = new Resource(doc);
        var r1a = new Resource(doc);
        var r1b = new Resource(doc);
        r1.PutFeature("Waga", "10", false);
        r1.PutResource(r1a);
        r1.PutResource(r1b);
        r1a.PutFeature("Kolor", "czerwony", false);
        r1a.PutResource(new Resource(doc));
        r1b.PutName("R1b");

        // r1 has no Kolor of its own, because r1a's feature is not r1's child. This put with true
        // therefore adds a feature, and FeatureCount is 2.
        Assert.True(r1.PutFeature("Kolor", "niebieski", true), r1.LastError);
        Assert.Equal("niebieski", r1.GetFeature("Kolor").GetValue());
        Assert.Equal("czerwony", r1a.GetFeature("Kolor").GetValue());
        Assert.Equal(2, r1.FeatureCount());
        // GetResource(1) is r1b, because the resource nested in r1a is not one of r1's.
        Assert.Equal("R1b", r1.GetResource(1).GetName());

        // The second PutPrice replaces the price and currency rather than adding another.
        r1.PutPrice(10, "PLN");
        r1.PutPrice(12, "EUR");
        Assert.Equal("EUR 12", r1.GetPriceCurrency() + " " + r1.GetPrice());
    }

    [Fact]
    public void ElementsGotFromTheTreeWriteIntoIt()
    {
        Estimate estimate;
        var doc = NewRoot(out estimate).XmlDocument;
        var resource = new Resource(doc);
        var inner = new Resource(doc);
        resource.PutResource(inner);
        resource.PutFeature("Waga", "10", false);
        resource.PutOverheads(new Overheads(doc));

        // Getters return wrappers on the same nodes, so writes through them show up in inner, in
        // the feature and in the overheads.
        Assert.True(resource.GetResource(0).PutName("Wewnętrzny"), resource.LastError);
        Assert.True(resource.GetFeature(0).PutNameAndValue("Waga", "11"));
        Assert.True(resource.GetOverheads().PutValue(5));
        Assert.Equal("Wewnętrzny|11|5", string.Join("|", inner.GetName(), resource.GetFeature("Waga").GetValue(), resource.GetOverheads().GetValue()));

        // Factors(doc) makes an element, which is appended to the root by hand. A Factors made
        // with no document is then bound to that node by Create and writes Labour into it.
        var node = doc.DocumentElement.AppendChild(new Factors(doc).FactorsXmlElement);
        var factors = new Factors();
        factors.Create(node);
        Assert.True(factors.PutLabour(1.5), factors.LastError);
        Assert.Equal("Labour", ChildNames(node));
    }

    [Fact]
    public void PutsAndInsertsKeepTheChildOrder()
    {
        Estimate estimate;
        var doc = NewRoot(out estimate).XmlDocument;
        var column = NewColumn(doc, "K");
        // Multiplicity and the Extant part go after Name, in that order. Extant writes an element
        // named ExtantLME.
        column.PutMultiplicity(2);
        column.PutExtant(new Extant(doc));
        Assert.Equal("Name,Multiplicity,ExtantLME", ChildNames(column.ColumnXmlElement));

        var section = NewSection(doc, "A");
        estimate.PutSection(section);
        section.PutSummary(new Summary(doc));
        estimate.PutSummary(new Summary(doc));
        // Index 5 is beyond the child count in all three inserts, yet each one succeeds. The child
        // goes to its kind's place: sections before the column group, and Summary last.
        Assert.True(section.InsertElement(NewSection(doc, "A.1"), 5), section.LastError);
        Assert.True(section.InsertElement(NewColumn(doc, "K1"), 5), section.LastError);
        Assert.True(estimate.InsertElement(NewSection(doc, "B"), 5), estimate.LastError);
        Assert.Equal("Description,Section,ovColumn:CYSATOROverheadsColumn,Summary", ChildNames(section.SectionXmlElement));
        Assert.Equal("Title,Section,Section,Summary", ChildNames(estimate.EstimateXmlElement));
    }

    [Fact]
    public void RootInfoGoesIntoADocumentWithoutDeclaration()
    {
        string file = TempFile();
        // This file has no XML declaration. Its root holds a nested estimate:CYSATOREstimate block
        // with its own Version and Vendor.
        File.WriteAllText(file, "<estimate:CYSATOREstimate xmlns:estimate=\"urn:CYSATOR3estimateBASE\" Version=\"3\"><Vendor>Firma</Vendor>"
            + "<estimate:CYSATOREstimate Version=\"2\"><Vendor>Blok</Vendor></estimate:CYSATOREstimate></estimate:CYSATOREstimate>");
        var root = new CYSATOREstimate();
        Assert.True(root.Load(file));

        // Header and Description go after Vendor and before the nested block, not at the end.
        Assert.True(root.PutHeader("Kosztorys"), root.LastError);
        Assert.True(root.PutDescriptionInfo("Opis"), root.LastError);
        Assert.Equal("Vendor,Header,Description,estimate:CYSATOREstimate", ChildNames(root.XmlDocument.DocumentElement));
        var block = new CYSATOREstimate();
        // Create on an existing node wraps that node. The block therefore reads its own Version 2
        // and Vendor Blok, not the outer 3 and Firma.
        block.Create(root.XmlDocument.DocumentElement.LastChild);
        Assert.Equal("2 Blok", block.GetVersion() + " " + block.GetVendor());
    }

    [Fact]
    public void SummaryCountsTheSurchargesItWrites()
    {
        // A Summary needs no tree: this one is built on a fresh XmlDocument and never attached.
        var summary = new Summary(new XmlDocument());
        summary.PutSurchargeValue("Kp", 65);
        summary.PutSurchargeValue("Z", 12);
        // A per-unit value for Kp, which already has a value, leaves the surcharge count at 2 and
        // Z at index 1.
        summary.PutSurchargePerUnit("Kp", 6.5);

        Assert.Equal(2, summary.GetSurchargeCount());
        Assert.Equal("Z", summary.GetSurchargeValueShortID(1));
    }

    [Fact]
    public void ResourceParentIsItsColumnOrTheResourceThatHoldsIt()
    {
        Estimate estimate;
        var doc = NewRoot(out estimate).XmlDocument;
        var column = NewColumn(doc, "Materiały");
        estimate.PutColumnNS(column);
        // R1 sits in the column, R2 in R1 and R3 in R2.
        var resources = Enumerable.Range(1, 3).Select(i => new Resource(doc)).ToArray();
        for (int i = 0; i < 3; i++) resources[i].PutName("R" + (i + 1));
        column.PutResource(resources[0]);
        resources[0].PutResource(resources[1]);
        resources[1].PutResource(resources[2]);

        // Parent is cast because it is a Column or a Resource, depending on where the resource was
        // put.
        Assert.Equal("Materiały", ((Column)resources[0].Parent).GetName());
        Assert.Equal("R1", ((Resource)resources[1].Parent).GetName());
        Assert.Equal("R2", ((Resource)resources[2].Parent).GetName());
    }

    [Fact]
    public void ValnezaEstimateHoldsItsResourceEntries()
    {
        Estimate estimate;
        var doc = NewRoot(out estimate).XmlDocument;
        var valneza = new EstimateValneza(estimate);
        foreach (var name in new[] { "Cement", "Piasek" })
        {
            var entry = NewEntry(doc, name);
            entry.PutIlosc(2.5);
            valneza.PutNaklady(entry);
        }

        Assert.Equal(2, valneza.GetNakladyCount());
        Assert.Equal("Piasek", valneza.GetNaklady(1).GetNazwa());
        Assert.Equal(2.5, valneza.GetNaklady(0).GetIlosc());
        // An entry's Locator resolves back to an entry wrapper through the Valneza wrapper.
        var byPath = (NakladyKosztorysu)valneza.GetElementByXPath(valneza.GetNaklady(1).Locator);
        Assert.Equal("Piasek", byPath.GetNazwa());
    }
}
