/*
 * Exports a Civil 3D alignment and one of its profiles as two text files. Load lists the
 * alignments, and each alignment change refills the profile list from that alignment. This keeps
 * alignmentIds and profileIds index-matched with their combo boxes. On OK, FormClosing checks the
 * choices and strips the extension from the chosen file name. It then writes the horizontal
 * elements through Element to the .rd5 file and the profile's PVIs to the .tp5 file, all inside
 * one read transaction. A failed check shows a message and cancels the close.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using acdb = Autodesk.AutoCAD.DatabaseServices;
using adsk = Autodesk.AutoCAD;
using System.IO;
using System.Globalization;
using System.Windows.Forms;
using System.Collections.Generic;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;

namespace C3D_WeltatorNET
{
	/// <summary>
	/// Exports an alignment's horizontal elements to PATH.rd5 and one of its profiles' PVIs to
	/// PATH.tp5: plain text, one element a line, fields separated by a space, in the invariant
	/// culture.
	/// </summary>
	public partial class RD5_TP5 : System.Windows.Forms.Form
	{
		/// <summary>
		/// Every handler reassigns this and starts and disposes its own transaction, so it is not
		/// open between events.
		/// </summary>
		Transaction ts = null;
		acdb.TransactionManager tm = null;
		List<ObjectId> alignmentIds = new List<ObjectId>();
		/// <summary>
		/// Rebuilt on every alignment change, so it holds only the ids of the current alignment's
		/// profiles.
		/// </summary>
		List<ObjectId> profileIds = new List<ObjectId>();

		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.ComboBox cmbAlignment;
		private System.Windows.Forms.ComboBox cmbProfile;
		private System.Windows.Forms.TextBox txtFile;
		private System.Windows.Forms.Button btnBrowse;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;

		public RD5_TP5()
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
            this.label4 = new System.Windows.Forms.Label();
            this.cmbAlignment = new System.Windows.Forms.ComboBox();
            this.cmbProfile = new System.Windows.Forms.ComboBox();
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
            this.label1.Size = new System.Drawing.Size(56, 13);
            this.label1.TabIndex = 5;
            this.label1.Text = "Alignment:";
            // 
            // cmbAlignment
            // 
            this.cmbAlignment.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbAlignment.Location = new System.Drawing.Point(16, 28);
            this.cmbAlignment.Name = "cmbAlignment";
            this.cmbAlignment.Size = new System.Drawing.Size(272, 21);
            this.cmbAlignment.TabIndex = 0;
            this.cmbAlignment.SelectedIndexChanged += new System.EventHandler(this.cmbAlignment_SelectedIndexChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(17, 58);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(39, 13);
            this.label3.TabIndex = 6;
            this.label3.Text = "Profile:";
            // 
            // cmbProfile
            // 
            this.cmbProfile.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbProfile.Location = new System.Drawing.Point(16, 75);
            this.cmbProfile.Name = "cmbProfile";
            this.cmbProfile.Size = new System.Drawing.Size(272, 21);
            this.cmbProfile.TabIndex = 1;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(17, 105);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(58, 13);
            this.label4.TabIndex = 7;
            this.label4.Text = "Output file:";
            // 
            // txtFile
            // 
            this.txtFile.Location = new System.Drawing.Point(16, 122);
            this.txtFile.Name = "txtFile";
            this.txtFile.Size = new System.Drawing.Size(240, 20);
            this.txtFile.TabIndex = 2;
            // 
            // btnBrowse
            // 
            this.btnBrowse.Location = new System.Drawing.Point(264, 120);
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.Size = new System.Drawing.Size(24, 24);
            this.btnBrowse.TabIndex = 3;
            this.btnBrowse.Text = "...";
            this.btnBrowse.UseVisualStyleBackColor = true;
            this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
            // 
            // label2
            // 
            this.label2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.label2.Location = new System.Drawing.Point(2, 155);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(300, 2);
            this.label2.TabIndex = 8;
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(144, 168);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(72, 24);
            this.btnOK.TabIndex = 4;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(216, 168);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(72, 24);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // RD5_TP5
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(304, 205);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.btnBrowse);
            this.Controls.Add(this.txtFile);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.cmbProfile);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.cmbAlignment);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "RD5_TP5";
            this.Text = "RD5_TP5";
            this.Load += new System.EventHandler(this.RD5_TP5_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.RD5_TP5_FormClosing);
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion

        /// <summary>
        /// Lists the alignments of the drawing by name; alignmentIds keeps their ids in the same
        /// order as the list.
        /// </summary>
        private void RD5_TP5_Load(object sender, System.EventArgs e)
        {
            tm = adsk.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Database.TransactionManager;
            ts = tm.StartTransaction();
            try
            {
                foreach (ObjectId id in CivilApplication.ActiveDocument.GetAlignmentIds())
                {
                    alignmentIds.Add(id);
                    cmbAlignment.Items.Add(((Alignment)ts.GetObject(id, OpenMode.ForRead)).Name);
                }
                ts.Commit();
            }
            finally
            {
                ts.Dispose();
            }
        }

        /// <summary>
        /// Lists the profiles of the chosen alignment, so a profile is always one of its own.
        /// </summary>
        private void cmbAlignment_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Both lists are cleared together to keep their indexes matched; clearing the items
            // also leaves no profile selected, so a profile must be chosen again after each
            // alignment change.
            profileIds.Clear();
            cmbProfile.Items.Clear();
            tm = adsk.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Database.TransactionManager;
            ts = tm.StartTransaction();
            try
            {
                Alignment al = (Alignment)ts.GetObject(alignmentIds[cmbAlignment.SelectedIndex], OpenMode.ForRead);
                foreach (ObjectId id in al.GetProfileIds())
                {
                    profileIds.Add(id);
                    cmbProfile.Items.Add(((Profile)ts.GetObject(id, OpenMode.ForRead)).Name);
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
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.Filter = "RD5 and TP5 files (*.rd5)|*.rd5|All files (*.*)|*.*";
            if (dlg.ShowDialog(this) == DialogResult.OK) txtFile.Text = dlg.FileName;
        }

        /// <summary>
        /// Writes PATH.rd5 (type, start and end station, start X Y, end X Y, radius; lines and
        /// arcs in station order) and PATH.tp5 (station, elevation, vertical curve length) when OK
        /// closes the dialog; a message cancels the close and keeps the dialog open.
        /// </summary>
        private void RD5_TP5_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            if (this.DialogResult != DialogResult.OK) return;
            if (cmbAlignment.SelectedIndex < 0 || cmbProfile.SelectedIndex < 0 || txtFile.Text.Trim() == "")
            {
                MessageBox.Show(this, "Choose an alignment, a profile and an output file.", this.Text);
                e.Cancel = true;
                return;
            }
            // Passing null to ChangeExtension removes the extension: "out\road.rd5" gives
            // "out\road", from which road.rd5 and road.tp5 are made, and a typed "road.txt" gives
            // the same two files.
            string path = Path.ChangeExtension(txtFile.Text.Trim(), null);

            tm = adsk.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Database.TransactionManager;
            ts = tm.StartTransaction();
            try
            {
                Alignment al = (Alignment)ts.GetObject(alignmentIds[cmbAlignment.SelectedIndex], OpenMode.ForRead);
                // A StreamWriter given only a path overwrites an existing file; the using block
                // closes this file before the profile is read, so the .rd5 file is complete on
                // disk even if the profile step later throws.
                using (StreamWriter rd5 = new StreamWriter(path + ".rd5"))
                {
                    for (int i = 0; i < al.Entities.Count; i++)
                    {
                        // GetEntityByOrder walks the elements in their order along the alignment
                        // rather than in creation order.
                        AlignmentEntity ent = al.Entities.GetEntityByOrder(i);
                        AlignmentLine line = ent as AlignmentLine;
                        AlignmentArc arc = ent as AlignmentArc;
                        // Elements that are neither lines nor arcs, such as spirals, match neither
                        // test and add no line to the file; lines are written with radius 0.
                        if (line != null) rd5.WriteLine(Element("LINE", line.StartStation, line.EndStation, line.StartPoint, line.EndPoint, 0.0));
                        if (arc != null) rd5.WriteLine(Element("ARC", arc.StartStation, arc.EndStation, arc.StartPoint, arc.EndPoint, arc.Radius));
                    }
                }

                Profile profile = (Profile)ts.GetObject(profileIds[cmbProfile.SelectedIndex], OpenMode.ForRead);
                using (StreamWriter tp5 = new StreamWriter(path + ".tp5"))
                {
                    foreach (ProfilePVI pvi in profile.PVIs)
                    {
                        // A PVI with no vertical curve has a null VerticalCurve and is written
                        // with length 0.
                        double curveLength = pvi.VerticalCurve == null ? 0.0 : pvi.VerticalCurve.Length;
                        // For example, station 125.5, elevation 301.25 and a curve 80 long give
                        // the line "125.5 301.25 80".
                        tp5.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0} {1} {2}", pvi.Station, pvi.Elevation, curveLength));
                    }
                }
                // If anything throws before this point, finally disposes ts without a Commit,
                // aborting the transaction.
                ts.Commit();
            }
            finally
            {
                ts.Dispose();
            }
        }

        private static string Element(string type, double startStation, double endStation, Point2d start, Point2d end, double radius)
        {
            return string.Format(CultureInfo.InvariantCulture, "{0} {1} {2} {3} {4} {5} {6} {7}",
                type, startStation, endStation, start.X, start.Y, end.X, end.Y, radius);
        }

    }
}
