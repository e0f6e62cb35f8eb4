/*
 * Shows a tree of Civil 3D label types, marks each one by whether the default label style for that
 * type in the active drawing has visible labels, lets the user flip those marks, and writes them
 * back to the same styles. Each node keeps its state in StateImageIndex as 0, 1 or 2, and no other
 * field carries that state between methods. On load the designer texts are replaced from
 * LocalizedStrings, and GetLabelsVisibility then fills the states while every node still holds 0.
 * Clicks on a state image go through CheckNode under a document lock. Apply and OK both walk the
 * tree from the root with SetLabelsVisibility, and Apply then regenerates the drawing through COM.
 */
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.Interop.Common;
using acdb = Autodesk.AutoCAD.DatabaseServices;
using adsk = Autodesk.AutoCAD;
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices.Styles;

namespace C3D_WeltatorNET
{
	/// <summary>
	/// Summary description for LabelControl.
	/// </summary>
	public partial class LabelControl : System.Windows.Forms.Form
	{
		/// <summary>
		/// These values are stored in each node's StateImageIndex. The designer sets 0 on every
		/// node, so every node starts unchecked until GetLabelsVisibility marks it.
		/// </summary>
		const int STATE_UNCHECKED = 0;
		/// <summary>
		/// SetLabelsVisibility turns this value into a write of true. GetLabelsVisibility sets it
		/// on a node whenever the matching default style's visibility reads true.
		/// </summary>
		const int STATE_CHECKED	= 1;
		/// <summary>
		/// Only nodes that have children get this value, from the child counts in
		/// GetLabelsVisibility and CheckNode. CheckNode leaves a mixed node's own state as it is.
		/// SetLabelsVisibility writes nothing for a mixed node except in the geometry point case.
		/// </summary>
		const int STATE_MIXED	= 2;
		Transaction ts = null;
		acdb.TransactionManager tm = null;

		/// <summary>
		/// The container is created in InitializeComponent and released in Dispose. The controls
		/// themselves belong to the form through its Controls collection.
		/// </summary>
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Holds every node of the label tree. The three constants index its state images, and only
		/// a left click on one of those images changes a state.
		/// </summary>
		private ThreeStateTreeView treeView1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		/// <summary>
		/// Because the designer also makes this the form's AcceptButton, pressing Enter performs a
		/// click on it. That runs the same write before the form closes.
		/// </summary>
		private System.Windows.Forms.Button btnOK;
		/// <summary>
		/// The form's CancelButton, so Esc acts like this button. It closes with DialogResult
		/// Cancel and has no Click handler, so nothing is written on that path.
		/// </summary>
		private System.Windows.Forms.Button btnCancel;
		/// <summary>
		/// This button has no DialogResult, so clicking it leaves the form open and the user can
		/// keep changing the tree.
		/// </summary>
		private System.Windows.Forms.Button btnApply;
		/// <summary>
		/// The designer sets this button not visible.
		/// </summary>
		private System.Windows.Forms.Button btnPick;
		/// <summary>
		/// The expand and collapse buttons have no text and show only the icons that
		/// LabelControl_Load assigns.
		/// </summary>
		private System.Windows.Forms.Button btnExpand;
		private System.Windows.Forms.Button btnCollapse;

		/// <summary>
		/// InitializeComponent builds the whole tree with the fixed Name keys that every other
		/// method looks up. The drawing is not read here; that waits for the Load event.
		/// </summary>
		public LabelControl()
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
			// disposing is true when the call comes through Dispose() and false when it comes from
			// the finalizer. In the finalizer case other managed objects must not be touched, so
			// components is skipped.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			// The base call runs in both cases, so the Form can release its own window handle and
			// child controls.
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.TreeNode treeNode1 = new System.Windows.Forms.TreeNode("Points");
            System.Windows.Forms.TreeNode treeNode2 = new System.Windows.Forms.TreeNode("Contour");
            System.Windows.Forms.TreeNode treeNode3 = new System.Windows.Forms.TreeNode("Slope");
            System.Windows.Forms.TreeNode treeNode4 = new System.Windows.Forms.TreeNode("Spot Elevation");
            System.Windows.Forms.TreeNode treeNode5 = new System.Windows.Forms.TreeNode("Watershed");
            System.Windows.Forms.TreeNode treeNode6 = new System.Windows.Forms.TreeNode("Surfaces", new System.Windows.Forms.TreeNode[] {
            treeNode2,
            treeNode3,
            treeNode4,
            treeNode5});
            System.Windows.Forms.TreeNode treeNode7 = new System.Windows.Forms.TreeNode("Area");
            System.Windows.Forms.TreeNode treeNode8 = new System.Windows.Forms.TreeNode("Line");
            System.Windows.Forms.TreeNode treeNode9 = new System.Windows.Forms.TreeNode("Curve");
            System.Windows.Forms.TreeNode treeNode10 = new System.Windows.Forms.TreeNode("Parcels", new System.Windows.Forms.TreeNode[] {
            treeNode7,
            treeNode8,
            treeNode9});
            System.Windows.Forms.TreeNode treeNode11 = new System.Windows.Forms.TreeNode("Minor Station");
            System.Windows.Forms.TreeNode treeNode12 = new System.Windows.Forms.TreeNode("Major Station");
            System.Windows.Forms.TreeNode treeNode13 = new System.Windows.Forms.TreeNode("Station Offset");
            System.Windows.Forms.TreeNode treeNode14 = new System.Windows.Forms.TreeNode("Line");
            System.Windows.Forms.TreeNode treeNode15 = new System.Windows.Forms.TreeNode("Curve");
            System.Windows.Forms.TreeNode treeNode16 = new System.Windows.Forms.TreeNode("Spiral");
            System.Windows.Forms.TreeNode treeNode17 = new System.Windows.Forms.TreeNode("Tangent Intersection");
            System.Windows.Forms.TreeNode treeNode18 = new System.Windows.Forms.TreeNode("Geometry Point");
            System.Windows.Forms.TreeNode treeNode19 = new System.Windows.Forms.TreeNode("Alignment", new System.Windows.Forms.TreeNode[] {
            treeNode11,
            treeNode12,
            treeNode13,
            treeNode14,
            treeNode15,
            treeNode16,
            treeNode17,
            treeNode18});
            System.Windows.Forms.TreeNode treeNode20 = new System.Windows.Forms.TreeNode("Minor Station");
            System.Windows.Forms.TreeNode treeNode21 = new System.Windows.Forms.TreeNode("Major Station");
            System.Windows.Forms.TreeNode treeNode22 = new System.Windows.Forms.TreeNode("Grade Break");
            System.Windows.Forms.TreeNode treeNode23 = new System.Windows.Forms.TreeNode("Line");
            System.Windows.Forms.TreeNode treeNode24 = new System.Windows.Forms.TreeNode("Curve");
            System.Windows.Forms.TreeNode treeNode25 = new System.Windows.Forms.TreeNode("Profiles", new System.Windows.Forms.TreeNode[] {
            treeNode20,
            treeNode21,
            treeNode22,
            treeNode23,
            treeNode24});
            System.Windows.Forms.TreeNode treeNode26 = new System.Windows.Forms.TreeNode("Station Elevation");
            System.Windows.Forms.TreeNode treeNode27 = new System.Windows.Forms.TreeNode("Depth");
            System.Windows.Forms.TreeNode treeNode28 = new System.Windows.Forms.TreeNode("Profile Views", new System.Windows.Forms.TreeNode[] {
            treeNode26,
            treeNode27});
            System.Windows.Forms.TreeNode treeNode29 = new System.Windows.Forms.TreeNode("Sample Lines");
            System.Windows.Forms.TreeNode treeNode30 = new System.Windows.Forms.TreeNode("Major Offset");
            System.Windows.Forms.TreeNode treeNode31 = new System.Windows.Forms.TreeNode("Minor Offset");
            System.Windows.Forms.TreeNode treeNode32 = new System.Windows.Forms.TreeNode("Grade Break");
            System.Windows.Forms.TreeNode treeNode33 = new System.Windows.Forms.TreeNode("Segment");
            System.Windows.Forms.TreeNode treeNode34 = new System.Windows.Forms.TreeNode("Sections", new System.Windows.Forms.TreeNode[] {
            treeNode30,
            treeNode31,
            treeNode32,
            treeNode33});
            System.Windows.Forms.TreeNode treeNode35 = new System.Windows.Forms.TreeNode("Offset Elevation");
            System.Windows.Forms.TreeNode treeNode36 = new System.Windows.Forms.TreeNode("Grade");
            System.Windows.Forms.TreeNode treeNode37 = new System.Windows.Forms.TreeNode("Section Views", new System.Windows.Forms.TreeNode[] {
            treeNode35,
            treeNode36});
            System.Windows.Forms.TreeNode treeNode38 = new System.Windows.Forms.TreeNode("Plan Profile");
            System.Windows.Forms.TreeNode treeNode39 = new System.Windows.Forms.TreeNode("Crossing Section");
            System.Windows.Forms.TreeNode treeNode40 = new System.Windows.Forms.TreeNode("Pipes", new System.Windows.Forms.TreeNode[] {
            treeNode38,
            treeNode39});
            System.Windows.Forms.TreeNode treeNode41 = new System.Windows.Forms.TreeNode("Structures");
            System.Windows.Forms.TreeNode treeNode42 = new System.Windows.Forms.TreeNode("Intersections");
            System.Windows.Forms.TreeNode treeNode43 = new System.Windows.Forms.TreeNode("View Frames");
            System.Windows.Forms.TreeNode treeNode44 = new System.Windows.Forms.TreeNode("Match Line Left");
            System.Windows.Forms.TreeNode treeNode45 = new System.Windows.Forms.TreeNode("Match Line Right");
            System.Windows.Forms.TreeNode treeNode46 = new System.Windows.Forms.TreeNode("Match Lines", new System.Windows.Forms.TreeNode[] {
            treeNode44,
            treeNode45});
            System.Windows.Forms.TreeNode treeNode47 = new System.Windows.Forms.TreeNode("All labels", new System.Windows.Forms.TreeNode[] {
            treeNode1,
            treeNode6,
            treeNode10,
            treeNode19,
            treeNode25,
            treeNode28,
            treeNode29,
            treeNode34,
            treeNode37,
            treeNode40,
            treeNode41,
            treeNode42,
            treeNode43,
            treeNode46});
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnApply = new System.Windows.Forms.Button();
            this.btnPick = new System.Windows.Forms.Button();
            this.btnExpand = new System.Windows.Forms.Button();
            this.btnCollapse = new System.Windows.Forms.Button();
            this.treeView1 = new C3D_WeltatorNET.ThreeStateTreeView();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(17, 11);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(140, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Select label types to display:";
            // 
            // label2
            // 
            this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.label2.Location = new System.Drawing.Point(2, 456);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(300, 2);
            this.label2.TabIndex = 2;
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(72, 469);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(72, 24);
            this.btnOK.TabIndex = 3;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(144, 469);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(72, 24);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnApply
            // 
            this.btnApply.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnApply.Location = new System.Drawing.Point(216, 469);
            this.btnApply.Name = "btnApply";
            this.btnApply.Size = new System.Drawing.Size(72, 24);
            this.btnApply.TabIndex = 3;
            this.btnApply.Text = "Apply";
            this.btnApply.UseVisualStyleBackColor = true;
            this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
            // 
            // btnPick
            // 
            this.btnPick.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btnPick.Location = new System.Drawing.Point(16, 408);
            this.btnPick.Name = "btnPick";
            this.btnPick.Size = new System.Drawing.Size(272, 24);
            this.btnPick.TabIndex = 3;
            this.btnPick.Text = "Pick in Drawing...";
            this.btnPick.UseVisualStyleBackColor = true;
            this.btnPick.Visible = false;
            this.btnPick.Click += new System.EventHandler(this.btnPick_Click);
            // 
            // btnExpand
            // 
            this.btnExpand.Location = new System.Drawing.Point(24, 29);
            this.btnExpand.Name = "btnExpand";
            this.btnExpand.Size = new System.Drawing.Size(24, 24);
            this.btnExpand.TabIndex = 3;
            this.btnExpand.UseVisualStyleBackColor = true;
            this.btnExpand.Click += new System.EventHandler(this.btnExpand_Click);
            // 
            // btnCollapse
            // 
            this.btnCollapse.Location = new System.Drawing.Point(48, 29);
            this.btnCollapse.Name = "btnCollapse";
            this.btnCollapse.Size = new System.Drawing.Size(24, 24);
            this.btnCollapse.TabIndex = 3;
            this.btnCollapse.UseVisualStyleBackColor = true;
            this.btnCollapse.Click += new System.EventHandler(this.btnCollapse_Click);
            // 
            // treeView1
            // 
            this.treeView1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.treeView1.Location = new System.Drawing.Point(16, 56);
            this.treeView1.Name = "treeView1";
            treeNode1.Name = "PointsNode";
            treeNode1.StateImageIndex = 0;
            treeNode1.Text = "Points";
            treeNode2.Name = "ContourNode";
            treeNode2.StateImageIndex = 0;
            treeNode2.Text = "Contour";
            treeNode3.Name = "SlopeNode";
            treeNode3.StateImageIndex = 0;
            treeNode3.Text = "Slope";
            treeNode4.Name = "SpotElevationNode";
            treeNode4.StateImageIndex = 0;
            treeNode4.Text = "Spot Elevation";
            treeNode5.Name = "WatershedNode";
            treeNode5.StateImageIndex = 0;
            treeNode5.Text = "Watershed";
            treeNode6.Name = "SurfacesNode";
            treeNode6.StateImageIndex = 0;
            treeNode6.Text = "Surfaces";
            treeNode7.Name = "AreaNode";
            treeNode7.StateImageIndex = 0;
            treeNode7.Text = "Area";
            treeNode8.Name = "LineNode";
            treeNode8.StateImageIndex = 0;
            treeNode8.Text = "Line";
            treeNode9.Name = "CurveNode";
            treeNode9.StateImageIndex = 0;
            treeNode9.Text = "Curve";
            treeNode10.Name = "ParcelsNode";
            treeNode10.StateImageIndex = 0;
            treeNode10.Text = "Parcels";
            treeNode11.Name = "MinorStationNode";
            treeNode11.StateImageIndex = 0;
            treeNode11.Text = "Minor Station";
            treeNode12.Name = "MajorStationNode";
            treeNode12.StateImageIndex = 0;
            treeNode12.Text = "Major Station";
            treeNode13.Name = "StationOffsetNode";
            treeNode13.StateImageIndex = 0;
            treeNode13.Text = "Station Offset";
            treeNode14.Name = "LineNode";
            treeNode14.StateImageIndex = 0;
            treeNode14.Text = "Line";
            treeNode15.Name = "CurveNode";
            treeNode15.StateImageIndex = 0;
            treeNode15.Text = "Curve";
            treeNode16.Name = "SpiralNode";
            treeNode16.StateImageIndex = 0;
            treeNode16.Text = "Spiral";
            treeNode17.Name = "TangentIntersectionNode";
            treeNode17.StateImageIndex = 0;
            treeNode17.Text = "Tangent Intersection";
            treeNode19.Name = "AlignmentsNode";
            treeNode19.StateImageIndex = 0;
            treeNode19.Text = "Alignment";
            treeNode20.Name = "MinorStationNode";
            treeNode20.StateImageIndex = 0;
            treeNode20.Text = "Minor Station";
            treeNode21.Name = "MajorStationNode";
            treeNode21.StateImageIndex = 0;
            treeNode21.Text = "Major Station";
            treeNode22.Name = "GradeBreakNode";
            treeNode22.StateImageIndex = 0;
            treeNode22.Text = "Grade Break";
            treeNode23.Name = "LineNode";
            treeNode23.StateImageIndex = 0;
            treeNode23.Text = "Line";
            treeNode24.Name = "CurveNode";
            treeNode24.StateImageIndex = 0;
            treeNode24.Text = "Curve";
            treeNode25.Name = "ProfilesNode";
            treeNode25.StateImageIndex = 0;
            treeNode25.Text = "Profiles";
            treeNode26.Name = "StationElevationNode";
            treeNode26.StateImageIndex = 0;
            treeNode26.Text = "Station Elevation";
            treeNode27.Name = "DepthNode";
            treeNode27.StateImageIndex = 0;
            treeNode27.Text = "Depth";
            treeNode28.Name = "ProfileViewsNode";
            treeNode28.StateImageIndex = 0;
            treeNode28.Text = "Profile Views";
            treeNode29.Name = "SampleLinesNode";
            treeNode29.StateImageIndex = 0;
            treeNode29.Text = "Sample Lines";
            treeNode30.Name = "MajorOffsetNode";
            treeNode30.StateImageIndex = 0;
            treeNode30.Text = "Major Offset";
            treeNode31.Name = "MinorOffsetNode";
            treeNode31.StateImageIndex = 0;
            treeNode31.Text = "Minor Offset";
            treeNode32.Name = "GradeBreakNode";
            treeNode32.StateImageIndex = 0;
            treeNode32.Text = "Grade Break";
            treeNode33.Name = "SegmentNode";
            treeNode33.StateImageIndex = 0;
            treeNode33.Text = "Segment";
            treeNode34.Name = "SectionsNode";
            treeNode34.StateImageIndex = 0;
            treeNode34.Text = "Sections";
            treeNode35.Name = "OffsetElevationNode";
            treeNode35.StateImageIndex = 0;
            treeNode35.Text = "Offset Elevation";
            treeNode36.Name = "GradeNode";
            treeNode36.StateImageIndex = 0;
            treeNode36.Text = "Grade";
            treeNode37.Name = "SectionViewsNode";
            treeNode37.StateImageIndex = 0;
            treeNode37.Text = "Section Views";
            treeNode38.Name = "PlanProfileNode";
            treeNode38.StateImageIndex = 0;
            treeNode38.Text = "Plan Profile";
            treeNode39.Name = "CrossingSectionNode";
            treeNode39.StateImageIndex = 0;
            treeNode39.Text = "Crossing Section";
            treeNode40.Name = "PipesNode";
            treeNode40.StateImageIndex = 0;
            treeNode40.Text = "Pipes";
            treeNode41.Name = "StructuresNode";
            treeNode41.StateImageIndex = 0;
            treeNode41.Text = "Structures";
            treeNode42.Name = "IntersectionsNode";
            treeNode42.StateImageIndex = 0;
            treeNode42.Text = "Intersections";
            treeNode43.Name = "ViewFramesNode";
            treeNode43.StateImageIndex = 0;
            treeNode43.Text = "View Frames";
            treeNode44.Name = "MatchLineLeftNode";
            treeNode44.StateImageIndex = 0;
            treeNode44.Text = "Match Line Left";
            treeNode45.Name = "MatchLineRightNode";
            treeNode45.StateImageIndex = 0;
            treeNode45.Text = "Match Line Right";
            treeNode46.Name = "MatchLinesNode";
            treeNode46.StateImageIndex = 0;
            treeNode46.Text = "Match Lines";
            treeNode47.Name = "Node0";
            treeNode47.StateImageIndex = 0;
            treeNode47.Text = "All labels";
            treeNode18.Name = "GeometryPointNode";
            treeNode18.StateImageIndex = 0;
            treeNode18.Text = "Geometry Point";
            this.treeView1.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
            treeNode47});
            this.treeView1.Size = new System.Drawing.Size(272, 344);
            this.treeView1.TabIndex = 0;
            this.treeView1.MouseClick += new System.Windows.Forms.MouseEventHandler(this.treeView1_MouseClick);
            // 
            // LabelControl
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(304, 506);
            this.Controls.Add(this.btnApply);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnPick);
            this.Controls.Add(this.btnCollapse);
            this.Controls.Add(this.btnExpand);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.treeView1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.MinimumSize = new System.Drawing.Size(255, 255);
            this.Name = "LabelControl";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.Text = "LabelControl";
            this.Load += new System.EventHandler(this.LabelControl_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion

        /// <summary>
        /// Sets the button images, replaces the node texts, reads the current states from the
        /// drawing and opens the root.
        /// </summary>
        private void LabelControl_Load(object sender, System.EventArgs e)
        {
            // The 16 by 16 size picks that image size from the icon resource, and ToBitmap gives
            // the Image that Button.Image takes. The expand and collapse buttons have no text, so
            // these images are all they show.
            System.Drawing.Icon icNew = new System.Drawing.Icon(Properties.Resources.ExpandTree,16,16);
            btnExpand.Image = icNew.ToBitmap();
            icNew = new System.Drawing.Icon(Properties.Resources.CollapseTree,16,16);
            btnCollapse.Image = icNew.ToBitmap();

            // The root is found by its designer Name "Node0", not by its text. No line below
            // replaces the root's text, so it keeps the text the designer gives it.
            System.Windows.Forms.TreeNode tn = treeView1.Nodes["Node0"];
 
            // Every node is found by its Name key, not by its text, and the designer texts are
            // replaced here from LocalizedStrings. A name lookup that finds no node returns null,
            // so renaming a node in the designer makes the matching line throw.
            tn.Nodes["PointsNode"].Text = LocalizedStrings.PointsNode;
            // Each line starts again from the root and goes down by key. The string indexer of a
            // TreeNodeCollection searches only that one collection and not deeper levels. That is
            // why every leaf is reached through its own parent.
            tn.Nodes["SurfacesNode"].Text = LocalizedStrings.SurfacesNode;
            tn.Nodes["SurfacesNode"].Nodes["ContourNode"].Text = LocalizedStrings.ContourNode;
            tn.Nodes["SurfacesNode"].Nodes["SlopeNode"].Text = LocalizedStrings.SlopeNode;
            tn.Nodes["SurfacesNode"].Nodes["SpotElevationNode"].Text = LocalizedStrings.SpotElevationNode;
            tn.Nodes["SurfacesNode"].Nodes["WatershedNode"].Text = LocalizedStrings.WatershedNode;
            tn.Nodes["ParcelsNode"].Text = LocalizedStrings.ParcelsNode;
            tn.Nodes["ParcelsNode"].Nodes["AreaNode"].Text = LocalizedStrings.AreaNode;
            // "LineNode" is also the key of leaves under Alignment and Profiles. Because the
            // lookup goes through the Parcels node's own Nodes, only the Parcels line leaf is
            // renamed here.
            tn.Nodes["ParcelsNode"].Nodes["LineNode"].Text = LocalizedStrings.LineNode;
            tn.Nodes["ParcelsNode"].Nodes["CurveNode"].Text = LocalizedStrings.CurveNode;
            // The key is "AlignmentsNode", while the designer text is "Alignment". Only the key
            // matters for the lookup, so the text can change freely.
            tn.Nodes["AlignmentsNode"].Text = LocalizedStrings.AlignmentsNode;
            tn.Nodes["AlignmentsNode"].Nodes["MajorStationNode"].Text = LocalizedStrings.MajorStationNode;
            tn.Nodes["AlignmentsNode"].Nodes["MinorStationNode"].Text = LocalizedStrings.MinorStationNode;
            tn.Nodes["AlignmentsNode"].Nodes["StationOffsetNode"].Text = LocalizedStrings.StationOffsetNode;
            // Same key as the Parcels line leaf, but looked up under the Alignment node, so this
            // renames a different node.
            tn.Nodes["AlignmentsNode"].Nodes["LineNode"].Text = LocalizedStrings.LineNode;
            tn.Nodes["AlignmentsNode"].Nodes["CurveNode"].Text = LocalizedStrings.CurveNode;
            tn.Nodes["AlignmentsNode"].Nodes["SpiralNode"].Text = LocalizedStrings.SpiralNode;
            tn.Nodes["AlignmentsNode"].Nodes["TangentIntersectionNode"].Text = LocalizedStrings.TangentIntersectionNode;
            // The designer assigns this node's Name last, after the root, but it is still built as
            // a child of the Alignment node, so the lookup under that node finds it.
            tn.Nodes["AlignmentsNode"].Nodes["GeometryPointNode"].Text = LocalizedStrings.GeometryPointNode;
            tn.Nodes["ProfilesNode"].Text = LocalizedStrings.ProfilesNode;
            tn.Nodes["ProfilesNode"].Nodes["MinorStationNode"].Text = LocalizedStrings.MinorStationNode;
            tn.Nodes["ProfilesNode"].Nodes["MajorStationNode"].Text = LocalizedStrings.MajorStationNode;
            // "GradeBreakNode" is also a key under Sections. Each of the two is renamed through
            // its own parent.
            tn.Nodes["ProfilesNode"].Nodes["GradeBreakNode"].Text = LocalizedStrings.GradeBreakNode;
            tn.Nodes["ProfilesNode"].Nodes["LineNode"].Text = LocalizedStrings.LineNode;
            tn.Nodes["ProfilesNode"].Nodes["CurveNode"].Text = LocalizedStrings.CurveNode;
            tn.Nodes["ProfileViewsNode"].Text = LocalizedStrings.ProfileViewsNode;
            tn.Nodes["ProfileViewsNode"].Nodes["StationElevationNode"].Text = LocalizedStrings.StationElevationNode;
            tn.Nodes["ProfileViewsNode"].Nodes["DepthNode"].Text = LocalizedStrings.DepthNode;
            tn.Nodes["SampleLinesNode"].Text = LocalizedStrings.SampleLinesNode;
            // Sections has four leaves in the designer. SegmentNode has no line in this list, so
            // it keeps the designer text "Segment".
            tn.Nodes["SectionsNode"].Text = LocalizedStrings.SectionsNode;
            tn.Nodes["SectionsNode"].Nodes["MajorOffsetNode"].Text = LocalizedStrings.MajorOffsetNode;
            tn.Nodes["SectionsNode"].Nodes["MinorOffsetNode"].Text = LocalizedStrings.MinorOffsetNode;
            tn.Nodes["SectionsNode"].Nodes["GradeBreakNode"].Text = LocalizedStrings.GradeBreakNode;
            tn.Nodes["SectionViewsNode"].Text = LocalizedStrings.SectionViewsNode;
            tn.Nodes["SectionViewsNode"].Nodes["OffsetElevationNode"].Text = LocalizedStrings.OffsetElevationNode;
            tn.Nodes["SectionViewsNode"].Nodes["GradeNode"].Text = LocalizedStrings.GradeNode;
            tn.Nodes["PipesNode"].Text = LocalizedStrings.PipesNode;
            tn.Nodes["PipesNode"].Nodes["PlanProfileNode"].Text = LocalizedStrings.PlanProfileNode;
            // The leaf with key CrossingSectionNode is the one that SetLabelsVisibility writes to
            // the pipe cross-section style collection.
            tn.Nodes["PipesNode"].Nodes["CrossingSectionNode"].Text = LocalizedStrings.CrossingSectionNode;
            // Structures, Intersections and View Frames have no children, so each of them needs
            // only its own text replaced.
            tn.Nodes["StructuresNode"].Text = LocalizedStrings.StructuresNode;
            tn.Nodes["IntersectionsNode"].Text = LocalizedStrings.IntersectionsNode;
            tn.Nodes["ViewFramesNode"].Text = LocalizedStrings.ViewFramesNode;
            // The two match line leaves are renamed through the Match Lines node, just like the
            // other groups.
            tn.Nodes["MatchLinesNode"].Text = LocalizedStrings.MatchLinesNode;
            tn.Nodes["MatchLinesNode"].Nodes["MatchLineLeftNode"].Text = LocalizedStrings.MatchLineLeftNode;
            tn.Nodes["MatchLinesNode"].Nodes["MatchLineRightNode"].Text = LocalizedStrings.MatchLineRightNode;


 
            // Fills the states from the drawing once, when the form loads, while every node still
            // holds the designer's 0.
            GetLabelsVisibility(treeView1.Nodes["Node0"]);

            // Only the root is expanded, so the categories show and their leaves stay folded.
            treeView1.Nodes["Node0"].Expand();
        }

        /// <summary>
        /// This is the only path in the form that changes a node's state after load.
        /// </summary>
        private void treeView1_MouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {

            // Right and middle clicks fail this test and do nothing.
            if (e.Button == MouseButtons.Left)

            {

                // HitTest takes the client point of the click and returns the node under it
                // together with which part of that node was hit.
                TreeViewHitTestInfo hitInfo = treeView1.HitTest(e.Location);

                // A click on empty space below the last node returns no node, and the handler
                // stops here.
                if (hitInfo.Node != null)

                {
                    // Only a left click that lands on a node's state image gets past this test.
                    // Clicks on the text or on the expand glyph are ignored.
                    if (hitInfo.Location == TreeViewHitTestLocations.StateImage)
                    {
                        // The lock belongs to the document that is active at the moment of the
                        // click. The using block releases it when CheckNode returns or throws.
                        // CheckNode itself changes only the tree, and the drawing is written later
                        // by Apply or OK.
                        Document doc = adsk.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
                        using (doc.LockDocument())
                        {
                            // Only the clicked node and its direct children are updated. The
                            // parent and the root above the clicked node are not recalculated by
                            // this call.
                            CheckNode(hitInfo.Node);
                        }
                    }
                }

            }

        }

        /// <summary>
        /// Reads the visibility of each type's default label style from the active Civil document
        /// into the tree. It only ever sets STATE_CHECKED and never writes STATE_UNCHECKED. It
        /// therefore depends on every node starting at 0, as the designer leaves it. Running it
        /// again on a tree the user has already changed would keep earlier checks that the drawing
        /// no longer has.
        /// </summary>
        private void GetLabelsVisibility(TreeNode node)
        {
            // The key here is the bare name. SetLabelsVisibility instead puts the parent name in
            // front, because it must tell repeated leaf names apart.
            string nodeName = node.Name;
            // count is local to each call, so a category's tally never reaches the recursive calls
            // for its children. The root's tally is rebuilt from scratch further down.
            int count = 0;

            // The switch uses the bare node name. That works because the category names under the
            // root are unique. Repeated leaf names are reached only through the Nodes collection
            // of their own parent.
            switch(nodeName)
            {
                // Points, Sample Lines, Structures, Intersections and View Frames are the
                // single-type nodes. Each of them reads one default style and sets only its own
                // state.
                case "PointsNode":
                    // Single-type nodes read one style collection and have no children, so their
                    // state is set only here.
                    if (CivilApplication.ActiveDocument.Styles.LabelStyles.PointLabelStyles.DefaultLabelStyle.Label.Visibility.Value) node.StateImageIndex = STATE_CHECKED;
                    break;
                case "SurfacesNode":
                    // Each visible style marks its leaf checked and adds one to count. The block
                    // after the switch turns that count into the group's state.
                    if (CivilApplication.ActiveDocument.Styles.LabelStyles.SurfaceLabelStyles.ContourLabelStyles.DefaultLabelStyle.Label.Visibility.Value)
                    {
                        node.Nodes["ContourNode"].StateImageIndex = STATE_CHECKED;
                        count++;
                    }
                    if (CivilApplication.ActiveDocument.Styles.LabelStyles.SurfaceLabelStyles.SlopeLabelStyles.DefaultLabelStyle.Label.Visibility.Value)
                    {
                        node.Nodes["SlopeNode"].StateImageIndex = STATE_CHECKED;
                        count++;
                    }
                    if (CivilApplication.ActiveDocument.Styles.LabelStyles.SurfaceLabelStyles.SpotElevationLabelStyles.DefaultLabelStyle.Label.Visibility.Value)
                    {
                        node.Nodes["SpotElevationNode"].StateImageIndex = STATE_CHECKED;
                        count++;
                    }
                    if (CivilApplication.ActiveDocument.Styles.LabelStyles.SurfaceLabelStyles.WatershedLabelStyles.DefaultLabelStyle.Label.Visibility.Value)
                    {
                        node.Nodes["WatershedNode"].StateImageIndex = STATE_CHECKED;
                        count++;
                    }
                    break;
                // Parcels has three leaves. For example, area and line visible but curve hidden
                // gives count 2 of 3, and the block after the switch marks Parcels mixed.
                case "ParcelsNode":
                    count = 0;
                    if (CivilApplication.ActiveDocument.Styles.LabelStyles.ParcelLabelStyles.AreaLabelStyles.DefaultLabelStyle.Label.Visibility.Value)
                    {
                        node.Nodes["AreaNode"].StateImageIndex = STATE_CHECKED;
                        count++;
                    }
                    if (CivilApplication.ActiveDocument.Styles.LabelStyles.ParcelLabelStyles.LineLabelStyles.DefaultLabelStyle.Label.Visibility.Value)
                    {
                        node.Nodes["LineNode"].StateImageIndex = STATE_CHECKED;
                        count++;
                    }
                    if (CivilApplication.ActiveDocument.Styles.LabelStyles.ParcelLabelStyles.CurveLabelStyles.DefaultLabelStyle.Label.Visibility.Value)
                    {
                        node.Nodes["CurveNode"].StateImageIndex = STATE_CHECKED;
                        count++;
                    }
                    break;              
                // Alignment has eight leaves, one read per leaf. All eight visible gives count 8,
                // which equals Nodes.Count, so the node becomes checked. Seven visible gives
                // mixed.
                case "AlignmentsNode":
                    if (CivilApplication.ActiveDocument.Styles.LabelStyles.AlignmentLabelStyles.MinorStationLabelStyles.DefaultLabelStyle.Label.Visibility.Value)
                    {
                        node.Nodes["MinorStationNode"].StateImageIndex = STATE_CHECKED;
                        count++;
                    }
                    if (CivilApplication.ActiveDocument.Styles.LabelStyles.AlignmentLabelStyles.MajorStationLabelStyles.DefaultLabelStyle.Label.Visibility.Value)
                    {
                        node.Nodes["MajorStationNode"].StateImageIndex = STATE_CHECKED;
                        count++;
                    }
                    if (CivilApplication.ActiveDocument.Styles.LabelStyles.AlignmentLabelStyles.StationOffsetLabelStyles.DefaultLabelStyle.Label.Visibility.Value)
                    {
                        node.Nodes["StationOffsetNode"].StateImageIndex = STATE_CHECKED;
                        count++;
                    }
                    if (CivilApplication.ActiveDocument.Styles.LabelStyles.AlignmentLabelStyles.LineLabelStyles.DefaultLabelStyle.Label.Visibility.Value)
                    {
                        node.Nodes["LineNode"].StateImageIndex = STATE_CHECKED;
                        count++;
                    }
                    if (CivilApplication.ActiveDocument.Styles.LabelStyles.AlignmentLabelStyles.CurveLabelStyles.DefaultLabelStyle.Label.Visibility.Value)
                    {
                        node.Nodes["CurveNode"].StateImageIndex = STATE_CHECKED;
                        count++;
                    }
                    if (CivilApplication.ActiveDocument.Styles.LabelStyles.AlignmentLabelStyles.SpiralLabelStyles.DefaultLabelStyle.Label.Visibility.Value)
                    {
                        node.Nodes["SpiralNode"].StateImageIndex = STATE_CHECKED;
                        count++;
                    }
                    if (CivilApplication.ActiveDocument.Styles.LabelStyles.AlignmentLabelStyles.TangentIntersectionLabelStyles.DefaultLabelStyle.Label.Visibility.Value)
                    {
                        node.Nodes["TangentIntersectionNode"].StateImageIndex = STATE_CHECKED;
                        count++;
                    }
                    if (CivilApplication.ActiveDocument.Styles.LabelStyles.AlignmentLabelStyles.GeometryPointLabelStyles.DefaultLabelStyle.Label.Visibility.Value)
                    {
                        node.Nodes["GeometryPointNode"].StateImageIndex = STATE_CHECKED;
                        count++;
                    }
                    break;             
                // Profiles has five leaves. Its repeated names, such as LineNode and CurveNode,
                // resolve through this node's own Nodes, so the Alignment and Parcels leaves with
                // the same names are untouched.
                case "ProfilesNode":
                    if (CivilApplication.ActiveDocument.Styles.LabelStyles.ProfileLabelStyles.MinorStationLabelStyles.DefaultLabelStyle.Label.Visibility.Value)
                    {
                        node.Nodes["MinorStationNode"].StateImageIndex = STATE_CHECKED;
                        count++;
                    }
                    if (CivilApplication.ActiveDocument.Styles.LabelStyles.ProfileLabelStyles.MajorStationLabelStyles.DefaultLabelStyle.Label.Visibility.Value)
                    {
                        node.Nodes["MajorStationNode"].StateImageIndex = STATE_CHECKED;
                        count++;
                    }
                    if (CivilApplication.ActiveDocument.Styles.LabelStyles.ProfileLabelStyles.GradeBreakLabelStyles.DefaultLabelStyle.Label.Visibility.Value)
                    {
                        node.Nodes["GradeBreakNode"].StateImageIndex = STATE_CHECKED;
                        count++;
                    }
                    if (CivilApplication.ActiveDocument.Styles.LabelStyles.ProfileLabelStyles.LineLabelStyles.DefaultLabelStyle.Label.Visibility.Value)
                    {
                        node.Nodes["LineNode"].StateImageIndex = STATE_CHECKED;
                        count++;
                    }
                    if (CivilApplication.ActiveDocument.Styles.LabelStyles.ProfileLabelStyles.CurveLabelStyles.DefaultLabelStyle.Label.Visibility.Value)
                    {
                        node.Nodes["CurveNode"].StateImageIndex = STATE_CHECKED;
                        count++;
                    }
                    break;
                // Profile Views has two leaves. One of two visible gives mixed.
                case "ProfileViewsNode":
                    if (CivilApplication.ActiveDocument.Styles.LabelStyles.ProfileViewLabelStyles.StationElevationLabelStyles.DefaultLabelStyle.Label.Visibility.Value)
                    {
                        node.Nodes["StationElevationNode"].StateImageIndex = STATE_CHECKED;
                        count++;
                    }
                    if (CivilApplication.ActiveDocument.Styles.LabelStyles.ProfileViewLabelStyles.DepthLabelStyles.DefaultLabelStyle.Label.Visibility.Value)
                    {
                        node.Nodes["DepthNode"].StateImageIndex = STATE_CHECKED;
                        count++;
                    }
                    break;
                // Sample Lines has no children, so the group block after the switch skips it and
                // this line alone sets its state.
                case "SampleLinesNode":
                    if (CivilApplication.ActiveDocument.Styles.LabelStyles.SampleLineLabelStyles.DefaultLabelStyle.Label.Visibility.Value) node.StateImageIndex = STATE_CHECKED;
                    break;
                // Sections has four leaves. For example, major and minor offset visible gives
                // count 2 of 4 and a mixed Sections node.
                case "SectionsNode":
                    if (CivilApplication.ActiveDocument.Styles.LabelStyles.SectionLabelStyles.MajorOffsetLabelStyles.DefaultLabelStyle.Label.Visibility.Value)
                    {
                        node.Nodes["MajorOffsetNode"].StateImageIndex = STATE_CHECKED;
                        count++;
                    }
                    if (CivilApplication.ActiveDocument.Styles.LabelStyles.SectionLabelStyles.MinorOffsetLabelStyles.DefaultLabelStyle.Label.Visibility.Value)
                    {
                        node.Nodes["MinorOffsetNode"].StateImageIndex = STATE_CHECKED;
                        count++;
                    }
                    if (CivilApplication.ActiveDocument.Styles.LabelStyles.SectionLabelStyles.GradeBreakLabelStyles.DefaultLabelStyle.Label.Visibility.Value)
                    {
                        node.Nodes["GradeBreakNode"].StateImageIndex = STATE_CHECKED;
                        count++;
                    }
                    if (CivilApplication.ActiveDocument.Styles.LabelStyles.SectionLabelStyles.SegmentLabelStyles.DefaultLabelStyle.Label.Visibility.Value)
                    {
                        node.Nodes["SegmentNode"].StateImageIndex = STATE_CHECKED;
                        count++;
                    }
                    break;
                // Section Views has two leaves, read from the offset elevation and grade style
                // collections.
                case "SectionViewsNode":
                    if (CivilApplication.ActiveDocument.Styles.LabelStyles.SectionViewLabelStyles.OffsetElevationLabelStyles.DefaultLabelStyle.Label.Visibility.Value)
                    {
                        node.Nodes["OffsetElevationNode"].StateImageIndex = STATE_CHECKED;
                        count++;
                    }
                    if (CivilApplication.ActiveDocument.Styles.LabelStyles.SectionViewLabelStyles.GradeLabelStyles.DefaultLabelStyle.Label.Visibility.Value)
                    {
                        node.Nodes["GradeNode"].StateImageIndex = STATE_CHECKED;
                        count++;
                    }
                    break;
                // The leaf with key CrossingSectionNode is read from CrossSectionLabelStyles,
                // which is the collection SetLabelsVisibility writes back to.
                case "PipesNode":
                    if (CivilApplication.ActiveDocument.Styles.LabelStyles.PipeLabelStyles.PlanProfileLabelStyles.DefaultLabelStyle.Label.Visibility.Value)
                    {
                        node.Nodes["PlanProfileNode"].StateImageIndex = STATE_CHECKED;
                        count++;
                    }
                    if (CivilApplication.ActiveDocument.Styles.LabelStyles.PipeLabelStyles.CrossSectionLabelStyles.DefaultLabelStyle.Label.Visibility.Value)
                    {
                        node.Nodes["CrossingSectionNode"].StateImageIndex = STATE_CHECKED;
                        count++;
                    }
                    break; 
                // Structures has no children, so its state comes only from this one read.
                case "StructuresNode":
                    if (CivilApplication.ActiveDocument.Styles.LabelStyles.StructureLabelStyles.DefaultLabelStyle.Label.Visibility.Value) node.StateImageIndex = STATE_CHECKED;
                    break;
                case "IntersectionsNode":
                    if (CivilApplication.ActiveDocument.Styles.LabelStyles.IntersectionLabelStyles.DefaultLabelStyle.Label.Visibility.Value) node.StateImageIndex = STATE_CHECKED;
                    break;
                case "ViewFramesNode":
                    if (CivilApplication.ActiveDocument.Styles.LabelStyles.ViewFrameLabelStyles.DefaultLabelStyle.Label.Visibility.Value) node.StateImageIndex = STATE_CHECKED;
                    break;
                // The left and right leaves each read their own collection, LeftLabelStyles and
                // RightLabelStyles.
                case "MatchLinesNode":
                    if (CivilApplication.ActiveDocument.Styles.LabelStyles.MatchLineLabelStyles.LeftLabelStyles.DefaultLabelStyle.Label.Visibility.Value)
                    {
                        node.Nodes["MatchLineLeftNode"].StateImageIndex = STATE_CHECKED;
                        count++;
                    }
                    if (CivilApplication.ActiveDocument.Styles.LabelStyles.MatchLineLabelStyles.RightLabelStyles.DefaultLabelStyle.Label.Visibility.Value)
                    {
                        node.Nodes["MatchLineRightNode"].StateImageIndex = STATE_CHECKED;
                        count++;
                    }
                    break;           
            }

            // Group nodes under the root take their state from the count built in their case
            // above. For example, Surfaces with 2 of its 4 styles visible gives mixed, 0 gives
            // unchecked and 4 gives checked. Single-type nodes such as Points have no children, so
            // they skip this block and keep the state set in their own case.
            if (node.Level == 1 && node.Nodes.Count > 0) 
            {
                // Mixed is set first and then overwritten by the two exact cases. Since
                // Nodes.Count is above 0 here, count 0 and count equal to Nodes.Count cannot both
                // hold, so the order of the two tests makes no difference.
                node.StateImageIndex = STATE_MIXED;
                if (count == 0) node.StateImageIndex = STATE_UNCHECKED;
                if (count == node.Nodes.Count) node.StateImageIndex = STATE_CHECKED;
            }

            // For the root, each category goes through the switch in this loop, so the categories
            // are filled before the root block below reads them.
            foreach(TreeNode tn in node.Nodes)
            {
                // For the children of a group, whose names have no case in the switch, this call
                // changes nothing, because the parent's case already set their state. The call
                // matters when node is the root, whose children are the categories.
                GetLabelsVisibility(tn);
            }

            // The root is summed only after the recursion above has set the state of every
            // category, so this block has to stay below the loop. Only categories that are fully
            // checked are counted, and a mixed category adds nothing. With 14 categories, 14
            // checked gives checked, 13 checked gives mixed and none checked gives unchecked.
            if (nodeName == "Node0")
            {
                // The root matches no case, so count is reused here for a fresh tally over the
                // categories.
                count = 0;
                foreach (TreeNode tn in node.Nodes)
                {
                    // A single-type category counts as soon as its one style is visible. A group
                    // counts only when every one of its leaves is visible.
                    if (tn.StateImageIndex == STATE_CHECKED) count++;
                }
                node.StateImageIndex = STATE_MIXED;
                if (count == 0) node.StateImageIndex = STATE_UNCHECKED;
                if (count == node.Nodes.Count) node.StateImageIndex = STATE_CHECKED;
            }

        }

        /// <summary>
        /// Writes each node's state back to the default label style of its type, for the node given
        /// and every node below it.
        /// </summary>
        private void SetLabelsVisibility(TreeNode node)
        {
            // Leaf names repeat across groups, such as LineNode under Parcels, Alignment and
            // Profiles, so the switch key joins the parent name and the node name. For example,
            // the line leaf under parcels gives "ParcelsNode\\LineNode" and the one under profiles
            // gives "ProfilesNode\\LineNode". The root has no parent, so its key is just "Node0"
            // and matches no case.
            string parentName = "";
            if (node.Parent != null) parentName = node.Parent.Name + "\\";
            string nodeName = parentName + node.Name;

            // Only leaves and single-type nodes have a case here. Group nodes such as
            // "Node0\\SurfacesNode" match nothing, so their own state is never written and only
            // their children's states reach the drawing.
            switch(nodeName)
            {
                case "Node0\\PointsNode":
                    // A node in the mixed state matches neither test, so the stored visibility is
                    // left as it is. The same pattern holds in every case below except the
                    // geometry point one.
                    if (node.StateImageIndex == STATE_UNCHECKED) CivilApplication.ActiveDocument.Styles.LabelStyles.PointLabelStyles.DefaultLabelStyle.Label.Visibility.Value = false;
                    if (node.StateImageIndex == STATE_CHECKED) CivilApplication.ActiveDocument.Styles.LabelStyles.PointLabelStyles.DefaultLabelStyle.Label.Visibility.Value = true;
                    break;
                // Leaf keys carry only the immediate parent's name. The root name "Node0" appears
                // only in the keys of the single-type nodes that sit directly under it.
                case "SurfacesNode\\ContourNode":
                    if (node.StateImageIndex == STATE_UNCHECKED) CivilApplication.ActiveDocument.Styles.LabelStyles.SurfaceLabelStyles.ContourLabelStyles.DefaultLabelStyle.Label.Visibility.Value = false;
                    if (node.StateImageIndex == STATE_CHECKED) CivilApplication.ActiveDocument.Styles.LabelStyles.SurfaceLabelStyles.ContourLabelStyles.DefaultLabelStyle.Label.Visibility.Value = true;
                    break;
                case "SurfacesNode\\SlopeNode":
                    if (node.StateImageIndex == STATE_UNCHECKED) CivilApplication.ActiveDocument.Styles.LabelStyles.SurfaceLabelStyles.SlopeLabelStyles.DefaultLabelStyle.Label.Visibility.Value = false;
                    if (node.StateImageIndex == STATE_CHECKED) CivilApplication.ActiveDocument.Styles.LabelStyles.SurfaceLabelStyles.SlopeLabelStyles.DefaultLabelStyle.Label.Visibility.Value = true;
                    break;
                case "SurfacesNode\\SpotElevationNode":
                    if (node.StateImageIndex == STATE_UNCHECKED) CivilApplication.ActiveDocument.Styles.LabelStyles.SurfaceLabelStyles.SpotElevationLabelStyles.DefaultLabelStyle.Label.Visibility.Value = false;
                    if (node.StateImageIndex == STATE_CHECKED) CivilApplication.ActiveDocument.Styles.LabelStyles.SurfaceLabelStyles.SpotElevationLabelStyles.DefaultLabelStyle.Label.Visibility.Value = true;
                    break;
                case "SurfacesNode\\WatershedNode":
                    if (node.StateImageIndex == STATE_UNCHECKED) CivilApplication.ActiveDocument.Styles.LabelStyles.SurfaceLabelStyles.WatershedLabelStyles.DefaultLabelStyle.Label.Visibility.Value = false;
                    if (node.StateImageIndex == STATE_CHECKED) CivilApplication.ActiveDocument.Styles.LabelStyles.SurfaceLabelStyles.WatershedLabelStyles.DefaultLabelStyle.Label.Visibility.Value = true;
                    break;
                // The three Parcels leaves write to the area, line and curve style collections
                // under ParcelLabelStyles. A mixed leaf writes nothing.
                case "ParcelsNode\\AreaNode":
                    if (node.StateImageIndex == STATE_UNCHECKED) CivilApplication.ActiveDocument.Styles.LabelStyles.ParcelLabelStyles.AreaLabelStyles.DefaultLabelStyle.Label.Visibility.Value = false;
                    if (node.StateImageIndex == STATE_CHECKED) CivilApplication.ActiveDocument.Styles.LabelStyles.ParcelLabelStyles.AreaLabelStyles.DefaultLabelStyle.Label.Visibility.Value = true;
                    break;
                case "ParcelsNode\\LineNode":
                    if (node.StateImageIndex == STATE_UNCHECKED) CivilApplication.ActiveDocument.Styles.LabelStyles.ParcelLabelStyles.LineLabelStyles.DefaultLabelStyle.Label.Visibility.Value = false;
                    if (node.StateImageIndex == STATE_CHECKED) CivilApplication.ActiveDocument.Styles.LabelStyles.ParcelLabelStyles.LineLabelStyles.DefaultLabelStyle.Label.Visibility.Value = true;
                    break;
                case "ParcelsNode\\CurveNode":
                    if (node.StateImageIndex == STATE_UNCHECKED) CivilApplication.ActiveDocument.Styles.LabelStyles.ParcelLabelStyles.CurveLabelStyles.DefaultLabelStyle.Label.Visibility.Value = false;
                    if (node.StateImageIndex == STATE_CHECKED) CivilApplication.ActiveDocument.Styles.LabelStyles.ParcelLabelStyles.CurveLabelStyles.DefaultLabelStyle.Label.Visibility.Value = true;
                    break;
                // The prefix is the Name "AlignmentsNode", not the text, so these keys keep
                // working when the localized text changes.
                case "AlignmentsNode\\MinorStationNode":
                    if (node.StateImageIndex == STATE_UNCHECKED) CivilApplication.ActiveDocument.Styles.LabelStyles.AlignmentLabelStyles.MinorStationLabelStyles.DefaultLabelStyle.Label.Visibility.Value = false;
                    if (node.StateImageIndex == STATE_CHECKED) CivilApplication.ActiveDocument.Styles.LabelStyles.AlignmentLabelStyles.MinorStationLabelStyles.DefaultLabelStyle.Label.Visibility.Value = true;
                    break;
                case "AlignmentsNode\\MajorStationNode":
                    if (node.StateImageIndex == STATE_UNCHECKED) CivilApplication.ActiveDocument.Styles.LabelStyles.AlignmentLabelStyles.MajorStationLabelStyles.DefaultLabelStyle.Label.Visibility.Value = false;
                    if (node.StateImageIndex == STATE_CHECKED) CivilApplication.ActiveDocument.Styles.LabelStyles.AlignmentLabelStyles.MajorStationLabelStyles.DefaultLabelStyle.Label.Visibility.Value = true;
                    break;
                case "AlignmentsNode\\StationOffsetNode":
                    if (node.StateImageIndex == STATE_UNCHECKED) CivilApplication.ActiveDocument.Styles.LabelStyles.AlignmentLabelStyles.StationOffsetLabelStyles.DefaultLabelStyle.Label.Visibility.Value = false;
                    if (node.StateImageIndex == STATE_CHECKED) CivilApplication.ActiveDocument.Styles.LabelStyles.AlignmentLabelStyles.StationOffsetLabelStyles.DefaultLabelStyle.Label.Visibility.Value = true;
                    break;
                case "AlignmentsNode\\LineNode":
                    if (node.StateImageIndex == STATE_UNCHECKED) CivilApplication.ActiveDocument.Styles.LabelStyles.AlignmentLabelStyles.LineLabelStyles.DefaultLabelStyle.Label.Visibility.Value = false;
                    if (node.StateImageIndex == STATE_CHECKED) CivilApplication.ActiveDocument.Styles.LabelStyles.AlignmentLabelStyles.LineLabelStyles.DefaultLabelStyle.Label.Visibility.Value = true;
                    break;
                case "AlignmentsNode\\CurveNode":
                    if (node.StateImageIndex == STATE_UNCHECKED) CivilApplication.ActiveDocument.Styles.LabelStyles.AlignmentLabelStyles.CurveLabelStyles.DefaultLabelStyle.Label.Visibility.Value = false;
                    if (node.StateImageIndex == STATE_CHECKED) CivilApplication.ActiveDocument.Styles.LabelStyles.AlignmentLabelStyles.CurveLabelStyles.DefaultLabelStyle.Label.Visibility.Value = true;
                    break;
                case "AlignmentsNode\\SpiralNode":
                    if (node.StateImageIndex == STATE_UNCHECKED) CivilApplication.ActiveDocument.Styles.LabelStyles.AlignmentLabelStyles.SpiralLabelStyles.DefaultLabelStyle.Label.Visibility.Value = false;
                    if (node.StateImageIndex == STATE_CHECKED) CivilApplication.ActiveDocument.Styles.LabelStyles.AlignmentLabelStyles.SpiralLabelStyles.DefaultLabelStyle.Label.Visibility.Value = true;
                    break;
                case "AlignmentsNode\\TangentIntersectionNode":
                    if (node.StateImageIndex == STATE_UNCHECKED) CivilApplication.ActiveDocument.Styles.LabelStyles.AlignmentLabelStyles.TangentIntersectionLabelStyles.DefaultLabelStyle.Label.Visibility.Value = false;
                    if (node.StateImageIndex == STATE_CHECKED) CivilApplication.ActiveDocument.Styles.LabelStyles.AlignmentLabelStyles.TangentIntersectionLabelStyles.DefaultLabelStyle.Label.Visibility.Value = true;
                    break;
                case "AlignmentsNode\\GeometryPointNode":
                    // Unlike the other cases, this one writes false for any state other than
                    // checked, so a node in the mixed state also hides this label.
                    CivilApplication.ActiveDocument.Styles.LabelStyles.AlignmentLabelStyles.GeometryPointLabelStyles.DefaultLabelStyle.Label.Visibility.Value = (node.StateImageIndex == STATE_CHECKED);
                    break;
                case "ProfilesNode\\MinorStationNode":
                    if (node.StateImageIndex == STATE_UNCHECKED) CivilApplication.ActiveDocument.Styles.LabelStyles.ProfileLabelStyles.MinorStationLabelStyles.DefaultLabelStyle.Label.Visibility.Value = false;
                    if (node.StateImageIndex == STATE_CHECKED) CivilApplication.ActiveDocument.Styles.LabelStyles.ProfileLabelStyles.MinorStationLabelStyles.DefaultLabelStyle.Label.Visibility.Value = true;
                    break;
                case "ProfilesNode\\MajorStationNode":
                    if (node.StateImageIndex == STATE_UNCHECKED) CivilApplication.ActiveDocument.Styles.LabelStyles.ProfileLabelStyles.MajorStationLabelStyles.DefaultLabelStyle.Label.Visibility.Value = false;
                    if (node.StateImageIndex == STATE_CHECKED) CivilApplication.ActiveDocument.Styles.LabelStyles.ProfileLabelStyles.MajorStationLabelStyles.DefaultLabelStyle.Label.Visibility.Value = true;
                    break;
                // This key and "SectionsNode\\GradeBreakNode" refer to two different nodes with
                // the same name. They write to the profile and the section grade break
                // collections.
                case "ProfilesNode\\GradeBreakNode":
                    if (node.StateImageIndex == STATE_UNCHECKED) CivilApplication.ActiveDocument.Styles.LabelStyles.ProfileLabelStyles.GradeBreakLabelStyles.DefaultLabelStyle.Label.Visibility.Value = false;
                    if (node.StateImageIndex == STATE_CHECKED) CivilApplication.ActiveDocument.Styles.LabelStyles.ProfileLabelStyles.GradeBreakLabelStyles.DefaultLabelStyle.Label.Visibility.Value = true;
                    break;
                case "ProfilesNode\\LineNode":
                    if (node.StateImageIndex == STATE_UNCHECKED) CivilApplication.ActiveDocument.Styles.LabelStyles.ProfileLabelStyles.LineLabelStyles.DefaultLabelStyle.Label.Visibility.Value = false;
                    if (node.StateImageIndex == STATE_CHECKED) CivilApplication.ActiveDocument.Styles.LabelStyles.ProfileLabelStyles.LineLabelStyles.DefaultLabelStyle.Label.Visibility.Value = true;
                    break;
                case "ProfilesNode\\CurveNode":
                    if (node.StateImageIndex == STATE_UNCHECKED) CivilApplication.ActiveDocument.Styles.LabelStyles.ProfileLabelStyles.CurveLabelStyles.DefaultLabelStyle.Label.Visibility.Value = false;
                    if (node.StateImageIndex == STATE_CHECKED) CivilApplication.ActiveDocument.Styles.LabelStyles.ProfileLabelStyles.CurveLabelStyles.DefaultLabelStyle.Label.Visibility.Value = true;
                    break;
                case "ProfileViewsNode\\StationElevationNode":
                    if (node.StateImageIndex == STATE_UNCHECKED) CivilApplication.ActiveDocument.Styles.LabelStyles.ProfileViewLabelStyles.StationElevationLabelStyles.DefaultLabelStyle.Label.Visibility.Value = false;
                    if (node.StateImageIndex == STATE_CHECKED) CivilApplication.ActiveDocument.Styles.LabelStyles.ProfileViewLabelStyles.StationElevationLabelStyles.DefaultLabelStyle.Label.Visibility.Value = true;
                    break;
                case "ProfileViewsNode\\DepthNode":
                    if (node.StateImageIndex == STATE_UNCHECKED) CivilApplication.ActiveDocument.Styles.LabelStyles.ProfileViewLabelStyles.DepthLabelStyles.DefaultLabelStyle.Label.Visibility.Value = false;
                    if (node.StateImageIndex == STATE_CHECKED) CivilApplication.ActiveDocument.Styles.LabelStyles.ProfileViewLabelStyles.DepthLabelStyles.DefaultLabelStyle.Label.Visibility.Value = true;
                    break;
                // Sample Lines sits directly under the root, so its key carries the "Node0"
                // prefix, like Points.
                case "Node0\\SampleLinesNode":
                    if (node.StateImageIndex == STATE_UNCHECKED) CivilApplication.ActiveDocument.Styles.LabelStyles.SampleLineLabelStyles.DefaultLabelStyle.Label.Visibility.Value = false;
                    if (node.StateImageIndex == STATE_CHECKED) CivilApplication.ActiveDocument.Styles.LabelStyles.SampleLineLabelStyles.DefaultLabelStyle.Label.Visibility.Value = true;
                    break;
                case "SectionsNode\\MajorOffsetNode":
                    if (node.StateImageIndex == STATE_UNCHECKED) CivilApplication.ActiveDocument.Styles.LabelStyles.SectionLabelStyles.MajorOffsetLabelStyles.DefaultLabelStyle.Label.Visibility.Value = false;
                    if (node.StateImageIndex == STATE_CHECKED) CivilApplication.ActiveDocument.Styles.LabelStyles.SectionLabelStyles.MajorOffsetLabelStyles.DefaultLabelStyle.Label.Visibility.Value = true;
                    break;
                case "SectionsNode\\MinorOffsetNode":
                    if (node.StateImageIndex == STATE_UNCHECKED) CivilApplication.ActiveDocument.Styles.LabelStyles.SectionLabelStyles.MinorOffsetLabelStyles.DefaultLabelStyle.Label.Visibility.Value = false;
                    if (node.StateImageIndex == STATE_CHECKED) CivilApplication.ActiveDocument.Styles.LabelStyles.SectionLabelStyles.MinorOffsetLabelStyles.DefaultLabelStyle.Label.Visibility.Value = true;
                    break;
                case "SectionsNode\\GradeBreakNode":
                    if (node.StateImageIndex == STATE_UNCHECKED) CivilApplication.ActiveDocument.Styles.LabelStyles.SectionLabelStyles.GradeBreakLabelStyles.DefaultLabelStyle.Label.Visibility.Value = false;
                    if (node.StateImageIndex == STATE_CHECKED) CivilApplication.ActiveDocument.Styles.LabelStyles.SectionLabelStyles.GradeBreakLabelStyles.DefaultLabelStyle.Label.Visibility.Value = true;
                    break;
                // The Segment leaf is written here to SegmentLabelStyles, the same collection that
                // GetLabelsVisibility reads it from.
                case "SectionsNode\\SegmentNode":
                    if (node.StateImageIndex == STATE_UNCHECKED) CivilApplication.ActiveDocument.Styles.LabelStyles.SectionLabelStyles.SegmentLabelStyles.DefaultLabelStyle.Label.Visibility.Value = false;
                    if (node.StateImageIndex == STATE_CHECKED) CivilApplication.ActiveDocument.Styles.LabelStyles.SectionLabelStyles.SegmentLabelStyles.DefaultLabelStyle.Label.Visibility.Value = true;
                    break;
                case "SectionViewsNode\\OffsetElevationNode":
                    if (node.StateImageIndex == STATE_UNCHECKED) CivilApplication.ActiveDocument.Styles.LabelStyles.SectionViewLabelStyles.OffsetElevationLabelStyles.DefaultLabelStyle.Label.Visibility.Value = false;
                    if (node.StateImageIndex == STATE_CHECKED) CivilApplication.ActiveDocument.Styles.LabelStyles.SectionViewLabelStyles.OffsetElevationLabelStyles.DefaultLabelStyle.Label.Visibility.Value = true;
                    break;
                case "SectionViewsNode\\GradeNode":
                    if (node.StateImageIndex == STATE_UNCHECKED) CivilApplication.ActiveDocument.Styles.LabelStyles.SectionViewLabelStyles.GradeLabelStyles.DefaultLabelStyle.Label.Visibility.Value = false;
                    if (node.StateImageIndex == STATE_CHECKED) CivilApplication.ActiveDocument.Styles.LabelStyles.SectionViewLabelStyles.GradeLabelStyles.DefaultLabelStyle.Label.Visibility.Value = true;
                    break;
                case "PipesNode\\PlanProfileNode":
                    if (node.StateImageIndex == STATE_UNCHECKED) CivilApplication.ActiveDocument.Styles.LabelStyles.PipeLabelStyles.PlanProfileLabelStyles.DefaultLabelStyle.Label.Visibility.Value = false;
                    if (node.StateImageIndex == STATE_CHECKED) CivilApplication.ActiveDocument.Styles.LabelStyles.PipeLabelStyles.PlanProfileLabelStyles.DefaultLabelStyle.Label.Visibility.Value = true;
                    break;
                // The leaf is named CrossingSection, but it writes to CrossSectionLabelStyles, the
                // collection that GetLabelsVisibility reads it from.
                case "PipesNode\\CrossingSectionNode":
                    if (node.StateImageIndex == STATE_UNCHECKED) CivilApplication.ActiveDocument.Styles.LabelStyles.PipeLabelStyles.CrossSectionLabelStyles.DefaultLabelStyle.Label.Visibility.Value = false;
                    if (node.StateImageIndex == STATE_CHECKED) CivilApplication.ActiveDocument.Styles.LabelStyles.PipeLabelStyles.CrossSectionLabelStyles.DefaultLabelStyle.Label.Visibility.Value = true;
                    break;
                case "Node0\\StructuresNode":
                    if (node.StateImageIndex == STATE_UNCHECKED) CivilApplication.ActiveDocument.Styles.LabelStyles.StructureLabelStyles.DefaultLabelStyle.Label.Visibility.Value = false;
                    if (node.StateImageIndex == STATE_CHECKED) CivilApplication.ActiveDocument.Styles.LabelStyles.StructureLabelStyles.DefaultLabelStyle.Label.Visibility.Value = true;
                    break;
                case "Node0\\IntersectionsNode":
                    if (node.StateImageIndex == STATE_UNCHECKED) CivilApplication.ActiveDocument.Styles.LabelStyles.IntersectionLabelStyles.DefaultLabelStyle.Label.Visibility.Value = false;
                    if (node.StateImageIndex == STATE_CHECKED) CivilApplication.ActiveDocument.Styles.LabelStyles.IntersectionLabelStyles.DefaultLabelStyle.Label.Visibility.Value = true;
                    break;
                case "Node0\\ViewFramesNode":
                    if (node.StateImageIndex == STATE_UNCHECKED) CivilApplication.ActiveDocument.Styles.LabelStyles.ViewFrameLabelStyles.DefaultLabelStyle.Label.Visibility.Value = false;
                    if (node.StateImageIndex == STATE_CHECKED) CivilApplication.ActiveDocument.Styles.LabelStyles.ViewFrameLabelStyles.DefaultLabelStyle.Label.Visibility.Value = true;
                    break;
                // The left and right match line leaves write to their own collections under
                // MatchLineLabelStyles.
                case "MatchLinesNode\\MatchLineLeftNode":
                    if (node.StateImageIndex == STATE_UNCHECKED) CivilApplication.ActiveDocument.Styles.LabelStyles.MatchLineLabelStyles.LeftLabelStyles.DefaultLabelStyle.Label.Visibility.Value = false;
                    if (node.StateImageIndex == STATE_CHECKED) CivilApplication.ActiveDocument.Styles.LabelStyles.MatchLineLabelStyles.LeftLabelStyles.DefaultLabelStyle.Label.Visibility.Value = true;
                    break;
                case "MatchLinesNode\\MatchLineRightNode":
                    if (node.StateImageIndex == STATE_UNCHECKED) CivilApplication.ActiveDocument.Styles.LabelStyles.MatchLineLabelStyles.RightLabelStyles.DefaultLabelStyle.Label.Visibility.Value = false;
                    if (node.StateImageIndex == STATE_CHECKED) CivilApplication.ActiveDocument.Styles.LabelStyles.MatchLineLabelStyles.RightLabelStyles.DefaultLabelStyle.Label.Visibility.Value = true;
                    break;
            }

            // Walks depth-first from the node given, so starting at the root reaches every leaf
            // and single-type node.
            foreach(TreeNode tn in node.Nodes)
            {
                // Each node is written before its children, and siblings follow tree order. A
                // group's own case, if it had one, would run before its leaves.
                SetLabelsVisibility(tn);
            }
        }

        /// <summary>
        /// Switches the state of a node. For a node with children, each child is inverted on its
        /// own: unchecked becomes checked, checked becomes unchecked, and a mixed child stays as it
        /// is. The parent then takes its state from how many children ended up checked. For
        /// example, children checked, unchecked, unchecked become unchecked, checked, checked, so
        /// the count is 2 of 3 and the parent shows mixed. Only one level below the node is
        /// touched, and grandchildren keep their state.
        /// </summary>
        private void CheckNode(TreeNode node)
        {
            // count holds only the children that this click turned from unchecked to checked.
            // Children that were already checked become unchecked and are not counted.
            int count = 0;
            // Only direct children are visited. Clicking the root therefore flips each category's
            // own state and leaves the leaves under those categories as they are.
            foreach(TreeNode tn in node.Nodes)
            {
                // A mixed child matches neither case, so it is skipped. It neither changes nor
                // adds to count.
                switch (tn.StateImageIndex)
                {
                    case STATE_UNCHECKED:
                        tn.StateImageIndex = STATE_CHECKED;
                        // With children unchecked, checked and mixed, the first becomes checked
                        // and counts, the second becomes unchecked, the third is skipped. That
                        // gives count 1 of 3.
                        count++;
                        break;
                    case STATE_CHECKED:
                        tn.StateImageIndex = STATE_UNCHECKED;
                        break;

                }
            }
            // A node with no children toggles its own state between unchecked and checked. A mixed
            // state is left as it is.
            if (node.Nodes.Count == 0)
            {
                // For a leaf, the loop above did nothing and count stays 0. This toggle is the
                // whole effect of the click.
                switch (node.StateImageIndex)
                {
                    case STATE_UNCHECKED:
                        node.StateImageIndex = STATE_CHECKED;
                        break;
                    case STATE_CHECKED:
                        node.StateImageIndex = STATE_UNCHECKED;
                        break;

                }
            }
            else
            {
                // Children left mixed are not counted, so a parent with a mixed child never comes
                // out checked.
                node.StateImageIndex = STATE_MIXED;
                // For example, a group of two whose children are both checked flips them to
                // unchecked. count is 0, so the group ends unchecked. Both unchecked would end
                // checked.
                if (count == 0) node.StateImageIndex = STATE_UNCHECKED;
                if (count == node.Nodes.Count) node.StateImageIndex = STATE_CHECKED;
            }
        }

        /// <summary>
        /// Writes the tree to the styles first and then regenerates through COM, so labels already
        /// placed in the drawing show the new visibility. The form stays open afterwards.
        /// </summary>
        private void btnApply_Click(object sender, System.EventArgs e)
        {
            // Starts at the root so that every type in the tree is written.
            SetLabelsVisibility(treeView1.Nodes["Node0"]);

            // The cast to the COM AcadApplication type gives access to ActiveDocument and Regen.
            AcadApplication acadApp = adsk.ApplicationServices.Application.AcadApplication as AcadApplication;
            // Regen is sent to the document that the COM application reports as active.
            AcadDocument acadDoc = acadApp.ActiveDocument;
            // acAllViewports regenerates every viewport, not just the active one.
            acadDoc.Regen(AcRegenType.acAllViewports);

        }

        /// <summary>
        /// Expanding and collapsing change only what is shown, never a node's state.
        /// </summary>
        private void btnExpand_Click(object sender, System.EventArgs e)
        {
            // Opens every level, including the leaves under each category.
            treeView1.Nodes["Node0"].ExpandAll();   
        }

        /// <summary>
        /// The states of folded nodes are kept, and Apply and OK still walk them, because
        /// SetLabelsVisibility follows Nodes and not what is visible.
        /// </summary>
        private void btnCollapse_Click(object sender, System.EventArgs e)
        {
            // Collapse(false) also folds every descendant. Expanding the root again
            // leaves the 14 categories listed, each of them folded.
            treeView1.Nodes["Node0"].Collapse(false);
            // Collapse(false) also folded the root. Expanding it again shows the categories
            // without opening them.
            treeView1.Nodes["Node0"].Expand();
        }

        /// <summary>
        /// btnOK has DialogResult OK, so the form closes once this handler returns. Unlike Apply,
        /// this writes the new visibility but does not regenerate the drawing. Cancel has no
        /// handler and closes without writing, but anything Apply already wrote stays in the
        /// drawing.
        /// </summary>
        private void btnOK_Click(object sender, System.EventArgs e)
        {
            // The DialogResult set on btnOK takes effect after this handler returns, so the whole
            // tree is written before the form closes.
            SetLabelsVisibility(treeView1.Nodes["Node0"]);
        }

        private void btnPick_Click(object sender, System.EventArgs e)
        {
        }
 
    }
}
