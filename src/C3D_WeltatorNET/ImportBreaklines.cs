/*
 * Imports breaklines from a text file into a TIN surface. Load lists only the drawing's TIN
 * surfaces, with surfaceIds holding each one's id at the same index as its name. The browse button
 * fills the path box. On OK, FormClosing checks the choices and parses every line of the file into
 * groups of points. Only then does it open the chosen surface for write and add one standard
 * breakline per group. Any problem found before that point shows a message and cancels the close,
 * leaving the dialog open.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using acdb = Autodesk.AutoCAD.DatabaseServices;
using adsk = Autodesk.AutoCAD;
using System;
using System.IO;
using System.Globalization;
using System.Windows.Forms;
using System.Collections.Generic;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;

namespace C3D_WeltatorNET
{
	/// <summary>
	/// Adds the breaklines of a text file to a TIN surface of the active drawing. The file holds
	/// one point a line, x y z in the invariant culture, and a blank line ends a breakline.
	/// </summary>
	public partial class ImportBreaklines : System.Windows.Forms.Form
	{
		Transaction ts = null;
		acdb.TransactionManager tm = null;
		List<ObjectId> surfaceIds = new List<ObjectId>();

		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.ComboBox cmbSurface;
		private System.Windows.Forms.TextBox txtFile;
		private System.Windows.Forms.Button btnBrowse;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;

		public ImportBreaklines()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.cmbSurface = new System.Windows.Forms.ComboBox();
            this.txtFile = new System.Windows.Forms.TextBox();
            this.btnBrowse = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(17, 11);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(72, 13);
            this.label1.TabIndex = 4;
            this.label1.Text = "TIN surface:";
            // 
            // cmbSurface
            // 
            this.cmbSurface.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbSurface.Location = new System.Drawing.Point(16, 28);
            this.cmbSurface.Name = "cmbSurface";
            this.cmbSurface.Size = new System.Drawing.Size(272, 21);
            this.cmbSurface.TabIndex = 0;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(17, 58);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(76, 13);
            this.label3.TabIndex = 5;
            this.label3.Text = "Breakline file:";
            // 
            // txtFile
            // 
            this.txtFile.Location = new System.Drawing.Point(16, 75);
            this.txtFile.Name = "txtFile";
            this.txtFile.Size = new System.Drawing.Size(240, 20);
            this.txtFile.TabIndex = 1;
            // 
            // btnBrowse
            // 
            this.btnBrowse.Location = new System.Drawing.Point(264, 73);
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.Size = new System.Drawing.Size(24, 24);
            this.btnBrowse.TabIndex = 2;
            this.btnBrowse.Text = "...";
            this.btnBrowse.UseVisualStyleBackColor = true;
            this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
            // 
            // label2
            // 
            this.label2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.label2.Location = new System.Drawing.Point(2, 108);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(300, 2);
            this.label2.TabIndex = 6;
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(144, 121);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(72, 24);
            this.btnOK.TabIndex = 3;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(216, 121);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(72, 24);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // ImportBreaklines
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(304, 158);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.btnBrowse);
            this.Controls.Add(this.txtFile);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.cmbSurface);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "ImportBreaklines";
            this.Text = "ImportBreaklines";
            this.Load += new System.EventHandler(this.ImportBreaklines_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ImportBreaklines_FormClosing);
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion

        /// <summary>
        /// Lists the TIN surfaces of the drawing by name; surfaceIds keeps their ids in the same
        /// order as the list.
        /// </summary>
        private void ImportBreaklines_Load(object sender, System.EventArgs e)
        {
            tm = adsk.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Database.TransactionManager;
            ts = tm.StartTransaction();
            try
            {
                foreach (ObjectId id in CivilApplication.ActiveDocument.GetSurfaceIds())
                {
                    // GetSurfaceIds returns every surface; the as cast gives null for other
                    // surface kinds, which are skipped so that both lists hold TIN surfaces only.
                    TinSurface surface = ts.GetObject(id, OpenMode.ForRead) as TinSurface;
                    if (surface == null) continue;
                    surfaceIds.Add(id);
                    cmbSurface.Items.Add(surface.Name);
                }
                ts.Commit();
            }
            finally
            {
                ts.Dispose();
            }
        }

        private void btnBrowse_Click(object sender, System.EventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.Filter = "Text files (*.txt)|*.txt|All files (*.*)|*.*";
            if (dlg.ShowDialog(this) == DialogResult.OK) txtFile.Text = dlg.FileName;
        }

        /// <summary>
        /// OK closes the dialog with DialogResult OK, and the import runs here, so that a message
        /// can cancel the close and keep the dialog open. The whole file is read before the
        /// surface is opened, so a bad line adds nothing.
        /// </summary>
        private void ImportBreaklines_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            if (this.DialogResult != DialogResult.OK) return;
            // File.Exists is false for an empty box or a folder path, so this also catches a path
            // that was never filled in.
            if (cmbSurface.SelectedIndex < 0 || !File.Exists(txtFile.Text))
            {
                MessageBox.Show(this, "Choose a TIN surface and an existing breakline file.", this.Text);
                e.Cancel = true;
                return;
            }

            List<Point3dCollection> breaklines = new List<Point3dCollection>();
            Point3dCollection points = new Point3dCollection();
            string[] lines = File.ReadAllLines(txtFile.Text);
            // Traced for the lines "0 0 10", "5 0 11", "" and "3 3 9": the blank line closes a
            // two-point group, and the extra pass at i equal to lines.Length closes the one-point
            // group, giving two breaklines.
            for (int i = 0; i <= lines.Length; i++)
            {
                // The end of the file ends the last breakline as a blank line does.
                string[] fields = i < lines.Length ? lines[i].Split((char[])null, StringSplitOptions.RemoveEmptyEntries) : new string[0];
                // The null separator array splits on any whitespace and RemoveEmptyEntries drops
                // the gaps, so a line of only spaces or tabs also lands here as blank.
                if (fields.Length == 0)
                {
                    // Because of the count test, runs of blank lines, or a blank first line, add
                    // no empty breakline.
                    if (points.Count > 0) breaklines.Add(points);
                    // A fresh collection is needed because the old one is now held in breaklines.
                    points = new Point3dCollection();
                    continue;
                }
                double x, y, z;
                // NumberStyles.Float with the invariant culture accepts a sign, a point as the
                // decimal mark and an exponent, so "1.5e3" reads as 1500, while "1,5" or a fourth
                // field fails the test.
                if (fields.Length != 3
                    || !double.TryParse(fields[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
                    || !double.TryParse(fields[1], NumberStyles.Float, CultureInfo.InvariantCulture, out y)
                    || !double.TryParse(fields[2], NumberStyles.Float, CultureInfo.InvariantCulture, out z))
                {
                    // i is zero-based, so the message counts the file's lines from one.
                    MessageBox.Show(this, "Line " + (i + 1) + " is not three numbers x y z.", this.Text);
                    e.Cancel = true;
                    return;
                }
                points.Add(new Point3d(x, y, z));
            }

            tm = adsk.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Database.TransactionManager;
            ts = tm.StartTransaction();
            try
            {
                TinSurface surface = (TinSurface)ts.GetObject(surfaceIds[cmbSurface.SelectedIndex], OpenMode.ForWrite);
                foreach (Point3dCollection breakline in breaklines)
                {
                    // One call per group, in file order, each keeping its points in the order they
                    // appear in the file.
                    surface.BreaklinesDefinition.AddStandardBreaklines(breakline, 1.0, 0.0, 0.0, 0.0);
                }
                // If an add throws, finally disposes ts uncommitted, which aborts the transaction.
                ts.Commit();
            }
            finally
            {
                ts.Dispose();
            }
        }

    }
}
