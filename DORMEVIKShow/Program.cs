using System;
using System.Windows.Forms;

namespace DORMEVIKShow
{
    static class Program
    {
        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main()
        {
            DORMEVIK.DORMEVIKExported p = new DORMEVIK.DORMEVIKExported();
            // Main ends once ViewDORMEVIK returns; nothing else runs here.
            p.ViewDORMEVIK();

        }
    }
}
