/*
 * Loads one encrypted data file, a CSV text or an Excel sheet chosen by its extension, into a
 * Table, and watches that file for changes. The constructor starts a FileSystemWatcher. For Excel,
 * it decrypts the file once into a DataSet. It then reads only the table's name and heading.
 * ReadTable later fills the columns and rows: it decrypts a CSV file again on each call, but
 * reuses the cached DataSet for Excel. Both formats share one layout: the first line is the name,
 * the second the heading, the third the column headers, and the rest data.
 */
using System;
using System.Text;
using System.IO;
using System.Security.Cryptography;

using System.Globalization;
using System.Threading;

using System.Data;
using System.Data.Common;

namespace DORMEVIK
{
    public class TableHandler
    {
        public enum FileType
        {
            EXCEL,
            CSV
        }

        string tableFile;
        Table loadedTable;
        FileType type;
        string SEP = ";";
        /// <summary>
        /// Every reader returns at once while this is false; a change notification sets it to true.
        /// </summary>
        bool read = true;

        /// <summary>
        /// Filled once by PrepareXLS and read by both Excel readers; it stays null for CSV files.
        /// </summary>
        DataSet xlsDS;

        FileSystemWatcher watcher;

        public event EventHandler TableDataChanged;

        public TableHandler(string file)
        {
            FileInfo fi;
            fi = new FileInfo(file);
            tableFile = file;
            string ext = fi.Extension;
            // Watches just this one file name in its directory.
            watcher = new FileSystemWatcher(fi.DirectoryName, fi.Name);

            // LastWrite reports edits, and FileName lets deletions and renames of the file be
            // reported.
            watcher.NotifyFilter = NotifyFilters.LastWrite | NotifyFilters.FileName | NotifyFilters.DirectoryName;

            watcher.Changed += new FileSystemEventHandler(watcher_Changed);
            watcher.Deleted += new FileSystemEventHandler(watcher_Deleted);
            // Watcher events arrive on thread-pool threads, so TableDataChanged handlers and the
            // deletion exception run off the thread that built this object.
            watcher.EnableRaisingEvents = true;

            loadedTable = new Table();

            // The extension match is case-sensitive, so "data.XLS" is rejected as unrecognized.
            switch (ext)
            {
                case ".xls":
                    type = FileType.EXCEL;
                    PrepareXLS();
                    break;
                case ".csv":
                    type = FileType.CSV;
                    break;
                default:
                    throw new DORMEVIKGeneral.DORMEVIKException("Nierozpoznany format pliku danych");
            }
            // Reads only the name and heading, enough for ToString to show the table before
            // ReadTable is called.
            readName();
        }



        public override string ToString()
        {
            return loadedTable.Nazwa;
        }

        public void ReadTable()
        {
            switch (type)
            {
                case FileType.CSV:
                    readTableCSV();
                    break;
                case FileType.EXCEL:
                    readTableXLS();
                    break;
                default:
                    throw new DORMEVIKGeneral.DORMEVIKException("Nierozpoznany format pliku danych");
            }
        }

        public Table Naklad
        {
            get
            {
                return loadedTable;
            }
        }

        private void PrepareXLS()
        {
            // GetTempFileName creates an empty file, which is why FileMode.Open below succeeds.
            string tempXLSFile = Path.GetTempFileName();
            int bufferSize = 1024;
            byte[] arr;
            int codePage = Thread.CurrentThread.CurrentCulture.TextInfo.ANSICodePage;

            try
            {
                // Decrypt yields the whole plaintext in memory. It is copied to the temporary file
                // because the OLE DB provider reads from a path.
                using (BinaryReader br = new BinaryReader(Crypto.Decrypt(tableFile, Crypto.Mode.Binary, codePage), Encoding.GetEncoding(codePage)))
                {
                    BinaryWriter bw;
                    using (bw = new BinaryWriter(new FileStream(tempXLSFile, FileMode.Open)))
                    {
                        // A read shorter than the buffer means the stream is exhausted, so the
                        // loop stops without asking again.
                        while ((arr = br.ReadBytes(bufferSize)).Length > 0)
                        {
                            bw.Write(arr);
                            if (arr.Length < bufferSize) break;
                        }
                    }
                }

                // HDR=NO keeps the first sheet row as data, since it holds the table name, and
                // IMEX=1 has columns of mixed types read as text.
                string connectionString = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + tempXLSFile + ";Extended Properties=\"Excel 8.0;HDR=NO;IMEX=1\"";
                DbProviderFactory dbp = DbProviderFactories.GetFactory("System.Data.OleDb");
                DbDataAdapter dbda = dbp.CreateDataAdapter();
                DbCommand cmd = dbp.CreateCommand();
                // Only the sheet named Arkusz1 is read, so the workbook must contain a sheet of
                // that name.
                cmd.CommandText = "SELECT * FROM [Arkusz1$]";
                DbConnection conn = dbp.CreateConnection();
                conn.ConnectionString = connectionString;
                cmd.Connection = conn;
                dbda.SelectCommand = cmd;

                xlsDS = new DataSet();
                // Fill opens the closed connection itself and closes it again when done.
                dbda.Fill(xlsDS);
                dbda.Dispose();
                cmd.Dispose();
                conn.Dispose();
            }
            catch (IOException) 
            {
                // Every failure, whether in decryption or in loading, comes out as the same
                // DORMEVIKException naming the file.
                throw new DORMEVIKGeneral.DORMEVIKException("Błąd odszyfrowania\n" + tableFile);
            }
            catch (OutOfMemoryException)
            {
                throw new DORMEVIKGeneral.DORMEVIKException("Błąd odszyfrowania\n" + tableFile);
            }
            catch (Exception)
            {
                throw new DORMEVIKGeneral.DORMEVIKException("Błąd odszyfrowania\n" + tableFile);
            }
            finally
            {
                // The decrypted copy is needed only while the data set is filled; a copy the
                // provider still holds open is left.
                try { File.Delete(tempXLSFile); } catch (IOException) { }
            }
        }

        private void readTableCSV()
        {
            if (!read) return;

            int lineCount = 0;

            loadedTable.Clear();

            try
            {
                int codePage = Thread.CurrentThread.CurrentCulture.TextInfo.ANSICodePage;
                using (StreamReader sr = new StreamReader(Crypto.Decrypt(tableFile, Crypto.Mode.Text, codePage), Encoding.GetEncoding(codePage)))
                {
                    String line;
                    int columnCount = 0;
                    while ((line = sr.ReadLine()) != null)
                    {
                        // With RemoveEmptyEntries, a line holding only separators, such as ";;",
                        // yields no parts and is skipped without advancing lineCount.
                        string[] pkt = line.Split(new String[] { SEP }, StringSplitOptions.RemoveEmptyEntries);
                        // lineCount counts only lines that are used. An empty line is accepted
                        // only at position 1, where it stands for a missing heading.
                        if (pkt.Length != 0 || lineCount == 1)
                        {
                            switch (lineCount)
                            {
                                case 0:     // nazwa
                                    // pkt cannot be empty here, because only position 1 gets
                                    // through with no parts.
                                    loadedTable.Nazwa = pkt[0];
                                    break;
                                case 1:     // nagłowek dla braku nagłówka przekazuj pusty string
                                    if (pkt.Length != 0) loadedTable.Naglowek = pkt[0];
                                    else loadedTable.Naglowek = "";
                                    break;
                                case 2:     // lista wyboru
                                    pkt = line.Split(new String[] { SEP }, StringSplitOptions.None);    // bez pominięcia pustych, bo przy puste oznaczają kolumnę bez nazwy
                                    loadedTable.dodajKolumny(pkt);
                                    columnCount = pkt.Length;
                                    break;
                                default:    // dane, z pustymi komórkami na ich miejscu
                                    // A data row is kept when it has as many cells as the header
                                    // line or one fewer. With the header "a;b;c", "1;2;3" and
                                    // "1;2" are kept, and "1;2;3;4" is dropped.
                                    pkt = line.Split(new String[] { SEP }, StringSplitOptions.None);
                                    if (pkt.Length == columnCount ||    // normalna tabela
                                        pkt.Length == columnCount - 1)  // BUG powstający przez zapis w plikach po lewej, dodaje kolumnę
                                        loadedTable.dodajWiersz(pkt);
                                    break;
                            }
                            lineCount++; 
                        }
                    }
                }
                read = true;
            }
            catch (FileNotFoundException)
            {
                // Only a missing file is translated; decryption and other errors reach the caller
                // unchanged.
                throw new DORMEVIKGeneral.DORMEVIKException("Nie moge znaleźć pliku\n" + tableFile);
            }
        }

        private void readTableXLS()
        {
            if (!read) return;

            int lineCount = 0;

            loadedTable.Clear();
            try
            {
                // Uses the DataSet filled in the constructor; the file is not decrypted again
                // here.
                foreach(DataRow row in xlsDS.Tables[0].Rows)
                {
                    switch (lineCount)
                    {
                        case 0:     // nazwa
                            // "as string" gives null for a cell that is not text, such as DBNull.
                            loadedTable.Nazwa = row[0] as string;
                            break;
                        case 1:     // nagłowek
                            if (row[0] != DBNull.Value) loadedTable.Naglowek = row[0] as string;
                            else loadedTable.Naglowek = "";
                            break;
                        case 2:     // lista wyboru
                            loadedTable.dodajKolumny(row);
                            break;
                        default:    // dane
                            loadedTable.dodajWiersz(row);
                            break;
                    }
                    lineCount++;
                }
                read = true;
            }
            catch (Exception ex)
            {
                // Any failure is wrapped with the file path and the original message.
                throw new DORMEVIKGeneral.DORMEVIKException("Błąd wczytania danych z pliku" + tableFile + "\n" + ex.Message);
            }
        }

        private void readName()
        {
            switch (type)
            {
                case FileType.CSV:
                    readNameCSV();
                    break;
                case FileType.EXCEL:
                    readNameXLS();
                    break;
                default:
                    throw new DORMEVIKGeneral.DORMEVIKException("Nierozpoznany format pliku danych");
            }
        }

        private void readNameCSV()
        {
            if (!read) return;
            
            loadedTable.Clear();
            try
            {
                int codePage = Thread.CurrentThread.CurrentCulture.TextInfo.ANSICodePage;
                using (StreamReader sr = new StreamReader(Crypto.Decrypt(tableFile, Crypto.Mode.Text, codePage), Encoding.GetEncoding(codePage)))
                {
                    // ?? turns a missing line into empty text, so a short file gets the defaults
                    // below instead of failing.
                    String line = sr.ReadLine() ?? string.Empty;
                    string[] pkt = line.Split(new String[] { SEP }, StringSplitOptions.RemoveEmptyEntries);
                    
                    // An empty or absent first line gives the fixed fallback name.
                    if(pkt.Length > 0 && pkt[0] != null)  loadedTable.Nazwa = pkt[0];
                    else loadedTable.Nazwa = "Nieznana nazwa";
                    
                    line = sr.ReadLine() ?? string.Empty;
                    pkt = line.Split(new String[] { SEP }, StringSplitOptions.RemoveEmptyEntries);

                    if (pkt.Length > 0 && pkt[0] != null)   loadedTable.Naglowek = pkt[0];
                    else loadedTable.Naglowek = "";
                }
            }
            catch (FileNotFoundException )
            {
                // A missing file is not thrown here: the handler is still built, and ToString
                // reports the path.
                loadedTable.Nazwa = "Nie moge znaleźć pliku:" + tableFile;
            }
            catch (IOException)
            {
                throw new DORMEVIKGeneral.DORMEVIKException("Błąd odszyfrowania\n" + tableFile);
            }
            catch (OutOfMemoryException)
            {
                throw new DORMEVIKGeneral.DORMEVIKException("Błąd odszyfrowania\n" + tableFile);
            }
            catch (Exception )
            {
                throw new DORMEVIKGeneral.DORMEVIKException("Błąd odszyfrowania\n" + tableFile);
            }
        }

        private void readNameXLS()
        {
            if (!read) return;

            loadedTable.Clear();
            try
            {
                // Rows 0 and 1 must exist. With fewer rows, the IndexOutOfRangeException passes
                // through, since only FileNotFoundException is caught.
                DataRow row = xlsDS.Tables[0].Rows[0];
                loadedTable.Nazwa = row[0] as string;
                row = xlsDS.Tables[0].Rows[1];
                // Unlike the CSV reader, a DBNull heading gives null here, not an empty string.
                loadedTable.Naglowek = row[0] as string;
            }
            catch (FileNotFoundException )
            {
                loadedTable.Nazwa = "Nie moge znaleźć pliku:" + tableFile;
            }
        }

        private void watcher_Deleted(object sender, FileSystemEventArgs e)
        {
            // Thrown on the watcher's thread, so no try block around this object's own methods can
            // catch it.
            throw new DORMEVIKGeneral.DORMEVIKException("Usunięto plik z danymi\n" + e.FullPath);
        }

        /// <summary>
        /// A single save can raise several write notifications, so subscribers may be called more
        /// than once per edit.
        /// </summary>
        private void watcher_Changed(object sender, FileSystemEventArgs e)
        {
            read = true;
            if (TableDataChanged != null)
                TableDataChanged(this, new EventArgs());

        }
    }
}
