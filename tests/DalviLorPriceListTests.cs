/*
 * Exercises the DalviLor XML wrappers end to end. The top-level containers are the price list,
 * overheads catalogue, estimate, resource block and supplier block; each builds a document through
 * Create and wraps child elements. Getters hand back new wrappers over the same nodes, so an edit
 * through any wrapper shows in every other one. Helpers build blocks in their own documents, and
 * the tests nest them, save and reload them through temporary files, and read values back. Child
 * order is checked by element names, and the culture is set to pl-PL where number formatting
 * matters.
 */
using System;
using System.IO;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Xml;
using DalviLor;
using Xunit;

public class DalviLorPriceListTests
{
    /// <summary>
    /// Each call gives a fresh path under the temp folder, so tests never share a file; the files
    /// are not removed afterwards.
    /// </summary>
    static string TempFile()
    {
        return Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
    }

    /// <summary>
    /// Joins the qualified names of the direct children, e.g.
    /// "Name,Factors,ovColumn:CYSATOROverheadsColumn", so one assert checks both which children
    /// exist and their order.
    /// </summary>
    static string ChildNames(XmlNode node)
    {
        return string.Join(",", node.ChildNodes.Cast<XmlNode>().Select(n => n.Name));
    }

    /// <summary>
    /// Builds a standalone resource block in its own document with one resource per name, each
    /// priced 25.5 PLN; with no names the block is empty.
    /// </summary>
    static CYSATORResource NewResourceBlock(params string[] names)
    {
        var block = new CYSATORResource();
        block.Create();
        foreach (var name in names)
        {
            // The resource is made from the block's own document so that PutResource can place it
            // there.
            var resource = new Resource(block.XmlDocument);
            resource.PutName(name);
            resource.PutPrice(25.5, "PLN");
            block.PutResource(resource);
        }
        return block;
    }

    /// <summary>
    /// Builds a standalone supplier block with one supplier and one address; the address gets the
    /// supplier's element at construction and is then attached with PutAddress.
    /// </summary>
    static CYSATORSupplier NewSupplierBlock(string name, string city)
    {
        var block = new CYSATORSupplier();
        block.Create();
        var supplier = new Supplier(block.XmlDocument);
        supplier.PutName(name);
        var address = new Address(block.XmlDocument, supplier.SupplierXmlElement);
        address.Create();
        address.PutCity(city);
        supplier.PutAddress(address);
        block.PutSupplier(supplier);
        return block;
    }

    // A catalogues document holding one empty catalogue.
    static Catalogue NewCatalogue(out XmlDocument doc)
    {
        var catalogues = new CYSATOROverheadsCatalogue();
        catalogues.Create();
        // Callers need the document as well as the catalogue, because chapters must be built in
        // that same document.
        doc = catalogues.XmlDocument;
        var catalogue = new Catalogue(doc);
        catalogue.Create();
        catalogues.PutCatalogue(catalogue);
        return catalogue;
    }

    [Fact]
    public void PriceListSavesLoadsAndReadsBack()
    {
        var priceList = new CYSATORPriceList();
        priceList.Create();
        priceList.PutCYSATORSupplier(NewSupplierBlock("Hurtownia", "Kraków"));
        priceList.PutCYSATORResource(NewResourceBlock("Cement"));
        string file = TempFile();
        Assert.True(priceList.Save(file));

        var loaded = new CYSATORPriceList();
        Assert.True(loaded.Load(file));
        var suppliers = loaded.GetCYSATORSupplier();
        Assert.Equal(1, suppliers.SupplierCount());
        var supplier = suppliers.GetSupplier(0);
        Assert.Equal("Hurtownia", supplier.GetName());
        Assert.Equal("Kraków", supplier.GetAddress(0).GetCity());
        // New suppliers are built from the loaded document so they can be inserted into it.
        var added = new Supplier(loaded.XmlDocument);
        added.PutName("Skład");
        Assert.True(suppliers.PutSupplier(added), suppliers.LastError);
        var first = new Supplier(loaded.XmlDocument);
        first.PutName("Tartak");
        // ModifySupplier(0, ...) replaces the first supplier in place, so the order becomes Tartak
        // then Skład rather than a third entry.
        Assert.True(suppliers.ModifySupplier(0, first), suppliers.LastError);
        Assert.Equal("Tartak,Skład", string.Join(",", Enumerable.Range(0, suppliers.SupplierCount()).Select(i => suppliers.GetSupplier(i).GetName())));
        // The replacement's own element now sits in the block: GetNode returns the first Supplier
        // child, and it is the same object.
        Assert.Same(first.SupplierXmlElement, suppliers.GetNode("Supplier"));
        // The supplier block was put first, yet after reload the resource block comes first under
        // the root, so the price list keeps a fixed block order whatever the put order.
        Assert.Equal("resource:CYSATORResource,supplier:CYSATORSupplier", ChildNames(loaded.XmlDocument.DocumentElement));
        var resources = loaded.GetCYSATORResource();
        Assert.Equal(1, resources.ResourceCount());
        Assert.Equal("Cement", resources.GetResource(0).GetName());
        Assert.Equal(25.5, resources.GetResource(0).GetPrice());
    }

    [Fact]
    public void PriceListBlocksReplaceTheirOwnKindAndKeepTheirOrder()
    {
        var priceList = new CYSATORPriceList();
        priceList.Create();
        priceList.PutCYSATORSupplier(NewSupplierBlock("Pierwszy", "Kraków"));
        priceList.PutCYSATORResource(NewResourceBlock("Cement"));
        priceList.PutCYSATORResource(NewResourceBlock("Wapno", "Piasek"));
        priceList.PutCYSATORSupplier(NewSupplierBlock("Drugi", "Gdańsk"));

        // Four puts leave just two children, in resource-then-supplier order.
        Assert.Equal("resource:CYSATORResource,supplier:CYSATORSupplier", ChildNames(priceList.XmlDocument.DocumentElement));
        // "Drugi" shows the later supplier block won; a count of 2 shows the later resource block
        // (Wapno, Piasek) replaced the one holding Cement.
        Assert.Equal("Drugi", priceList.GetCYSATORSupplier().GetSupplier(0).GetName());
        Assert.Equal(2, priceList.GetCYSATORResource().ResourceCount());
    }

    [Fact]
    public void ContainersCreatedInADocumentTakeTheirChildren()
    {
        var estimates = new CYSATOREstimate();
        estimates.Create();
        var first = new CYSATOREstimate();
        first.Create(estimates.XmlDocument);
        var estimate = new Estimate(estimates.XmlDocument);
        estimate.Create();
        first.PutEstimate(estimate);

        var resources = new CYSATORResource();
        resources.Create();
        var block = new CYSATORResource();
        block.Create(resources.XmlDocument);
        block.PutResource(new Resource(resources.XmlDocument));

        // The root holds only the nested block; the estimate went one level lower.
        Assert.Equal("estimate:CYSATOREstimate", ChildNames(estimates.XmlDocument.DocumentElement));
        Assert.Equal("Estimate", ChildNames(first.CYSATOREstimateXmlElement));
        Assert.Equal("Resource", ChildNames(block.CYSATORResourceXmlElement));
    }

    [Fact]
    public void WrappedBlocksWorkInTheirOwnDocument()
    {
        var estimates = new CYSATOREstimate();
        estimates.Create();
        var doc = estimates.XmlDocument;
        var column = new Column(doc);
        var resource = new Resource(doc);
        resource.PutName("Cement");
        // Column.PutResource wraps the resource in a resource block inside the column, which is
        // why it is reached below through GetCYSATORResource(0).GetResource(0).
        column.PutResource(resource);

        var reached = column.GetCYSATORResource(0).GetResource(0);
        Assert.True(reached.PutPrice(30, "PLN"), reached.LastError);
        // The price set through the reached wrapper shows in the original resource, so both wrap
        // one element.
        Assert.Equal(30, resource.GetPrice());

        var sections = Enumerable.Range(0, 2).Select(i => new Section(doc)).ToArray();
        for (int i = 0; i < 2; i++)
        {
            var own = new Column(doc);
            own.PutName("K" + i);
            sections[i].PutColumnNS(own);
        }
        // Section 1's group sees only its own column (count 1), not section 0's.
        var group = sections[1].GetCYSATOROverheadsColumn(0);
        Assert.Equal(1, group.ColumnCount());
        Assert.True(group.GetColumn(0).PutName("K1 zmieniona"));
        // Renaming through the group changes section 1 only; section 0 keeps K0.
        Assert.Equal("K0,K1 zmieniona", sections[0].GetColumn(0).GetName() + "," + sections[1].GetColumn(0).GetName());
        var added = new Column(doc);
        added.PutName("K2");
        Assert.True(group.PutColumn(added), group.LastError);
        var replacement = new Column(doc);
        replacement.PutName("K1a");
        Assert.True(group.ModifyColumn(0, replacement), group.LastError);
        // PutColumn appends K2 and ModifyColumn(0) replaces "K1 zmieniona", and the section reads
        // K1a,K2, so the group's edits land in the section.
        Assert.Equal("K1a,K2", string.Join(",", Enumerable.Range(0, sections[1].GetColumnCount()).Select(i => sections[1].GetColumn(i).GetName())));

        var wrapped = new CYSATOREstimate();
        // Create with an existing element wraps the document's root instead of making a new one,
        // so PutEstimate writes into the estimates root.
        wrapped.Create(doc.DocumentElement);
        var estimate = new Estimate(doc);
        estimate.Create();
        wrapped.PutEstimate(estimate);
        Assert.True(wrapped.GetEstimate(0).PutTitle("Hala"), wrapped.LastError);
        Assert.Equal("Hala", estimate.GetTitle());
    }

    [Fact]
    public void WrappedBlocksReadTheirOwnVersionAndHeader()
    {
        // Under pl-PL the double 2.5 joins as "2,5"; the expected strings rely on this.
        Thread.CurrentThread.CurrentCulture = new CultureInfo("pl-PL");
        var priceList = new CYSATORPriceList();
        priceList.Create();
        priceList.PutVersion(3);
        priceList.PutVendor("Cennik PL");
        priceList.PutHeader("H-PL");
        var block = NewResourceBlock("Cement");
        block.PutVersion(2.5);
        block.PutNamespaceInfo("urn:res");
        block.PutVendor("Cennik RES");
        block.PutHeader("H-RES");
        block.PutDescriptionInfo("Opis RES");
        priceList.PutCYSATORResource(block);

        var wrapped = priceList.GetCYSATORResource();
        Assert.Equal("2,5|urn:res|Cennik RES|H-RES|Opis RES", string.Join("|", wrapped.GetVersion(), wrapped.GetNamespaceInfo(),
            wrapped.GetVendor(), wrapped.GetHeader(), wrapped.GetDescriptionInfo()));
        // The price list keeps version 3 and its own vendor, and the block still reports 2.5 after
        // being put.
        Assert.Equal("3|Cennik PL|2,5", string.Join("|", priceList.GetVersion(), priceList.GetVendor(), block.GetVersion()));

        var doc = new XmlDocument();
        // Built from raw XML, so the group's attributes are in invariant form ("2.5") and are read
        // back as a number. The Section carries its own Version and Vendor, which the group must
        // not pick up.
        doc.LoadXml("<Section Version=\"3\"><Vendor>Sekcja</Vendor><ovColumn:CYSATOROverheadsColumn xmlns:ovColumn=\"urn:CYSATOR3overheadsColumnBASE\"" +
            " Version=\"2.5\" Namespace=\"urn:kol\"><Vendor>Kolumny</Vendor><Header>H-KOL</Header><Description>Opis KOL</Description>" +
            "</ovColumn:CYSATOROverheadsColumn></Section>");
        var section = new Section(doc);
        section.Create(doc.DocumentElement);
        var group = section.GetCYSATOROverheadsColumn(0);
        Assert.Equal("2,5|urn:kol|Kolumny|H-KOL|Opis KOL", string.Join("|", group.GetVersion(), group.GetNamespaceInfo(),
            group.GetVendor(), group.GetHeader(), group.GetDescriptionInfo()));
    }

    [Fact]
    public void EachChapterHoldsItsOwnColumnGroupAfterItsFactors()
    {
        XmlDocument doc;
        var catalogue = NewCatalogue(out doc);
        foreach (var name in new[] { "A", "B" })
        {
            var chapter = new Chapter(doc, catalogue.CatalogueXmlElement);
            chapter.Create();
            chapter.PutName(name);
            var factors = new Factors(doc);
            factors.PutLabour(1.2);
            chapter.PutFactors(factors);
            catalogue.PutChapter(chapter);
            var group = new CYSATOROverheadsColumn();
            group.Create(doc);
            var column = new Column(doc);
            column.PutName("K" + name);
            group.PutColumn(column);
            // The group is attached after the chapter is already in the catalogue; it must still
            // land after Name and Factors.
            Assert.True(chapter.PutCYSATORColumn(group), chapter.LastError);
        }

        foreach (var chapter in new[] { catalogue.GetChapter(0), catalogue.GetChapter(1) })
        {
            Assert.Equal("Name,Factors,ovColumn:CYSATOROverheadsColumn", ChildNames(chapter.ChapterXmlElement));
            // Each column is named K plus its chapter's name, so a group attached to the wrong
            // chapter fails here.
            Assert.Equal("K" + chapter.GetName(), chapter.GetCYSATORColumn(0).GetColumn(0).GetName());
        }
    }

    [Fact]
    public void OverheadsCatalogueSavesLoadsAndReadsBack()
    {
        var catalogues = new CYSATOROverheadsCatalogue();
        catalogues.Create();
        var doc = catalogues.XmlDocument;
        var catalogue = new Catalogue(doc);
        catalogue.Create();
        catalogue.PutName("Narzuty 2026");
        catalogues.PutCatalogue(catalogue);
        var chapter = new Chapter(doc, catalogue.CatalogueXmlElement);
        chapter.Create();
        chapter.PutName("Roboty ogólnobudowlane");
        var factors = new Factors(doc);
        factors.PutLabour(1.25);
        factors.PutMaterial(1.1);
        chapter.PutFactors(factors);
        var group = new CYSATOROverheadsColumn();
        group.Create(doc);
        var column = new Column(doc);
        column.PutName("Koszty pośrednie");
        group.PutColumn(column);
        // The group is put before the chapter goes into the catalogue, the reverse of the previous
        // test's order.
        chapter.PutCYSATORColumn(group);
        catalogue.PutChapter(chapter);
        string file = TempFile();
        Assert.True(catalogues.Save(file));

        var loaded = new CYSATOROverheadsCatalogue();
        Assert.True(loaded.Load(file));
        var back = loaded.GetCatalogue(0);
        Assert.Equal("Narzuty 2026", back.GetName());
        var backChapter = back.GetChapter(0);
        Assert.Equal("Roboty ogólnobudowlane", backChapter.GetName());
        Assert.Equal(1.25, backChapter.GetFactors().GetLabour());
        Assert.Equal(1.1, backChapter.GetFactors().GetMaterial());
        Assert.Equal(1, backChapter.CYSATORColumnCount());
        Assert.Equal("Koszty pośrednie", backChapter.GetCYSATORColumn(0).GetColumn(0).GetName());
    }

    [Fact]
    public void ModifyReplacesTheIndexedChildOfItsOwnElement()
    {
        XmlDocument doc;
        var catalogue = NewCatalogue(out doc);
        foreach (var name in new[] { "A", "B", "X" })
        {
            var chapter = new Chapter(doc, catalogue.CatalogueXmlElement);
            chapter.Create();
            chapter.PutName(name);
            // X replaces B at index 1, giving A,X.
            if (name == "X") Assert.True(catalogue.ModifyChapter(1, chapter), catalogue.LastError);
            else catalogue.PutChapter(chapter);
        }
        Assert.Equal("A,X", string.Join(",", Enumerable.Range(0, catalogue.ChapterCount()).Select(i => catalogue.GetChapter(i).GetName())));
        var catalogues = new CYSATOROverheadsCatalogue();
        catalogues.Create();
        foreach (var name in new[] { "A", "B" })
        {
            var other = new Catalogue(catalogues.XmlDocument);
            other.Create();
            other.PutName(name);
            if (name == "B") Assert.True(catalogues.ModifyCatalogue(0, other), catalogues.LastError);
            else catalogues.PutCatalogue(other);
        }
        // B replaced A at index 0 and no second catalogue exists; GetCatalogue(1) gives null, so
        // the ?. adds nothing.
        Assert.Equal("B", catalogues.GetCatalogue(0).GetName() + catalogues.GetCatalogue(1)?.GetName());

        var suppliers = NewSupplierBlock("Hurtownia", "Kraków");
        var supplier = suppliers.GetSupplier(0);
        var address = new Address(suppliers.XmlDocument, supplier.SupplierXmlElement);
        address.Create();
        address.PutCity("Gdańsk");
        // The new address replaces address 0 of the existing supplier; again no second one
        // appears.
        Assert.True(supplier.ModifyAddress(0, address), supplier.LastError);
        Assert.Equal("Gdańsk", supplier.GetAddress(0).GetCity() + supplier.GetAddress(1)?.GetCity());

        var estimates = new CYSATOREstimate();
        estimates.Create();
        var block = new CYSATOREstimate();
        block.Create(estimates.XmlDocument);
        foreach (var title in new[] { "Stary", "Nowy" })
        {
            var estimate = new Estimate(estimates.XmlDocument);
            estimate.Create();
            estimate.PutTitle(title);
            if (title == "Nowy") Assert.True(block.ModifyEstimate(0, estimate), block.LastError);
            else block.PutEstimate(estimate);
        }
        Assert.Equal("Nowy", string.Join(",", Enumerable.Range(0, block.EstimateCount()).Select(i => block.GetEstimate(i).GetTitle())));

        var column = new Column(estimates.XmlDocument);
        column.PutName("K");
        column.PutResource(new Resource(estimates.XmlDocument));
        var resources = column.GetCYSATORResource(0);
        var added = new Resource(estimates.XmlDocument);
        added.PutName("Nowy");
        // The column's resource block holds one empty resource, which "Nowy" replaces; the count
        // stays 1.
        Assert.True(resources.ModifyResource(0, added), resources.LastError);
        Assert.Equal("Nowy", resources.GetResource(0).GetName());
        Assert.Equal(1, resources.ResourceCount());

        var extant = new Extant(estimates.XmlDocument);
        extant.PutName("E1");
        column.PutExtant(extant);
        var replacement = new Extant(estimates.XmlDocument);
        replacement.PutName("E0");
        // PutExtant added an ExtantLME child; ModifyExtant(0) swaps E1 for E0.
        Assert.True(column.ModifyExtant(0, replacement), column.LastError);
        Assert.Equal("E0", column.GetExtant(0).GetName());

        var second = new CYSATORResource();
        // A second resource block is created with a document and a parent element, here the root.
        // ModifyCYSATORResource then puts it into the column in place of the first block.
        second.Create(estimates.XmlDocument, estimates.XmlDocument.DocumentElement);
        Assert.True(column.ModifyCYSATORResource(0, second), column.LastError);
        // The column keeps Name, ExtantLME and one resource block, and that block is the new one
        // itself, as the reference check below shows.
        Assert.Equal("Name,ExtantLME,resource:CYSATORResource", ChildNames(column.ColumnXmlElement));
        Assert.Same(second.CYSATORResourceXmlElement, column.ColumnXmlElement.SelectSingleNode("*[name()='resource:CYSATORResource']"));
    }

    [Fact]
    public void LoadsLeaveTheFileFree()
    {
        string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        Directory.CreateDirectory(dir);
        string xsd = Path.Combine(dir, "t.xsd"), xml = Path.Combine(dir, "t.xml");
        File.WriteAllText(xsd, "<xs:schema xmlns:xs=\"http://www.w3.org/2001/XMLSchema\" targetNamespace=\"urn:t\" elementFormDefault=\"qualified\">"
            + "<xs:element name=\"r\"><xs:complexType><xs:sequence><xs:element name=\"a\" type=\"xs:int\"/></xs:sequence></xs:complexType></xs:element></xs:schema>");
        // Each delegate is bound once to a fresh instance, so every instance loads the valid
        // content first and then the malformed one.
        var loads = new Func<string, string, bool>[] { new CYSATOREstimate().Load, new CYSATOROverheadsCatalogue().Load,
            new CYSATOROverheadsColumn().Load, new CYSATORPriceList().Load, new CYSATORResource().Load, new CYSATORSupplier().Load };
        // A loaded file and one that is not well-formed.
        foreach (var (content, valid) in new[] { ("<r xmlns=\"urn:t\"><a>1</a></r>", true), ("<r xmlns=\"urn:t\"", false) })
            foreach (var load in loads)
            {
                File.WriteAllText(xml, content);
                Assert.Equal(valid, load(xml, xsd));
                // Opening with FileShare.None throws while any handle to the file is still open,
                // so this proves the load closed it.
                using (new FileStream(xml, FileMode.Open, FileAccess.ReadWrite, FileShare.None)) { }
            }

        File.WriteAllText(xml, "niezaszyfrowany");
        // Plain text is not an encrypted file, so LoadEncrypted returns false; the next line shows
        // it released the file too.
        Assert.False(new CYSATOREstimate().LoadEncrypted(xml));
        using (new FileStream(xml, FileMode.Open, FileAccess.ReadWrite, FileShare.None)) { }
    }
}
