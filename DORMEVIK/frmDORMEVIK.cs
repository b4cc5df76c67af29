/*
 * A form for browsing tables: the user picks a category in one combo box, then one of its tables
 * in a second, and the chosen table is shown in a DataGrid inside panel1. The DORMEVIKGeneral
 * instance built in the constructor is handed to the grid, and the form uses it to read the
 * configuration and the table contents. LoadData must run after construction to fill the first
 * combo box. Each selection then triggers the next step: choosing a category refills the table
 * list, and choosing a table reads it and shows it in the grid.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DORMEVIK
{
	public class frmDORMEVIK : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		private ComboBox cbLoadedDlls;
		private ComboBox cbTables;
		private MenuStrip menuStrip1;
		private Panel panel1;
		private Label lblRN;
		private Label lblNaklad;
		private DORMEVIKGeneral dormevik;
		private DataGrid grid;

		public frmDORMEVIK(bool closeonexport)
		{
			InitializeComponent();
			// The grid is built with this same DORMEVIKGeneral instance, so the form and the grid
			// work on one object.
			dormevik = new DORMEVIKGeneral(closeonexport);
			grid = new DataGrid(this.dormevik);
			this.panel1.Controls.Add(grid.Container);
		}

		public void LoadData()
		{
			Text = "Przeliczniki jednostek obmiarowych";
			dormevik.ReadConfig();
			foreach (DORMEVIKGeneral.RodzajNakladu rn in dormevik.RodzajeNakladu)
			{
				this.cbLoadedDlls.Items.Add(rn);
			}
			ResizeCombo(cbLoadedDlls);
			// Selecting index 0 raises SelectedIndexChanged, which fills cbTables in turn. With no
			// categories the index stays at -1 and nothing is loaded.
			cbLoadedDlls.SelectedIndex = cbLoadedDlls.Items.Count > 0 ? 0 : -1;
		}

		/// <summary>
		/// Widens the combo box to fit its widest item text and makes the drop-down tall enough for
		/// up to 20 items plus half a row. For example, 25 items each 13 px high give iMaxItems =
		/// 260 and halfRowHeight = 6, so DropDownHeight becomes 266 if it was smaller. It must be
		/// called after the items are added.
		/// </summary>
		private void ResizeCombo(ComboBox cb)
		{
			int iMaxColumnWidth = 0;
			int iMaxItems = 0;
			int iMaxDropDownHeightRows = 20;
			int halfRowHeight = 0;
			Graphics graphics = Graphics.FromHwnd(cb.Handle);
			foreach (object obj in cb.Items)
			{
				string text = obj.ToString();
				SizeF sf = graphics.MeasureString(text, cb.Font);
				// Only the first 20 items add to the height, which keeps the drop-down to about 20
				// rows.
				if (iMaxDropDownHeightRows > 0)
				{
					iMaxItems += (int)sf.Height;
					halfRowHeight = (int)sf.Height >> 1;
					iMaxDropDownHeightRows--;
				}
				if (iMaxColumnWidth < sf.Width)
				{
					iMaxColumnWidth = (int)sf.Width;
				}
			}
			graphics.Dispose();
			// The form only grows here and never shrinks.
			if (cb.Left + iMaxColumnWidth > this.Width)
			{
				this.Width = cb.Left + iMaxColumnWidth + SystemInformation.VerticalScrollBarWidth;
			}
			cb.Width = iMaxColumnWidth + SystemInformation.HorizontalScrollBarThumbWidth;
			if (cb.DropDownHeight < iMaxItems)
			{
				cb.DropDownHeight = iMaxItems + halfRowHeight;
			}
		}

		/// <summary>
		/// Widens the form to fit the grid's columns plus two vertical scrollbar widths. It has no
		/// effect if the form is already wide enough.
		/// </summary>
		private void AdjustFormWidthToGrid()
		{
			int iColumnsWidth = this.grid.GridColumnsWidth();
			int iGridStartPosition = this.grid.GridViewLocation().X;
			if (this.Width < (iGridStartPosition + iColumnsWidth + (2 * SystemInformation.VerticalScrollBarWidth)))
			{
				this.Width = iGridStartPosition + iColumnsWidth + (2 * SystemInformation.VerticalScrollBarWidth);
				this.ResizeRedraw = true;
			}

		}
		private void cbLoadedDlls_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (cbLoadedDlls.SelectedIndex > -1)
			{
				// The old table is cleared first, so a table from the previous category is never
				// left on screen.
				this.grid.Clear();
				DORMEVIKGeneral.RodzajNakladu rn = cbLoadedDlls.SelectedItem as DORMEVIKGeneral.RodzajNakladu;
				cbTables.Items.Clear();
				foreach (TableHandler t in rn.Pliki)
				{
					cbTables.Items.Add(t);
				}
				ResizeCombo(cbTables);
				// cbTables is sorted, so index 0 is the alphabetically first table, not the first
				// one in rn.Pliki.
				cbTables.SelectedIndex = cbTables.Items.Count > 0 ? 0 : -1;
			}
		}

		private void cbTables_SelectedIndexChanged(object sender, EventArgs e)
		{
			try
			{
				this.grid.Clear();
				if (cbLoadedDlls.SelectedIndex > -1 &&
					cbTables.SelectedIndex > -1)
				{
					TableHandler th = cbTables.SelectedItem as TableHandler;
					DORMEVIKGeneral.RodzajNakladu rn = cbLoadedDlls.SelectedItem as DORMEVIKGeneral.RodzajNakladu;
					// ReadTable runs before the grid shows th.Naklad. If either throws
					// DORMEVIKException, the grid stays cleared.
					this.dormevik.ReadTable(th, rn);
					this.grid.LoadTable(th.Naklad);
					this.AdjustFormWidthToGrid();
				}
				else
				{
					MessageBox.Show("Przed wczytaniem trzeba określić bibliotekę i tabelę", "błąd",
									MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
			}
			catch (DORMEVIKGeneral.DORMEVIKException ex)
			{
				// Only DORMEVIKException is caught and shown. Any other exception leaves this
				// handler.
				MessageBox.Show(ex.Message);
			}
		}

		#region Zasoby generowane przez Projektanta formularzy systemu Windows

		/// <summary> 
		/// Wyczyść wszystkie używane zasoby.
		/// </summary>
		/// <param name="disposing">prawda, jeżeli zarządzane zasoby powinny zostać zlikwidowane; Fałsz w przeciwnym wypadku.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmDORMEVIK));
			this.cbTables = new System.Windows.Forms.ComboBox();
			this.cbLoadedDlls = new System.Windows.Forms.ComboBox();
			this.menuStrip1 = new System.Windows.Forms.MenuStrip();
			this.panel1 = new System.Windows.Forms.Panel();
			this.lblRN = new System.Windows.Forms.Label();
			this.lblNaklad = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// lblNaklad
			// 
			this.lblNaklad.AutoSize = true;
			this.lblNaklad.BackColor = System.Drawing.SystemColors.ControlLight;
			this.lblNaklad.Location = new System.Drawing.Point(12, 30);
			this.lblNaklad.Name = "lblNaklad";
			this.lblNaklad.Size = new System.Drawing.Size(44, 13);
			this.lblNaklad.TabIndex = 0;
			this.lblNaklad.Text = "&Naklad:";
			// 
			// cbTables
			// 
			this.cbTables.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbTables.FormattingEnabled = true;
			this.cbTables.Location = new System.Drawing.Point(124, 27);
			this.cbTables.Name = "cbTables";
			this.cbTables.Size = new System.Drawing.Size(124, 21);
			this.cbTables.Sorted = true;
			this.cbTables.TabIndex = 1;
			this.cbTables.SelectedIndexChanged += new System.EventHandler(this.cbTables_SelectedIndexChanged);
			// 
			// panel1
			// 
			this.panel1.BackColor = System.Drawing.SystemColors.Window;
			this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel1.Location = new System.Drawing.Point(0, 58);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(740, 492);
			this.panel1.TabIndex = 2;
			// 
			// lblRN
			// 
			this.lblRN.AutoSize = true;
			this.lblRN.BackColor = System.Drawing.SystemColors.ControlLight;
			this.lblRN.Location = new System.Drawing.Point(12, 6);
			this.lblRN.Name = "lblRN";
			this.lblRN.Size = new System.Drawing.Size(106, 13);
			this.lblRN.TabIndex = 3;
			this.lblRN.Text = "&Kategorie nakładów:";
			// 
			// cbLoadedDlls
			// 
			this.cbLoadedDlls.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbLoadedDlls.FormattingEnabled = true;
			this.cbLoadedDlls.Location = new System.Drawing.Point(124, 3);
			this.cbLoadedDlls.Name = "cbLoadedDlls";
			this.cbLoadedDlls.Size = new System.Drawing.Size(121, 21);
			this.cbLoadedDlls.TabIndex = 4;
			this.cbLoadedDlls.SelectedIndexChanged += new System.EventHandler(this.cbLoadedDlls_SelectedIndexChanged);
			// 
			// menuStrip1
			// 
			this.menuStrip1.AutoSize = false;
			this.menuStrip1.BackColor = System.Drawing.SystemColors.ControlLight;
			this.menuStrip1.Location = new System.Drawing.Point(0, 0);
			this.menuStrip1.Name = "menuStrip1";
			this.menuStrip1.Size = new System.Drawing.Size(740, 58);
			this.menuStrip1.TabIndex = 5;
			this.menuStrip1.Text = "menuStrip1";
			// 
			// frmDORMEVIK
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.Window;
			this.ClientSize = new System.Drawing.Size(740, 550);
			this.Controls.Add(this.lblNaklad);
			this.Controls.Add(this.lblRN);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.cbTables);
			this.Controls.Add(this.cbLoadedDlls);
			this.Controls.Add(this.menuStrip1);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MainMenuStrip = this.menuStrip1;
			this.Name = "frmDORMEVIK";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "frmDORMEVIK";
			this.ResumeLayout(false);
			this.PerformLayout();

		}
	}
}
