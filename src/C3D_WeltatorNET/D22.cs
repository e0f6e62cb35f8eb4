/*
 * Builds a Civil 3D sample line group from drawing geometry. On load, the dialog fills an
 * alignment list and a layer list. The alignment list has alignmentIds holding the matching ids at
 * the same indexes. The layer list holds the distinct layers of model-space lines and polylines.
 * When OK closes the dialog, FormClosing checks the choices, creates the group on the chosen
 * alignment and adds one sample line for each matching entity. Both handlers walk model space
 * through LinesAndPolylines, which reads through whatever transaction is currently in ts. Each
 * handler therefore starts its own transaction before the call and disposes it afterwards.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using acdb = Autodesk.AutoCAD.DatabaseServices;
using adsk = Autodesk.AutoCAD;
using System.Windows.Forms;
using System.Collections.Generic;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;

namespace C3D_WeltatorNET
{
	/// <summary>
	/// Creates a sample line group on an alignment with one sample line through the vertices of
	/// each line or polyline on a layer, named by its number in the group.
	/// </summary>
	public partial class D22 : System.Windows.Forms.Form
	{
		/// <summary>
		/// Every handler reassigns this, and it is valid only between that handler's
		/// StartTransaction and Dispose; LinesAndPolylines depends on it being open.
		/// </summary>
		Transaction ts = null;
		acdb.TransactionManager tm = null;
		/// <summary>
		/// Index i here holds the id of item i of cmbAlignment, so SelectedIndex picks the id
		/// directly.
		/// </summary>
		List<ObjectId> alignmentIds = new List<ObjectId>();

		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.ComboBox cmbAlignment;
		private System.Windows.Forms.ComboBox cmbLayer;
		private System.Windows.Forms.TextBox txtGroup;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;

		public D22()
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
            this.cmbLayer = new System.Windows.Forms.ComboBox();
            this.txtGroup = new System.Windows.Forms.TextBox();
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
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(17, 58);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(136, 13);
            this.label3.TabIndex = 6;
            this.label3.Text = "Layer of lines and polylines:";
            // 
            // cmbLayer
            // 
            this.cmbLayer.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbLayer.Location = new System.Drawing.Point(16, 75);
            this.cmbLayer.Name = "cmbLayer";
            this.cmbLayer.Size = new System.Drawing.Size(272, 21);
            this.cmbLayer.TabIndex = 1;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(17, 105);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(96, 13);
            this.label4.TabIndex = 7;
            this.label4.Text = "Sample line group:";
            // 
            // txtGroup
            // 
            this.txtGroup.Location = new System.Drawing.Point(16, 122);
            this.txtGroup.Name = "txtGroup";
            this.txtGroup.Size = new System.Drawing.Size(272, 20);
            this.txtGroup.TabIndex = 2;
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
            this.btnOK.TabIndex = 3;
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
            // D22
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(304, 205);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.txtGroup);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.cmbLayer);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.cmbAlignment);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "D22";
            this.Text = "D22";
            this.Load += new System.EventHandler(this.D22_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.D22_FormClosing);
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion

        /// <summary>
        /// Lists the alignments by name, alignmentIds keeping their ids in the same order, and the
        /// layers that hold lines or polylines in model space, in drawing order.
        /// </summary>
        private void D22_Load(object sender, System.EventArgs e)
        {
            Database db = adsk.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Database;
            tm = db.TransactionManager;
            ts = tm.StartTransaction();
            try
            {
                foreach (ObjectId id in CivilApplication.ActiveDocument.GetAlignmentIds())
                {
                    alignmentIds.Add(id);
                    cmbAlignment.Items.Add(((Alignment)ts.GetObject(id, OpenMode.ForRead)).Name);
                }
                foreach (Entity ent in LinesAndPolylines(db))
                {
                    // Contains keeps each layer once, in the order it first appears; for entities
                    // on layers A, B, A the list is A, B.
                    if (!cmbLayer.Items.Contains(ent.Layer)) cmbLayer.Items.Add(ent.Layer);
                }
                ts.Commit();
            }
            finally
            {
                ts.Dispose();
            }
        }

        /// <summary>
        /// OK closes the dialog with DialogResult OK, and the work runs here, so that a message can
        /// cancel the close and keep the dialog open.
        /// </summary>
        private void D22_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            if (this.DialogResult != DialogResult.OK) return;
            // SelectedIndex is -1 until an item is chosen, and Trim also rejects a group name made
            // only of spaces.
            if (cmbAlignment.SelectedIndex < 0 || cmbLayer.SelectedIndex < 0 || txtGroup.Text.Trim() == "")
            {
                MessageBox.Show(this, "Choose an alignment and a layer, and name the sample line group.", this.Text);
                e.Cancel = true;
                return;
            }

            Database db = adsk.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Database;
            tm = db.TransactionManager;
            ts = tm.StartTransaction();
            try
            {
                ObjectId groupId = SampleLineGroup.Create(txtGroup.Text.Trim(), alignmentIds[cmbAlignment.SelectedIndex]);
                // Counts only entities on the chosen layer, so names run 1, 2, 3 with no gaps:
                // with entities on layers A, B, A and layer A chosen, the sample lines are named 1
                // and 2.
                int number = 0;
                foreach (Entity ent in LinesAndPolylines(db))
                {
                    if (ent.Layer != (string)cmbLayer.SelectedItem) continue;
                    Point2dCollection points = new Point2dCollection();
                    Line line = ent as Line;
                    Polyline pline = ent as Polyline;
                    if (line != null)
                    {
                        // Only X and Y are kept; the Z values of the line's ends are dropped.
                        points.Add(new Point2d(line.StartPoint.X, line.StartPoint.Y));
                        points.Add(new Point2d(line.EndPoint.X, line.EndPoint.Y));
                    }
                    else
                    {
                        // Takes every vertex of the polyline in order as 2D points; bulges are not
                        // read, so an arc segment contributes only its two end vertices.
                        for (int i = 0; i < pline.NumberOfVertices; i++) points.Add(pline.GetPoint2dAt(i));
                    }
                    number++;
                    SampleLine.Create(number.ToString(), groupId, points);
                }
                // If any step throws before this point, finally disposes ts without a Commit,
                // which aborts the transaction.
                ts.Commit();
            }
            finally
            {
                ts.Dispose();
            }
        }

        /// <summary>
        /// The lines and polylines of model space in drawing order, opened in the open transaction ts.
        /// </summary>
        private List<Entity> LinesAndPolylines(Database db)
        {
            List<Entity> found = new List<Entity>();
            BlockTable bt = (BlockTable)ts.GetObject(db.BlockTableId, OpenMode.ForRead);
            BlockTableRecord ms = (BlockTableRecord)ts.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForRead);
            // Entities come out in the order of the model-space record, the same order both
            // handlers walk, which is what keeps the numbering and the layer list consistent.
            foreach (ObjectId id in ms)
            {
                Entity ent = ts.GetObject(id, OpenMode.ForRead) as Entity;
                // Polyline here is the lightweight polyline class; Polyline2d and Polyline3d are
                // separate classes and do not pass this test, and a non-entity cast to null fails
                // it too.
                if (ent is Line || ent is Polyline) found.Add(ent);
            }
            return found;
        }

    }
}
