// Stand-in for the civil host's API (not the real product): the Autodesk.Civil types that the
// plug-in calls, under their real names, stored with the drawing's XML file.
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.DatabaseServices;
using Autodesk.Civil.DatabaseServices.Styles;

namespace Autodesk.Civil.ApplicationServices
{
    public static class CivilApplication
    {
        public static CivilDocument ActiveDocument => new CivilDocument(AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Database);
    }

    public class CivilDocument
    {
        readonly Database database;
        internal CivilDocument(Database database) { this.database = database; }
        public StylesRoot Styles => database.Styles;
        /// <summary>
        /// Only TinSurface objects are listed here, unlike Civil 3D, where GetSurfaceIds gives
        /// surfaces of every type.
        /// </summary>
        public ObjectIdCollection GetSurfaceIds() => database.IdsOf<TinSurface>();
        public ObjectIdCollection GetAlignmentIds() => database.IdsOf<Alignment>();
    }
}

namespace Autodesk.Civil.DatabaseServices
{
    public class TinSurface : Entity
    {
        [XmlAttribute] public string Name;
        public SurfaceDefinitionBreaklines BreaklinesDefinition = new SurfaceDefinitionBreaklines();
    }

    public class SurfaceDefinitionBreaklines
    {
        [XmlArrayItem("Breakline")] public List<Point3dCollection> Breaklines = new List<Point3dCollection>();
        /// <summary>
        /// The four numbers are ignored and the points are kept as given, unlike Civil 3D, which
        /// uses them to add and drop breakline vertices.
        /// </summary>
        public void AddStandardBreaklines(Point3dCollection points, double midOrdinate, double maximumDistance, double weedingDistance, double weedingAngle)
        {
            Breaklines.Add(points);
        }
    }

    public class Alignment : Entity
    {
        [XmlAttribute] public string Name;
        [XmlElement("Line", typeof(AlignmentLine)), XmlElement("Arc", typeof(AlignmentArc))]
        public AlignmentEntityCollection Entities = new AlignmentEntityCollection();
        [XmlElement("Profile")] public List<Profile> Profiles = new List<Profile>();
        [XmlElement("SampleLineGroup")] public List<SampleLineGroup> SampleLineGroups = new List<SampleLineGroup>();
        public ObjectIdCollection GetProfileIds() => new ObjectIdCollection(Profiles);
    }

    public class AlignmentEntityCollection : List<AlignmentEntity>
    {
        public AlignmentEntity GetEntityByOrder(int index) => this.OrderBy(e => e.StartStation).ElementAt(index);
    }

    public abstract class AlignmentEntity
    {
        [XmlAttribute] public double StartStation;
        [XmlAttribute] public double EndStation;
        public Point2d StartPoint;
        public Point2d EndPoint;
    }

    public class AlignmentLine : AlignmentEntity { }

    public class AlignmentArc : AlignmentEntity
    {
        [XmlAttribute] public double Radius;
    }

    public class Profile : DBObject
    {
        [XmlAttribute] public string Name;
        [XmlElement("PVI")] public List<ProfilePVI> PVIs = new List<ProfilePVI>();
    }

    public class ProfilePVI
    {
        [XmlAttribute] public double Station;
        [XmlAttribute] public double Elevation;
        public ProfileEntity VerticalCurve;
    }

    public class ProfileEntity
    {
        [XmlAttribute] public double Length;
    }

    public class SampleLineGroup : DBObject
    {
        [XmlAttribute] public string Name;
        [XmlElement("SampleLine")] public List<SampleLine> SampleLines = new List<SampleLine>();
        public static ObjectId Create(string groupName, ObjectId alignmentId)
        {
            SampleLineGroup group = new SampleLineGroup { Name = groupName };
            ((Alignment)alignmentId.Target).SampleLineGroups.Add(group);
            return new ObjectId(group);
        }
    }

    public class SampleLine : DBObject
    {
        [XmlAttribute] public string Name;
        [XmlElement("Vertex")] public Point2dCollection Vertices = new Point2dCollection();
        public static ObjectId Create(string sampleLineName, ObjectId sampleLineGroupId, Point2dCollection points)
        {
            SampleLine line = new SampleLine { Name = sampleLineName, Vertices = points };
            ((SampleLineGroup)sampleLineGroupId.Target).SampleLines.Add(line);
            return new ObjectId(line);
        }
    }
}

namespace Autodesk.Civil.DatabaseServices.Styles
{
    public class StylesRoot
    {
        public LabelStylesRoot LabelStyles = new LabelStylesRoot();
    }

    public class PropertyBoolean
    {
        [XmlAttribute] public bool Value = true;
    }

    public class LabelStyleLabelProperties
    {
        public PropertyBoolean Visibility = new PropertyBoolean();
    }

    public class LabelStyle
    {
        public LabelStyleLabelProperties Label = new LabelStyleLabelProperties();
    }

    /// <summary>The label styles of one label type, whose default style the plug-in reads and writes.</summary>
    public class LabelStylesNode
    {
        public LabelStyle DefaultLabelStyle = new LabelStyle();
    }

    public class LabelStylesRoot
    {
        public LabelStylesNode PointLabelStyles = new LabelStylesNode();
        public SurfaceLabelStylesRoot SurfaceLabelStyles = new SurfaceLabelStylesRoot();
        public ParcelLabelStylesRoot ParcelLabelStyles = new ParcelLabelStylesRoot();
        public AlignmentLabelStylesRoot AlignmentLabelStyles = new AlignmentLabelStylesRoot();
        public ProfileLabelStylesRoot ProfileLabelStyles = new ProfileLabelStylesRoot();
        public ProfileViewLabelStylesRoot ProfileViewLabelStyles = new ProfileViewLabelStylesRoot();
        public LabelStylesNode SampleLineLabelStyles = new LabelStylesNode();
        public SectionLabelStylesRoot SectionLabelStyles = new SectionLabelStylesRoot();
        public SectionViewLabelStylesRoot SectionViewLabelStyles = new SectionViewLabelStylesRoot();
        public PipeLabelStylesRoot PipeLabelStyles = new PipeLabelStylesRoot();
        public LabelStylesNode StructureLabelStyles = new LabelStylesNode();
        public LabelStylesNode IntersectionLabelStyles = new LabelStylesNode();
        public LabelStylesNode ViewFrameLabelStyles = new LabelStylesNode();
        public MatchLineLabelStylesRoot MatchLineLabelStyles = new MatchLineLabelStylesRoot();
    }

    public class SurfaceLabelStylesRoot
    {
        public LabelStylesNode ContourLabelStyles = new LabelStylesNode();
        public LabelStylesNode SlopeLabelStyles = new LabelStylesNode();
        public LabelStylesNode SpotElevationLabelStyles = new LabelStylesNode();
        public LabelStylesNode WatershedLabelStyles = new LabelStylesNode();
    }

    public class ParcelLabelStylesRoot
    {
        public LabelStylesNode AreaLabelStyles = new LabelStylesNode();
        public LabelStylesNode LineLabelStyles = new LabelStylesNode();
        public LabelStylesNode CurveLabelStyles = new LabelStylesNode();
    }

    public class AlignmentLabelStylesRoot
    {
        public LabelStylesNode MinorStationLabelStyles = new LabelStylesNode();
        public LabelStylesNode MajorStationLabelStyles = new LabelStylesNode();
        public LabelStylesNode StationOffsetLabelStyles = new LabelStylesNode();
        public LabelStylesNode LineLabelStyles = new LabelStylesNode();
        public LabelStylesNode CurveLabelStyles = new LabelStylesNode();
        public LabelStylesNode SpiralLabelStyles = new LabelStylesNode();
        public LabelStylesNode TangentIntersectionLabelStyles = new LabelStylesNode();
        public LabelStylesNode GeometryPointLabelStyles = new LabelStylesNode();
    }

    public class ProfileLabelStylesRoot
    {
        public LabelStylesNode MinorStationLabelStyles = new LabelStylesNode();
        public LabelStylesNode MajorStationLabelStyles = new LabelStylesNode();
        public LabelStylesNode GradeBreakLabelStyles = new LabelStylesNode();
        public LabelStylesNode LineLabelStyles = new LabelStylesNode();
        public LabelStylesNode CurveLabelStyles = new LabelStylesNode();
    }

    public class ProfileViewLabelStylesRoot
    {
        public LabelStylesNode StationElevationLabelStyles = new LabelStylesNode();
        public LabelStylesNode DepthLabelStyles = new LabelStylesNode();
    }

    public class SectionLabelStylesRoot
    {
        public LabelStylesNode MajorOffsetLabelStyles = new LabelStylesNode();
        public LabelStylesNode MinorOffsetLabelStyles = new LabelStylesNode();
        public LabelStylesNode GradeBreakLabelStyles = new LabelStylesNode();
        public LabelStylesNode SegmentLabelStyles = new LabelStylesNode();
    }

    public class SectionViewLabelStylesRoot
    {
        public LabelStylesNode OffsetElevationLabelStyles = new LabelStylesNode();
        public LabelStylesNode GradeLabelStyles = new LabelStylesNode();
    }

    public class PipeLabelStylesRoot
    {
        public LabelStylesNode PlanProfileLabelStyles = new LabelStylesNode();
        public LabelStylesNode CrossSectionLabelStyles = new LabelStylesNode();
    }

    public class MatchLineLabelStylesRoot
    {
        public LabelStylesNode LeftLabelStyles = new LabelStylesNode();
        public LabelStylesNode RightLabelStyles = new LabelStylesNode();
    }
}
