/*
 * Tests the ShowHideLabels command's tree of label types, which mirrors the Visibility flags of
 * the drawing's default label styles. A root node holds the categories, and a group category holds
 * one child node per label type. Each test hides some flags in a fresh drawing and runs the
 * command through Host.Run. It reads check states through each node's StateImageIndex and clicks
 * check boxes by raising the tree's mouse click. It then checks what OK, Apply or Cancel left in
 * the saved drawing.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.DatabaseServices.Styles;
using Xunit;
using static C3D_WeltatorNET.Tests.Host;

namespace C3D_WeltatorNET.Tests
{
    public class LabelControlTests
    {
        /// <summary>
        /// StateImageIndex values the tree gives a node for its check state. MIXED marks a group
        /// whose children differ.
        /// </summary>
        const int UNCHECKED = 0, CHECKED = 1, MIXED = 2;

        static TreeNode Node(Form form, string category)
        {
            // The root node is keyed Node0, and a null category gives the root itself.
            TreeNode root = Find<TreeView>(form, "treeView1").Nodes["Node0"];
            return category == null ? root : root.Nodes[category];
        }

        /// <summary>A left click on the node's check box, through the tree's MouseClick event.</summary>
        static void ClickBox(Form form, string category)
        {
            TreeNode node = Node(form, category);
            // X lies 8 pixels left of the node's text bounds, aiming at the check image beside the
            // text, and Y is the node's vertical middle.
            MouseEventArgs click = new MouseEventArgs(MouseButtons.Left, 1, node.Bounds.Left - 8, node.Bounds.Top + node.Bounds.Height / 2, 0);
            // OnMouseClick is protected, so it is invoked by reflection. This raises MouseClick
            // directly, with no real mouse input.
            typeof(Control).GetMethod("OnMouseClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Find<TreeView>(form, "treeView1"), new object[] { click });
        }

        /// <summary>
        /// Points is hidden, and so is Slope, one of the four surface label types, so the Surfaces
        /// group starts MIXED.
        /// </summary>
        static Database PointsAndSlopeHidden()
        {
            Database drawing = new Database();
            Visibility(drawing.Styles.LabelStyles.PointLabelStyles).Value = false;
            Visibility(drawing.Styles.LabelStyles.SurfaceLabelStyles.SlopeLabelStyles).Value = false;
            return drawing;
        }

        [Fact]
        public void ShowHideLabels_ClicksAndOk_WriteTheTreeToTheDrawing()
        {
            Database saved = Run(PointsAndSlopeHidden(), "ShowHideLabels", form =>
            {
                // Before any click: hidden Points gives UNCHECKED, one hidden child out of four
                // gives MIXED, and all parcel types visible give CHECKED.
                Assert.Equal(UNCHECKED, Node(form, "PointsNode").StateImageIndex);
                Assert.Equal(MIXED, Node(form, "SurfacesNode").StateImageIndex);
                Assert.Equal(CHECKED, Node(form, "ParcelsNode").StateImageIndex);
                Assert.Equal("Spot Elevation", Node(form, "SurfacesNode").Nodes["SpotElevationNode"].Text);
                ClickBox(form, "PointsNode");
                // A click on the mixed Surfaces group inverts each child. Contour, Spot Elevation
                // and Watershed become hidden and Slope becomes visible, so the group stays MIXED,
                // as the saved flags confirm.
                ClickBox(form, "SurfacesNode");
                // The clicks have not left the document locked.
                Assert.Equal(DocumentLockMode.NotLocked, Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.LockMode());
                Assert.Equal(CHECKED, Node(form, "PointsNode").StateImageIndex);
                Assert.Equal(MIXED, Node(form, "SurfacesNode").StateImageIndex);
                Click(form, "btnOK");
            });

            LabelStylesRoot styles = saved.Styles.LabelStyles;
            Assert.True(Visibility(styles.PointLabelStyles).Value);
            Assert.False(Visibility(styles.SurfaceLabelStyles.ContourLabelStyles).Value);
            Assert.True(Visibility(styles.SurfaceLabelStyles.SlopeLabelStyles).Value);
            Assert.False(Visibility(styles.SurfaceLabelStyles.WatershedLabelStyles).Value);
            Assert.True(Visibility(styles.ParcelLabelStyles.AreaLabelStyles).Value);
        }

        [Fact]
        public void Load_GroupsTakeTheirStateFromTheCount_AndTheRootCountsCheckedCategoriesOnly()
        {
            Database drawing = new Database();
            LabelStylesRoot styles = drawing.Styles.LabelStyles;
            // All four surface types and the profile curve type are hidden.
            foreach (LabelStylesNode node in new[] { styles.SurfaceLabelStyles.ContourLabelStyles, styles.SurfaceLabelStyles.SlopeLabelStyles,
                styles.SurfaceLabelStyles.SpotElevationLabelStyles, styles.SurfaceLabelStyles.WatershedLabelStyles, styles.ProfileLabelStyles.CurveLabelStyles })
            {
                Visibility(node).Value = false;
            }

            Run(drawing, "ShowHideLabels", form =>
            {
                // Surfaces has every child hidden, so it is UNCHECKED. Profiles has one child of
                // five hidden, so it is MIXED. The root is MIXED because not every category is
                // CHECKED.
                Assert.Equal(UNCHECKED, Node(form, "SurfacesNode").StateImageIndex);
                Assert.Equal(MIXED, Node(form, "ProfilesNode").StateImageIndex);
                Assert.Equal(CHECKED, Node(form, "AlignmentsNode").StateImageIndex);
                Assert.Equal(CHECKED, Node(form, "ProfilesNode").Nodes["LineNode"].StateImageIndex);
                Assert.Equal(UNCHECKED, Node(form, "ProfilesNode").Nodes["CurveNode"].StateImageIndex);
                Assert.Equal(MIXED, Node(form, null).StateImageIndex);
                Click(form, "btnCancel");
            });
            // A fresh drawing has every flag true, so the root is CHECKED.
            Run(new Database(), "ShowHideLabels", form =>
            {
                Assert.Equal(CHECKED, Node(form, null).StateImageIndex);
                Click(form, "btnCancel");
            });
        }

        [Fact]
        public void ClickOnTheRoot_InvertsTheCategoriesOnly_LeavesAMixedOne_AndOkWritesLeavesAndSingleTypes()
        {
            Database saved = Run(PointsAndSlopeHidden(), "ShowHideLabels", form =>
            {
                // Clicking the mixed root inverts each category's own state. Points goes from
                // UNCHECKED to CHECKED and Parcels from CHECKED to UNCHECKED, while Surfaces stays
                // MIXED and no child node changes.
                ClickBox(form, null);
                Assert.Equal(CHECKED, Node(form, "PointsNode").StateImageIndex);
                Assert.Equal(MIXED, Node(form, "SurfacesNode").StateImageIndex);
                Assert.Equal(UNCHECKED, Node(form, "ParcelsNode").StateImageIndex);
                // Area keeps its CHECKED state under the now unchecked Parcels node.
                Assert.Equal(CHECKED, Node(form, "ParcelsNode").Nodes["AreaNode"].StateImageIndex);
                Assert.Equal(MIXED, Node(form, null).StateImageIndex);
                Click(form, "btnOK");
            });

            // OK writes each child and each category without children. Points and the now
            // unchecked Structures take their category nodes' states, Area stays visible from its
            // own CHECKED node, and Slope stays hidden.
            LabelStylesRoot styles = saved.Styles.LabelStyles;
            Assert.True(Visibility(styles.PointLabelStyles).Value);
            Assert.False(Visibility(styles.StructureLabelStyles).Value);
            Assert.True(Visibility(styles.ParcelLabelStyles.AreaLabelStyles).Value);
            Assert.False(Visibility(styles.SurfaceLabelStyles.SlopeLabelStyles).Value);
        }

        [Fact]
        public void Apply_WritesAndRegenerates_KeepingTheDialogOpen_ThenCancelWritesNothing()
        {
            Database drawing = new Database();
            Visibility(drawing.Styles.LabelStyles.PointLabelStyles).Value = false;
            Visibility(drawing.Styles.LabelStyles.IntersectionLabelStyles).Value = false;
            // Console output is captured to see the line the regenerate call prints. Console.Out
            // is process-wide, so it is put back in finally.
            TextWriter console = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            Database saved;
            try
            {
                // The first step checks Points and clicks Apply; the second step runs once the
                // same dialog is on top again.
                saved = Run(drawing, "ShowHideLabels",
                    form => { ClickBox(form, "PointsNode"); Click(form, "btnApply"); },
                    form =>
                    {
                        Assert.IsType<LabelControl>(form);
                        // Apply has already regenerated by the time the second step runs.
                        Assert.Contains("Regenerating model.", output.ToString());
                        ClickBox(form, "IntersectionsNode");
                        Click(form, "btnCancel");
                    });
            }
            finally
            {
                Console.SetOut(console);
            }

            // Points comes out visible from Apply, while the Intersections click made afterwards
            // is dropped by Cancel.
            Assert.True(Visibility(saved.Styles.LabelStyles.PointLabelStyles).Value);
            Assert.False(Visibility(saved.Styles.LabelStyles.IntersectionLabelStyles).Value);
        }

        [Fact]
        public void ExpandAndCollapse_OpenAndFoldTheWholeTree()
        {
            Run(new Database(), "ShowHideLabels", form =>
            {
                Click(form, "btnExpand");
                Assert.True(Node(form, "SurfacesNode").IsExpanded);
                Click(form, "btnCollapse");
                // Collapse folds every category yet leaves the root expanded.
                Assert.True(Node(form, null).IsExpanded);
                Assert.False(Node(form, "SurfacesNode").IsExpanded);
                Click(form, "btnCancel");
            });
        }
    }
}
