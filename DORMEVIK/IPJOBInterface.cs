/*
 * Lets a host application pick one data entry in the frmDORMEVIK dialog and get its fields back.
 * The string-based GetDORMEVIK packs the caller's ref strings into a DORMEVIKData and hands it to
 * the overload that shows the dialog. While the dialog is open, that overload stays subscribed to
 * the static DORMEVIKGeneral.ExportReady event. Its handler copies every exported record into the
 * shared dlgData field. The caller's values are written back only when the dialog closes with OK.
 */
using System;
using System.Windows.Forms;

namespace DORMEVIK
{
    public interface IPJOBInterface
    {
        /// <summary>
        /// Returns true only when the user confirmed, and only then are the ref arguments changed.
        /// </summary>
        bool GetDORMEVIK(ref string resourceName, ref string resourceDetail, ref string valueName, ref string unitsConverted, ref string value);
        void ViewDORMEVIK();
    }

    public class DORMEVIKData
    {
        public string resourceName;
        public string resourceDetail;        //Podtyp. np. Motorin, Kot enegytyczny lub podtyp nakladu
        public string valueName;
        public string unitsConverted;
        /// <summary>
        /// Held as a number; the string-based GetDORMEVIK converts it from text and back.
        /// </summary>
        public double value;

        public DORMEVIKData()
        {
            resourceName = string.Empty;
            resourceDetail = string.Empty;
            valueName = string.Empty;
            unitsConverted = string.Empty;
            value = 0;
        }
    }



    public class DORMEVIKExported: IPJOBInterface
    {
        /// <summary>
        /// Both are set by each GetDORMEVIK call. dlgData is the caller's own object, or null, and
        /// the ExportReady handler writes into it.
        /// </summary>
        frmDORMEVIK frmpjob;
        DORMEVIKData dlgData;


        /* wersja dla aplikacji korzystających z biblioteki DLL */
        public bool GetDORMEVIK(ref string resourceName, ref string resourceDetail, ref string valueName, ref string unitsConverted, ref string sValue)
        {
            DORMEVIKData wsp = new DORMEVIKData();

            wsp.resourceName = resourceName;
            wsp.resourceDetail = resourceDetail;
            wsp.valueName = valueName;
            wsp.unitsConverted = unitsConverted;
            try
            {
                wsp.value = Convert.ToDouble(sValue);
            }
            catch(Exception)
            {
                wsp.value = 0;
            }

            DialogResult result = GetDORMEVIK(ref wsp);
            if (result == DialogResult.OK)
            {
                resourceName      = wsp.resourceName;
                resourceDetail    = wsp.resourceDetail;
                valueName         = wsp.valueName;
                unitsConverted    = wsp.unitsConverted;
                // Formatted back with the current culture, matching how it was parsed.
                sValue = wsp.value.ToString();
            }

            return result == DialogResult.OK;
        }

        public void ViewDORMEVIK()
        {
            // Passes null, so the form is built with false and the handler writes nothing. The
            // dialog result is not used.
            DORMEVIKExported epjob = new DORMEVIKExported();
            DORMEVIKData wsp = null;

            epjob.GetDORMEVIK(ref wsp);
        }


        /* wersja dla aplikacji uruchamianych z projektu exe */

        public DialogResult GetDORMEVIK(ref DORMEVIKData wsp)
        {
            // The flag is true exactly when a data object was passed in.
            frmpjob = new frmDORMEVIK(wsp != null);

            dlgData = wsp;
            // Subscribed before LoadData and ShowDialog, so exports raised while the dialog is
            // open reach this instance. Removing a new delegate works because delegates with the
            // same target and method compare equal.
            DORMEVIKGeneral.ExportReady += new EventHandler<DORMEVIKGeneral.ExportData>(DORMEVIKGeneral_ExportReady);
            try
            {
                // A loading failure is shown in a message box, but the dialog still opens
                // afterwards.
                frmpjob.LoadData();
            }
            catch (DORMEVIKGeneral.DORMEVIKException ex)
            {
                MessageBox.Show(ex.Message, "Uwaga", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            catch(Exception ex)
            {
                MessageBox.Show(ex.Message, "Nierozpoznany blad", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }


            DialogResult result = frmpjob.ShowDialog();
            DORMEVIKGeneral.ExportReady -= new EventHandler<DORMEVIKGeneral.ExportData>(DORMEVIKGeneral_ExportReady);
            frmpjob.Dispose();
            if (result == DialogResult.OK)
            {
                // wsp and dlgData are the same object. On a cancel, the handler may already have
                // changed its fields even though this line is skipped.
                wsp = dlgData;
            }
            return result;
        }

        private void DORMEVIKGeneral_ExportReady(object sender, DORMEVIKGeneral.ExportData e)
        {
            if (dlgData != null)
            {
                dlgData.resourceName = e.Name;
                // A Name of X with a Desc of Y becomes "X (Y)"; an empty Desc leaves the name as
                // it is.
                if (e.Desc != string.Empty)
                    dlgData.resourceName += " (" + e.Desc + ")";
                // Detail is kept as one string: a DetailName of d with a DetailValue of 5 gives "d
                // = 5".
                dlgData.resourceDetail = e.DetailName + " = " + e.DetailValue;
                dlgData.valueName = e.ValueName;
                dlgData.value = e.Value;
                dlgData.unitsConverted = e.Unit.Name;
            }
        }

    }
}
