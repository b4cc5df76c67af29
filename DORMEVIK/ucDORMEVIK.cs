/*
 * A user control that lists each category as a tree node with its tables as child nodes, next to a
 * DataGrid in the right-hand pane. LoadData reads the configuration, rebuilds the tree and
 * subscribes to every table's TableDataChanged event. When a table reports a change, the user is
 * offered a full reload. Choosing a table node by mouse or keyboard reads that table and shows it
 * in the grid.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace DORMEVIK
{
	public class ucDORMEVIK : UserControl
	{
		private System.ComponentModel.IContainer components;
		private SplitContainer splitContainer1;
		private TreeView trvwLoadedDlls;
		private DORMEVIKGeneral dormevik;
		private DataGrid grid;

		public ucDORMEVIK(bool closeonexport)
		{
			InitializeComponent();
			dormevik = new DORMEVIKGeneral(closeonexport);
			// The grid shares this control's DORMEVIKGeneral instance.
			grid=new DataGrid(this.dormevik);
			splitContainer1.Panel2.Controls.Add(grid.Container);
		}

		/// <summary>
		/// Runs on first use and again from th_TableDataChanged, so it must stay safe to repeat.
		/// </summary>
		public void LoadData()
		{
			dormevik.ReadConfig();
			// The tables shown so far stop calling this control; clearing keeps a reload from
			// duplicating nodes.
			foreach (TreeNode tnOld in this.trvwLoadedDlls.Nodes)
				foreach (TreeNode tnOldChild in tnOld.Nodes)
					((TableHandler)tnOldChild.Tag).TableDataChanged -= new EventHandler(this.th_TableDataChanged);
			this.trvwLoadedDlls.Nodes.Clear();
			TreeNode tnParent, tnChild;
			foreach (DORMEVIKGeneral.RodzajNakladu rn in dormevik.RodzajeNakladu)
			{
				tnParent = new TreeNode(rn.NameRNShow);
				// The category is stored in the parent node's Tag, which
				// trvwLoadedDlls_AfterSelect reads back through e.Node.Parent.
				tnParent.Tag = rn;
				foreach (TableHandler t in rn.Pliki)
				{
					tnChild = new TreeNode(t.Naklad.Nazwa);
					tnChild.Tag = t;
					tnParent.Nodes.Add(tnChild);
					t.TableDataChanged += new EventHandler(this.th_TableDataChanged); 
				}
				this.trvwLoadedDlls.Nodes.Add(tnParent);
			}
		}

		void th_TableDataChanged(object sender, EventArgs e)
		{
			// OK rebuilds the whole tree. Cancel leaves the tree and grid unchanged.
			if (MessageBox.Show("Dane w tabeli się zmieniły.\n Zalecane ponowne wczytanie", "Uwaga",
								MessageBoxButtons.OKCancel,MessageBoxIcon.Information)==DialogResult.OK)
			{
				LoadData();
			}
		}

		private void trvwLoadedDlls_AfterSelect(object sender,TreeViewEventArgs e)
		{
			// The grid is cleared on every selection, but a table is loaded only when the user
			// made the selection, not when code set it.
			grid.Clear();
			if(e.Action==TreeViewAction.ByMouse || e.Action==TreeViewAction.ByKeyboard)
			{
			
				// Category nodes hold a RodzajNakladu in their Tag, so only table nodes get past
				// this check.
				if(e.Node.Tag!=null && e.Node.Tag is TableHandler)
				{
					try
					{
						TableHandler th=e.Node.Tag as TableHandler;
						DORMEVIKGeneral.RodzajNakladu rn = e.Node.Parent.Tag as DORMEVIKGeneral.RodzajNakladu;
						dormevik.ReadTable(th,rn);
						grid.LoadTable(th.Naklad);
					}
					catch(DORMEVIKGeneral.DORMEVIKException ex)
					{
						// Only DORMEVIKException is caught. After one, the grid stays empty
						// because it was cleared above.
						MessageBox.Show(ex.Message);
					}
				}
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

		#region Kod wygenerowany przez Projektanta składników

		/// <summary> 
		/// Wymagana metoda obsługi projektanta — nie należy modyfikować 
		/// zawartość tej metody z edytorem kodu.
		/// </summary>
		private void InitializeComponent()
		{
			this.splitContainer1 = new System.Windows.Forms.SplitContainer();
			this.trvwLoadedDlls = new System.Windows.Forms.TreeView();
			this.splitContainer1.Panel1.SuspendLayout();
			this.splitContainer1.SuspendLayout();
			this.SuspendLayout();
			// 
			// splitContainer1
			// 
			this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.splitContainer1.Location = new System.Drawing.Point(0, 0);
			this.splitContainer1.Name = "splitContainer1";
			// 
			// splitContainer1.Panel1
			// 
			this.splitContainer1.Panel1.Controls.Add(this.trvwLoadedDlls);
			this.splitContainer1.Size = new System.Drawing.Size(369, 268);
			this.splitContainer1.SplitterDistance = 123;
			this.splitContainer1.TabIndex = 3;
			// 
			// trvwLoadedDlls
			// 
			this.trvwLoadedDlls.Dock = System.Windows.Forms.DockStyle.Fill;
			this.trvwLoadedDlls.FullRowSelect = true;
			this.trvwLoadedDlls.Location = new System.Drawing.Point(0, 0);
			this.trvwLoadedDlls.Name = "trvwLoadedDlls";
			this.trvwLoadedDlls.Size = new System.Drawing.Size(123, 268);
			this.trvwLoadedDlls.TabIndex = 0;
			this.trvwLoadedDlls.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.trvwLoadedDlls_AfterSelect);
			// 
			// ucDORMEVIK
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.splitContainer1);
			this.Name = "ucDORMEVIK";
			this.Size = new System.Drawing.Size(369, 268);
			this.splitContainer1.Panel1.ResumeLayout(false);
			this.splitContainer1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

	}
}
