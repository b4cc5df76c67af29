/*
 * Shows a read-only DataGridView below a label inside a SplitContainer and fills it from a Table.
 * Columns marked for export are highlighted. A double-click or Enter on a highlighted cell becomes
 * an ExportData that is passed to DORMEVIKGeneral.Export. Callers place Container on a form before
 * calling LoadTable, because LoadTable captures the owning form, which Export may close.
 */
namespace DORMEVIK
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	using System.Globalization;
	
	internal class DataGrid
	{
		/// <summary>
		/// generateUnit compares this name case-insensitively against column names to find the unit
		/// column of each row.
		/// </summary>
		const string KolumnaJM = "Jednostka miary";
		
		DataGridView dgv;
		
		private Label lbl;

		private SplitContainer split;
		
		private Table naklad;

		private Form handle;

		DORMEVIKGeneral dormevik;
		
		public DataGrid(DORMEVIKGeneral dormevik)
		{
			InitializeComponent();
			this.dormevik = dormevik;
		}
		
		/// <summary>
		/// Getter of DataGrid location
		/// </summary>
		/// <returns>
		/// A <see cref="Point"/>
		/// </returns>
		public Point GridViewLocation()
		{
			return (new Point(dgv.Left , dgv.Top));
		}
		
		/// <summary>
		/// Getter of size of DataGrid
		/// </summary>
		/// <returns>
		/// A <see cref="Size"/>
		/// </returns>
		public Size GridViewSize()
		{
			return (new Size(dgv.Width, dgv.Height));
		}
		
		/// <summary>
		/// Returns the summed width of the visible columns only.
		/// </summary>
		public int GridColumnsWidth()
		{
			return dgv.Columns.GetColumnsWidth(DataGridViewElementStates.Visible);
		}
		
		private void InitializeComponent()
        {
        	
			this.split = new SplitContainer();
			
			this.lbl = new Label();
			this.lbl.ForeColor = Color.DarkBlue;
			
        	this.dgv = new DataGridView();
			
			//Create splitContainer
        	this.split.Dock = DockStyle.Fill;
			this.split.Location = new Point(0, 0);
			this.split.Name = "split";
			this.split.Orientation = Orientation.Horizontal;
			this.split.SizeChanged += new EventHandler(split_SizeChanged);
			this.split.TabStop = false;
			this.split.FixedPanel = FixedPanel.Panel1;
			this.split.Panel1.Controls.Add(this.lbl);
			this.split.Panel1MinSize = 26;
			this.split.Panel1.BackColor = SystemColors.ControlLight;
			this.split.Panel2.Controls.Add(this.dgv);
			this.split.Size = new Size(292, 273);
			this.split.SplitterDistance = 27;
			this.split.SplitterWidth = 1;
			this.split.TabIndex = 0;
			
        	//Label lbl
        	this.lbl.AutoSize = true;
			this.lbl.Dock = DockStyle.Fill;
			this.lbl.Location = new Point(0, 0);
			this.lbl.Name = "lbl";
			this.lbl.TabIndex = 0;
			this.lbl.Text = "";
			this.lbl.TextAlign = ContentAlignment.MiddleCenter;
			
			//Our DataGridView
			this.dgv.AllowUserToAddRows = false;
			this.dgv.AllowUserToDeleteRows = false;
			this.dgv.AllowUserToOrderColumns = false;
			this.dgv.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
			this.dgv.DefaultCellStyle.WrapMode = DataGridViewTriState.True;
			this.dgv.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCellsExceptHeaders;
			this.dgv.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dgv.Dock = DockStyle.Fill;
			this.dgv.Location = new Point(0, 0);
			this.dgv.MultiSelect = false;
			this.dgv.Name = "dgvChoosedTable";
			this.dgv.ReadOnly = true;
			this.dgv.SelectionMode = DataGridViewSelectionMode.CellSelect;
			this.dgv.TabIndex = 0;
			this.dgv.CellDoubleClick += new DataGridViewCellEventHandler(dgv_CellDoubleClick);
			this.dgv.KeyDown += new KeyEventHandler(dgv_KeyDown);
			this.dgv.BackgroundColor = SystemColors.Window;
			this.dgv.RowHeadersVisible = false;
			
        }
		
		/// <summary>
		/// Resets the splitter after every resize so the label panel stays 27 pixels high.
		/// </summary>
		void split_SizeChanged(object sender, EventArgs e)
		{
			split.SplitterDistance = 27;
		}
		
		public SplitContainer Container
		{
			get
			{
				return split;
			}
		}
		
		/// <summary>
		/// Metoda inicjalizująca pola kolumn w dataGridView w powiązaniu z wierszami
		/// </summary>
		public void LoadTable( Table nakl)
		{
			// Existing columns are not removed, so Clear must run before another table is loaded.
			// Each row array fills cells in Kolumny order.
			this.naklad = nakl;
			
			for (int i = 0; i < naklad.Kolumny.Length; i++)
			{
				dgv.Columns.Add(naklad.Kolumny[i].Name, naklad.Kolumny[i].Text);
				dgv.Columns[dgv.Columns.Count-1].SortMode = DataGridViewColumnSortMode.NotSortable;
			}
			
			for (int i = 0; i < naklad.Wiersze.Count; i++)
			{
				string[] tableRow = naklad.Wiersze[i];
				DataGridViewRow dgvRow = new DataGridViewRow();
				dgvRow.CreateCells(this.dgv, tableRow);
				this.dgv.Rows.Add (dgvRow);
			}
			
			lbl.Text = naklad.Nazwa + "\n" + naklad.Naglowek;
			
			GetParentHandle();
			MarkToExport();
			
		}
		
		private void GetParentHandle()
		{
			handle = dgv.FindForm();
		}
		
		private void MarkToExport()
		{
		    // Grid column i maps to Kolumny[i] because LoadTable added the columns in that order.
		    foreach (DataGridViewRow row in dgv.Rows)
		        for (int i = 0; i < dgv.Columns.Count; i++)
		            if (naklad.Kolumny[i].Export)
		            {
		                row.Cells[i].Style.BackColor = Color.LightBlue;
		            }
		}
		
		void dgv_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
		{
			// Negative indices come from header clicks and are ignored.
			if ((naklad != null) && (e.ColumnIndex > -1) && (e.RowIndex > -1))
			{
				Table.Column c = naklad.Kolumny[e.ColumnIndex];
				
				if ( c.Export )
				{
					DORMEVIKGeneral.ExportData dataToExport = new DORMEVIKGeneral.ExportData();
					dataToExport.Name = naklad.Nazwa;
					dataToExport.Desc = naklad.Naglowek;
					
					try
					{
						dataToExport.DetailName = naklad.Kolumny[0].Text;
						dataToExport.DetailValue = dgv.Rows[e.RowIndex].Cells[0].Value.ToString();

						dataToExport.ValueName = c.Text;
						

						string dgvCell = dgv.Rows[e.RowIndex].Cells[e.ColumnIndex].Value != null ? dgv.Rows[e.RowIndex].Cells[e.ColumnIndex].Value.ToString() : String.Empty;

						// The decimal separator is picked per cell: "12.5" uses ".", while "12,5"
						// or ".5" (dot at index 0) uses ",".
						string separator = ",";
						if (dgvCell.LastIndexOf(".") > 0)
						{
							separator = ".";
						}

						
						NumberFormatInfo nfi = new NumberFormatInfo();
						nfi.NumberDecimalSeparator = separator;

						//przypadek : gdy komórka tabeli nie zawiera zadnej liczby (przykładowo "-"), aplikacja sypała błędem przy próbie eksportu danej komórki  
						if (double.TryParse(dgvCell, System.Globalization.NumberStyles.Any, nfi, out dataToExport.Value)) {
							dataToExport.Unit = generateUnit(c.Unit, e.RowIndex);
							dormevik.Export(dataToExport, handle);
						} else {
							MessageBox.Show("Wybranych danych nie można eksportować", "Błąd eksportu", System.Windows.Forms.MessageBoxButtons.OK, MessageBoxIcon.Information);
						}

					}
					catch(FormatException ex)
					{
						MessageBox.Show ("Wybrana komórka nie jest liczbą. Problem z formatowaniem liczby\n" + ex.Message);
					}
				}
				
			}
		}

        /// <summary>
        /// When the column unit has no slash and a unit column exists, returns a new unit with the
        /// row's cell value appended; for example, "PLN" with "m" gives "PLN/m", which is also used
        /// as Code and Description. Otherwise the original unit is returned.
        /// </summary>
        private Table.Metric generateUnit(Table.Metric unit, int rowIndex)
		{
			Table.Metric metric = new Table.Metric();
			
			if (!unit.Name.Contains("/") && !unit.Name.Contains("\\"))
			{
				for (int i = 0; i < naklad.Kolumny.Length; i++)
				{
					Table.Column c = naklad.Kolumny[i];
				
					if (c.Name.Equals(KolumnaJM, StringComparison.InvariantCultureIgnoreCase)) 
					{
						string nazwaKomorki = dgv.Rows[rowIndex].Cells[i].Value.ToString();
						metric.Name = unit.Name + "/" + nazwaKomorki;
						metric.Code = metric.Name;
						metric.Description = metric.Name;						
						return metric;
					}
				}				
			}

			return unit;
			
		}
		
		void dgv_KeyDown(object sender, KeyEventArgs e)
		{
			if(e.KeyCode == Keys.Return)
			{
				// X is the column and Y the row; both are -1 when there is no current cell.
				Point p = dgv.CurrentCellAddress;
				
				
				if ((naklad != null)&&(p.X > -1)&&(p.Y > -1))
				{
					Table.Column c = naklad.Kolumny[p.X];
				
					if ( c.Export )
					{
						// Enter reuses the double-click path for the current cell.
						dgv_CellDoubleClick(sender, new DataGridViewCellEventArgs(p.X , p.Y));
					}
				}
				
			}
		}
		public void Clear()
		{
			dgv.Columns.Clear();
			dgv.Rows.Clear();
			
			lbl.Text = "";
		}
	}

}
