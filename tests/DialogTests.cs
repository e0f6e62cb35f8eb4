/*
 * Drives the ImportBreaklines, ExportCivilData and CreateSectionsFromObjects commands through
 * their dialogs with Host.Run, then checks the drawing read back or the files written. Each test
 * builds a small drawing and gives Run one step for each window that comes on top. A dialog step
 * fills combo boxes and text boxes by control name and clicks a button; a message-box step checks
 * the message text and closes it. The failure tests fix the expected order: OK with a missing or
 * bad input shows a message, the dialog stays open for the next step, and Cancel then leaves the
 * drawing or the disk unchanged.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.DatabaseServices;
using Xunit;
using static C3D_WeltatorNET.Tests.Host;

namespace C3D_WeltatorNET.Tests
{
    public class DialogTests
    {
        /// <summary>
        /// Selects by the item's text. IndexOf gives -1 for a text that is not in the list, which
        /// clears the selection here instead of failing.
        /// </summary>
        static void Choose(Form form, string comboBox, string item)
        {
            ComboBox box = Find<ComboBox>(form, comboBox);
            box.SelectedIndex = box.Items.IndexOf(item);
        }

        static Point2d P(double x, double y) => new Point2d(x, y);

        /// <summary>
        /// The two surfaces come in a fixed order, so after the drawing is read back the tests
        /// reach Existing as ModelSpace[0] and Design as ModelSpace[1].
        /// </summary>
        static Database Surfaces()
        {
            Database drawing = new Database();
            drawing.ModelSpace.Add(new TinSurface { Name = "Existing" });
            drawing.ModelSpace.Add(new TinSurface { Name = "Design" });
            return drawing;
        }

        [Fact]
        public void ImportBreaklines_AddsEachBreaklineOfTheFileToTheChosenSurface()
        {
            string file = Path.GetTempFileName();
            // The file puts leading spaces and a tab between fields, and two blank lines after the
            // second point. The asserts expect a blank line to end a breakline, so the four points
            // give two breaklines of two points each.
            File.WriteAllText(file, "0 0 100\n  10.5\t0 101.25\n\n\n20 5 99\n30 5 98\n");

            Database saved = Run(Surfaces(), "ImportBreaklines", form =>
            {
                Choose(form, "cmbSurface", "Design");
                Find<TextBox>(form, "txtFile").Text = file;
                Click(form, "btnOK");
            });

            // Existing was not chosen, so its breaklines must stay empty.
            Assert.Empty(((TinSurface)saved.ModelSpace[0]).BreaklinesDefinition.Breaklines);
            var breaklines = ((TinSurface)saved.ModelSpace[1]).BreaklinesDefinition.Breaklines;
            Assert.Equal(2, breaklines.Count);
            Assert.Equal(new[] { "0 0 100", "10.5 0 101.25" }, breaklines[0].Select(p => p.X + " " + p.Y + " " + p.Z));
            Assert.Equal(new[] { "20 5 99", "30 5 98" }, breaklines[1].Select(p => p.X + " " + p.Y + " " + p.Z));
        }

        [Fact]
        public void ImportBreaklines_MissingChoiceOrBadLine_ShowsAMessage_StaysOpen_AndAddsNothing()
        {
            string file = Path.GetTempFileName();
            File.WriteAllText(file, "0 0 100\n1 1 101\n2 2 x\n");

            Database saved = Run(Surfaces(), "ImportBreaklines",
                form => { Find<TextBox>(form, "txtFile").Text = file; Click(form, "btnOK"); },
                box => Assert.Contains("surface", Dismiss(box)),
                form => { Choose(form, "cmbSurface", "Existing"); Click(form, "btnOK"); },
                box => Assert.Contains("Line 3", Dismiss(box)),
                form => Click(form, "btnCancel"));

            // No surface gained a breakline, so the two good lines before the bad one were not
            // added either. The whole file must parse before anything is written.
            Assert.All(saved.ModelSpace, s => Assert.Empty(((TinSurface)s).BreaklinesDefinition.Breaklines));
        }

        static Database Road()
        {
            // The arc is added before the line, although the line starts at station 0. The
            // expected export order therefore shows the entities sorted by station, not by
            // insertion.
            Alignment road = new Alignment { Name = "Road" };
            road.Entities.Add(new AlignmentArc { StartStation = 100, EndStation = 178.5, StartPoint = P(100, 0), EndPoint = P(150, 50), Radius = 50 });
            road.Entities.Add(new AlignmentLine { StartStation = 0, EndStation = 100, StartPoint = P(0, 0), EndPoint = P(100, 0) });
            // Ground has no PVIs and comes first, so the expected combo list keeps the alignment's
            // own profile order.
            road.Profiles.Add(new Profile { Name = "Ground" });
            Profile design = new Profile { Name = "Design" };
            design.PVIs.Add(new ProfilePVI { Station = 0, Elevation = 100 });
            design.PVIs.Add(new ProfilePVI { Station = 90, Elevation = 104.5, VerticalCurve = new ProfileEntity { Length = 40 } });
            design.PVIs.Add(new ProfilePVI { Station = 178.5, Elevation = 102 });
            road.Profiles.Add(design);
            Database drawing = new Database();
            // Ramp comes first in model space and has no profiles, so choosing Road checks that
            // the profile list follows the chosen alignment.
            drawing.ModelSpace.Add(new Alignment { Name = "Ramp" });
            drawing.ModelSpace.Add(road);
            return drawing;
        }

        [Fact]
        public void ExportCivilData_WritesTheAlignmentToRd5_AndTheProfileToTp5()
        {
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

            Run(Road(), "ExportCivilData", form =>
            {
                Choose(form, "cmbAlignment", "Road");
                // Once Road is chosen, the profile combo lists Road's profiles in their stored
                // order.
                Assert.Equal(new object[] { "Ground", "Design" }, Find<ComboBox>(form, "cmbProfile").Items.Cast<object>());
                Choose(form, "cmbProfile", "Design");
                // A name ending in .txt is typed, yet the files are read from path.rd5 and
                // path.tp5, so the export replaces the typed extension.
                Find<TextBox>(form, "txtFile").Text = path + ".txt";
                Click(form, "btnOK");
            });

            // Each rd5 line gives the type, start and end station, start x and y, end x and y,
            // then a radius, which is 0 for a line. The arc reads ARC 100 178.5 100 0 150 50 50.
            Assert.Equal(new[] { "LINE 0 100 0 0 100 0 0", "ARC 100 178.5 100 0 150 50 50" }, File.ReadAllLines(path + ".rd5"));
            // Each tp5 line gives station, elevation and vertical curve length. The length is 0
            // where a PVI has no curve, as at stations 0 and 178.5.
            Assert.Equal(new[] { "0 100 0", "90 104.5 40", "178.5 102 0" }, File.ReadAllLines(path + ".tp5"));
        }

        [Fact]
        public void ExportCivilData_WithoutAProfile_ShowsAMessage_StaysOpen_AndWritesNothing()
        {
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

            // Road is chosen but no profile, so OK must stop with a message about the profile.
            Run(Road(), "ExportCivilData",
                form => { Choose(form, "cmbAlignment", "Road"); Find<TextBox>(form, "txtFile").Text = path; Click(form, "btnOK"); },
                box => Assert.Contains("profile", Dismiss(box)),
                form => Click(form, "btnCancel"));

            // Neither file may exist, so the profile check has to run before the rd5 file is
            // written.
            Assert.False(File.Exists(path + ".rd5"));
            Assert.False(File.Exists(path + ".tp5"));
        }

        static Database Objects()
        {
            Database drawing = new Database();
            drawing.ModelSpace.Add(new Alignment { Name = "Road" });
            // The Line and the last Polyline share the layer Cuts, while the Edges polyline must
            // be left out of the sections.
            drawing.ModelSpace.Add(new Line { Layer = "Cuts", StartPoint = new Point3d(10, -5, 0), EndPoint = new Point3d(10, 5, 0) });
            Polyline other = new Polyline { Layer = "Edges" };
            other.Vertices.AddRange(new[] { P(0, 3), P(50, 3) });
            drawing.ModelSpace.Add(other);
            Polyline cut = new Polyline { Layer = "Cuts" };
            cut.Vertices.AddRange(new[] { P(30, -5), P(31, 0), P(30, 5) });
            drawing.ModelSpace.Add(cut);
            return drawing;
        }

        [Fact]
        public void CreateSectionsFromObjects_MakesOneSampleLinePerLineOrPolylineOnTheLayer()
        {
            Database saved = Run(Objects(), "CreateSectionsFromObjects", form =>
            {
                // The alignment is on layer 0 by default, yet only Cuts and Edges are offered. So
                // only layers of lines and polylines are listed, each once, although Cuts is used
                // twice.
                Assert.Equal(new object[] { "Cuts", "Edges" }, Find<ComboBox>(form, "cmbLayer").Items.Cast<object>());
                Choose(form, "cmbAlignment", "Road");
                Choose(form, "cmbLayer", "Cuts");
                Find<TextBox>(form, "txtGroup").Text = "Sections";
                Click(form, "btnOK");
            });

            SampleLineGroup group = ((Alignment)saved.ModelSpace[0]).SampleLineGroups.Single();
            Assert.Equal("Sections", group.Name);
            // Sample lines are named 1 and 2 in model-space order. The Line gives its two end
            // points without z, and the Cuts polyline gives all three of its vertices.
            Assert.Equal(new[] { "1", "2" }, group.SampleLines.Select(l => l.Name));
            Assert.Equal(new[] { "10 -5", "10 5" }, group.SampleLines[0].Vertices.Select(p => p.X + " " + p.Y));
            Assert.Equal(new[] { "30 -5", "31 0", "30 5" }, group.SampleLines[1].Vertices.Select(p => p.X + " " + p.Y));
        }

        [Fact]
        public void CreateSectionsFromObjects_WithoutAGroupName_ShowsAMessage_StaysOpen_AndCreatesNothing()
        {
            // Alignment and layer are chosen but txtGroup stays empty, so OK must bring a message
            // about the name.
            Database saved = Run(Objects(), "CreateSectionsFromObjects",
                form => { Choose(form, "cmbAlignment", "Road"); Choose(form, "cmbLayer", "Cuts"); Click(form, "btnOK"); },
                box => Assert.Contains("name", Dismiss(box)),
                form => Click(form, "btnCancel"));

            // The alignment has no group at all, so no group is created before the name is
            // checked.
            Assert.Empty(((Alignment)saved.ModelSpace[0]).SampleLineGroups);
        }
    }
}
