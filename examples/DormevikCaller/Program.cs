// Example: the part a calling program plays with DORMEVIK. It asks for a value with GetDORMEVIK
// and prints the five strings it returns, then shows the embeddable browser ucDORMEVIK.
using System;
using System.Windows.Forms;
using DORMEVIK;

static class Program
{
    [STAThread]
    static void Main()
    {
        Console.OutputEncoding = System.Text.Encoding.UTF8;
        string name = "", detail = "", valueName = "", unit = "", value = "";
        IPJOBInterface dormevik = new DORMEVIKExported();
        if (dormevik.GetDORMEVIK(ref name, ref detail, ref valueName, ref unit, ref value))
            Console.WriteLine("{0}\n{1}\n{2}\n{3}\n{4}", name, detail, valueName, unit, value);
        else
            Console.WriteLine("Anulowano");

        var browser = new ucDORMEVIK(false) { Dock = DockStyle.Fill };
        var form = new Form { Text = "ucDORMEVIK", Width = 800, Height = 500 };
        form.Controls.Add(browser);
        browser.LoadData();
        Application.Run(form);
    }
}
