/*
 * Checks the DORMEVIK data side against the shipped config and tables next to the test assembly.
 * It covers the config reader, loading a table through its category's plugin, the export columns
 * each plugin marks, encrypted table files and their watcher, and the browser control that lists
 * kinds and tables. Sample tables are encrypted on the fly with the same Crypto routine in code
 * page 1250, under a chosen file name so that the extension decides the format.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using DORMEVIK;
using Xunit;
using Reader = DORMEVIK.ConfigReader.ConfigReader;

public class DormevikTests
{
    /// <summary>
    /// This folder holds DORMEVIK.CFG.XML and the Tabele folder the tests read.
    /// </summary>
    static readonly string BinDir = Path.GetDirectoryName(typeof(DORMEVIKGeneral).Assembly.Location);

    public DormevikTests()
    {
        // Tables are read in the culture's ANSI code page; the shipped ones are in 1250.
        Thread.CurrentThread.CurrentCulture = new CultureInfo("pl-PL");
    }

    [Fact]
    public void ShippedConfigListsSixCategoriesWithTheirFiles()
    {
        var config = new Reader(Path.Combine(BinDir, "DORMEVIK.CFG.XML"));

        // There are six kinds; each must name its plugin "DORMEVIK_" plus its name and list only
        // files that exist under Tabele.
        Assert.Equal(6, config.RodzajeNakladow.Count);
        foreach (var rn in config.RodzajeNakladow)
        {
            Assert.Equal("DORMEVIK_" + rn.Name + ".dll", rn.DllName);
            Assert.NotEmpty(rn.NameShow);
            Assert.All(rn.Files, f => Assert.True(File.Exists(Path.Combine(BinDir, "Tabele", f)), f));
        }
    }

    [Fact]
    public void ConfigReaderRejectsMissingFileWrongExtensionAndWrongLayoutButTakesAKindWithoutFiles()
    {
        string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        Directory.CreateDirectory(dir);
        File.WriteAllText(Path.Combine(dir, "a.CFG"), "<a/>");
        File.WriteAllText(Path.Combine(dir, "a.txt"), "<a/>");
        File.WriteAllText(Path.Combine(dir, "a.xml"), "<a><b><c>1</c></b></a>");

        // A missing file, a non-xml extension and xml without the expected layout each fail with a
        // different exception type.
        Assert.Throws<FileNotFoundException>(() => new Reader(Path.Combine(dir, "none.xml")));
        Assert.Throws<FileLoadException>(() => new Reader(Path.Combine(dir, "a.CFG")));
        Assert.Throws<FileLoadException>(() => new Reader(Path.Combine(dir, "a.txt")));
        Assert.Equal("Niepoprawny format pliku xml",
            Assert.Throws<Exception>(() => new Reader(Path.Combine(dir, "a.xml"))).Message);

        // A kind with no file entries loads with an empty list.
        File.WriteAllText(Path.Combine(dir, "b.xml"), "<DORMEVIK><RodzajeNakladu><name>A</name>"
            + "<nameShow>a</nameShow><dll>A.dll</dll></RodzajeNakladu></DORMEVIK>");
        Assert.Empty(new Reader(Path.Combine(dir, "b.xml")).RodzajeNakladow.Single().Files);
    }

    [Fact]
    public void FirstTableLoadsThroughItsPlugin()
    {
        var general = new DORMEVIKGeneral();
        // ReadConfig fills RodzajeNakladu; ReadTable then fills th.Naklad from the first file of
        // the first kind.
        general.ReadConfig();
        var rn = general.RodzajeNakladu[0];
        var th = rn.Pliki[0];

        general.ReadTable(th, rn);

        Assert.Equal("Stal - pręty", rn.ToString());
        Assert.Equal("Pręty stalowe gładkie", th.ToString());
        Assert.Equal("Masa i powierzchnia do malowania prętów okrągłych", th.Naklad.Naglowek);
        Assert.Equal(new[] { "Średnica [mm]", "Jednostka miary", "Masa [kg]", "Powierzchnia do malowania [m2]" },
            th.Naklad.Kolumny.Select(c => c.Name));
        Assert.Equal("kg", th.Naklad.Kolumny[2].Unit.Name);
        Assert.Equal(6, th.Naklad.LiczbaWierszy);
        // Cells stay text, with decimal commas as stored.
        Assert.Equal(new[] { "10", "m", "0,617", "0,0314" }, th.Naklad.Wiersze[2]);
    }

    /// <summary>
    /// Each case names a category and its exported columns, joined by "|" in column order.
    /// </summary>
    [Theory]
    [InlineData("StalPrety", "Masa [kg]|Powierzchnia do malowania [m2]")]
    [InlineData("RobotyKolejowe", "Masa jednostkowa [kg]")]
    [InlineData("Rurociagi", "Powierzchnia [m2]")]
    [InlineData("RobotyMostowe", "Powierzchnia przekroju [m2]|Ilość metrów na 1 m3 [m/m3]")]
    [InlineData("MalowanieElementow", "Współczynnik [m2]")]
    [InlineData("ObjetosciWykopow", "Średnia gęstość w stanie naturalnym [t]")]
    public void EachPluginMarksItsOwnExportColumns(string category, string exported)
    {
        var general = new DORMEVIKGeneral();
        general.ReadConfig();
        var rn = general.RodzajeNakladu.Single(r => r.NazwaRNkod == category);
        // The kind's plugin type matches the category name, and ReadTable uses it to set Export on
        // the columns.
        Assert.Equal("DORMEVIK_" + category, rn.TypBiblioteki.Name);
        var th = rn.Pliki[0];

        general.ReadTable(th, rn);

        Assert.Equal(exported, string.Join("|", th.Naklad.Kolumny.Where(c => c.Export).Select(c => c.Name)));
    }

    // Writes text encrypted as the shipped tables are, under the given file name in a new folder.
    static string EncryptedTable(string name, string text)
    {
        string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        Directory.CreateDirectory(dir);
        string plain = Path.Combine(dir, "plain.txt"), table = Path.Combine(dir, name);
        // Encrypt writes its output beside the input with ".enc" appended; that output is copied
        // to the chosen name.
        File.WriteAllText(plain, text, Encoding.GetEncoding(1250));
        Crypto.Encrypt(plain, 1250);
        File.Copy(plain + ".enc", table);
        return table;
    }

    [Fact]
    public void TableFilesAreKnownByTheirExtensionKeepEmptyCellsAndLeaveNoDecryptedCopy()
    {
        // ".v2.csv" still counts as csv, and "x;;1" keeps its empty middle cell.
        var th = new TableHandler(EncryptedTable("Tabela.v2.csv", "Tabela\r\nOpis\r\nA;Jednostka miary;B [m]\r\nx;;1\r\n"));
        th.ReadTable();
        Assert.Equal(new[] { "x", "", "1" }, th.Naklad.Wiersze.Single());

        // A name without an extension is rejected in the constructor.
        Assert.Equal("Nierozpoznany format pliku danych", Assert.Throws<DORMEVIKGeneral.DORMEVIKException>(
            () => new TableHandler(EncryptedTable("Tabela", "Tabela\r\n"))).Message);

        // Mono has no OLE DB provider, so the spreadsheet fails after it is decrypted to a temp file.
        int temps = Directory.GetFiles(Path.GetTempPath(), "*.tmp").Length;
        Assert.Throws<DORMEVIKGeneral.DORMEVIKException>(() => new TableHandler(EncryptedTable("Tabela.xls", "Tabela")));
        // The failed spreadsheet leaves no decrypted temporary copy behind.
        Assert.Equal(temps, Directory.GetFiles(Path.GetTempPath(), "*.tmp").Length);
    }

    [Fact]
    public void WritingTheTableFileRaisesTableDataChanged()
    {
        string table = EncryptedTable("Tabela.csv", "Tabela\r\nOpis\r\nA;Jednostka miary;B [m]\r\nx;m;1\r\n");
        string plain = Path.Combine(Path.GetDirectoryName(table), "plain.txt");
        var th = new TableHandler(table);
        var changed = new ManualResetEvent(false);
        th.TableDataChanged += (s, e) => changed.Set();

        // The handler watches its file, so copying the same encrypted bytes over it is enough to
        // raise TableDataChanged.
        File.Copy(plain + ".enc", table, true);

        Assert.True(changed.WaitOne(10000));
        Assert.Equal("Tabela", th.ToString());
    }

    [Fact]
    public void BrowserControlShowsTheTreeAndLoadsAPickedTable()
    {
        var browser = new ucDORMEVIK(false);
        browser.LoadData();
        var tree = browser.Controls.Find("trvwLoadedDlls", true).OfType<TreeView>().Single();
        // One tree node per kind, with its tables as child nodes tagged with TableHandlers.
        Assert.Equal(6, tree.Nodes.Count);
        TreeNode pipes = tree.Nodes[2];
        Assert.Equal("Rurociągi/Rury stalowe", pipes.Text + "/" + pipes.Nodes[0].Text);

        // The protected raiser runs AfterSelect handlers, which load the picked table into the
        // grid.
        typeof(TreeView).GetMethod("OnAfterSelect", BindingFlags.NonPublic | BindingFlags.Instance)
            .Invoke(tree, new object[] { new TreeViewEventArgs(pipes.Nodes[0], TreeViewAction.ByKeyboard) });

        var grid = browser.Controls.Find("dgvChoosedTable", true).OfType<DataGridView>().Single();
        Assert.Equal(4, grid.Columns.Count);
        Assert.Equal(5, grid.Rows.Count);
        Assert.Equal("0,359", grid.Rows[4].Cells[3].Value);

        // These are the handlers shown before the reload.
        var shown = tree.Nodes.Cast<TreeNode>().SelectMany(n => n.Nodes.Cast<TreeNode>()).Select(n => n.Tag).ToList();
        browser.LoadData();
        var handler = typeof(TableHandler).GetField("TableDataChanged", BindingFlags.NonPublic | BindingFlags.Instance);
        // Reloading must unsubscribe the browser from the old handlers and subscribe it exactly
        // once to each new one.
        Assert.All(shown, t => Assert.Null(handler.GetValue(t)));
        Assert.All(tree.Nodes.Cast<TreeNode>().SelectMany(n => n.Nodes.Cast<TreeNode>()),
            n => Assert.Same(browser, ((EventHandler)handler.GetValue(n.Tag)).GetInvocationList().Single().Target));
    }
}
