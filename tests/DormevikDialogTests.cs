/*
 * Drives the DORMEVIK picking dialog and grid through real WinForms message loops. A helper runs
 * the code that shows a form on its own STA thread and fires the simulated user action from a
 * timer once that form is pumping messages. Reflection calls protected event raisers to stand in
 * for a double click. The tests check what a pick returns through the ref strings, that a cancel
 * leaves them alone, and that a non-number cell exports nothing.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DORMEVIK;
using Xunit;

public class DormevikDialogTests
{
    // Runs body on its own UI thread; act runs from a timer once the message loop is up.
    static void OnUiThread(Action body, Action act)
    {
        // Only the first failure is kept: an error from act wins over one body throws later.
        Exception error = null;
        var thread = new Thread(() =>
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("pl-PL");
            // A Forms timer ticks only while a message loop runs on this thread, so act waits
            // until body has shown its form; stopping on the first tick makes act run once.
            var timer = new System.Windows.Forms.Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                timer.Stop();
                try { act(); } catch (Exception ex) { error = ex; }
            };
            timer.Start();
            try { body(); } catch (Exception ex) { error = error ?? ex; }
        });
        thread.SetApartmentState(ApartmentState.STA);
        thread.Start();
        Assert.True(thread.Join(60000), "UI thread hangs");
        if (error != null) throw new Exception("UI thread failed", error);
    }

    static DataGridView GridOf(Control parent)
    {
        // Depth-first search: a direct child grid wins, otherwise the first grid in nested
        // containers; null if none.
        return parent.Controls.OfType<DataGridView>().FirstOrDefault()
            ?? parent.Controls.Cast<Control>().Select(GridOf).FirstOrDefault(g => g != null);
    }

    static void DoubleClick(DataGridView dgv, int column, int row)
    {
        // Calling the protected raiser runs CellDoubleClick handlers as a user double click would.
        typeof(DataGridView).GetMethod("OnCellDoubleClick", BindingFlags.NonPublic | BindingFlags.Instance)
            .Invoke(dgv, new object[] { new DataGridViewCellEventArgs(column, row) });
    }

    [Fact]
    public void GetDORMEVIKReturnsThePickedCell()
    {
        string name = "n", detail = "d", valueName = "v", unit = "u", value = "0";
        bool ok = false;
        // Row 2, column 2 is the 0,617 mass cell of the first steel-bar table. The pick pairs it
        // with the row's first cell as detail, and its unit is the column unit over the row unit,
        // kg/m.
        OnUiThread(
            () => ok = new DORMEVIKExported().GetDORMEVIK(ref name, ref detail, ref valueName, ref unit, ref value),
            () => DoubleClick(GridOf(Application.OpenForms.OfType<frmDORMEVIK>().Single()), 2, 2));

        Assert.True(ok);
        // After the dialog returns, the static exportFile delegate must hold no handler from
        // DORMEVIKExported.
        var handlers = (Delegate)typeof(DORMEVIKGeneral).GetField("exportFile", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        Assert.DoesNotContain(handlers?.GetInvocationList() ?? new Delegate[0], d => d.Target is DORMEVIKExported);
        Assert.Equal("Pręty stalowe gładkie (Masa i powierzchnia do malowania prętów okrągłych)", name);
        Assert.Equal("Średnica [mm] = 10", detail);
        Assert.Equal("Masa [kg]", valueName);
        Assert.Equal("kg/m", unit);
        Assert.Equal(0.617, double.Parse(value, new CultureInfo("pl-PL")));
    }

    [Fact]
    public void CancelledGetDORMEVIKLeavesTheStrings()
    {
        string name = "n", detail = "d", valueName = "v", unit = "u", value = "1";
        bool ok = true;
        // Closing the form without a pick makes GetDORMEVIK return false.
        OnUiThread(
            () => ok = new DORMEVIKExported().GetDORMEVIK(ref name, ref detail, ref valueName, ref unit, ref value),
            () => Application.OpenForms.OfType<frmDORMEVIK>().Single().Close());

        Assert.False(ok);
        Assert.Equal("n d v u 1", string.Join(" ", name, detail, valueName, unit, value));
    }

    [Fact]
    public void NonNumberCellExportsNothing()
    {
        var table = new Table { Nazwa = "Grunty" };
        table.dodajKolumny(new[] { "Rodzaj", "Jednostka miary", "Gęstość [t]" });
        table.dodajWiersz(new[] { "Torf", "m3", "-" });
        // The exported column's only cell holds "-", not a number.
        table.Kolumny[2].Export = true;
        var form = new Form();
        var exported = 0;
        string warning = null;
        EventHandler<DORMEVIKGeneral.ExportData> count = (s, e) => exported++;
        DORMEVIKGeneral.ExportReady += count;
        try
        {
            OnUiThread(() =>
            {
                var grid = new DORMEVIK.DataGrid(new DORMEVIKGeneral(true));
                form.Controls.Add(grid.Container);
                grid.LoadTable(table);
                Application.Run(form);
            }, () =>
            {
                // The double click below opens a modal box and blocks. This timer, ticking inside
                // that box's loop, records the box's title and closes it.
                var closer = new System.Windows.Forms.Timer { Interval = 200 };
                closer.Tick += (s, e) =>
                {
                    var box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f != form);
                    if (box != null) { warning = box.Text; box.Close(); closer.Stop(); }
                };
                closer.Start();
                DoubleClick(GridOf(form), 2, 0);
                form.Close();
            });
        }
        finally
        {
            // ExportReady is static, so the counter is removed even if the test fails.
            DORMEVIKGeneral.ExportReady -= count;
        }

        Assert.Equal("Błąd eksportu", warning);
        Assert.Equal(0, exported);
    }
}
