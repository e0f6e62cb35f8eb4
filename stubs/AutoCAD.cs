// Stand-in for the CAD host's API (not the real product): the Autodesk.AutoCAD types that the
// plug-in calls, under their real names. The drawing is held in memory and kept in an XML file.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.DatabaseServices;
using Autodesk.Civil.DatabaseServices.Styles;

namespace Autodesk.AutoCAD.Runtime
{
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class CommandMethodAttribute : Attribute
    {
        public CommandMethodAttribute(string globalName) { GlobalName = globalName; }
        public string GlobalName { get; }
    }
}

namespace Autodesk.AutoCAD.ApplicationServices
{
    public static class Application
    {
        public static DocumentCollection DocumentManager { get; } = new DocumentCollection();
        public static object AcadApplication => new Interop.AcadApplication();
        public static DialogResult ShowModalDialog(Form formToShow) => formToShow.ShowDialog();
    }

    public class DocumentCollection
    {
        public Document MdiActiveDocument { get; internal set; }
    }

    public class Document
    {
        int locks;
        internal Document(Database database) { Database = database; }
        public Database Database { get; }
        public DocumentLock LockDocument() { locks++; return new DocumentLock(this); }
        public DocumentLockMode LockMode() => locks > 0 ? DocumentLockMode.Write : DocumentLockMode.NotLocked;
        internal void Unlock() => locks--;
    }

    /// <summary>Holds the document locked until it is disposed.</summary>
    public sealed class DocumentLock : IDisposable
    {
        readonly Document document;
        internal DocumentLock(Document document) { this.document = document; }
        public void Dispose() => document.Unlock();
    }

    public enum DocumentLockMode { NotLocked, Write }
}

namespace Autodesk.AutoCAD.Interop
{
    public class AcadApplication
    {
        public AcadDocument ActiveDocument => new AcadDocument();
    }

    public class AcadDocument
    {
        /// <summary>
        /// This stub only prints a line, unlike AutoCAD, where Regen redraws the drawing in the
        /// viewports.
        /// </summary>
        public void Regen(Common.AcRegenType whichViewports) => Console.WriteLine("Regenerating model.");
    }
}

namespace Autodesk.AutoCAD.Interop.Common
{
    public enum AcRegenType { acAllViewports }
}

namespace Autodesk.AutoCAD.Geometry
{
    public struct Point2d
    {
        public Point2d(double x, double y) { X = x; Y = y; }
        [XmlAttribute] public double X;
        [XmlAttribute] public double Y;
    }

    public struct Point3d
    {
        public Point3d(double x, double y, double z) { X = x; Y = y; Z = z; }
        [XmlAttribute] public double X;
        [XmlAttribute] public double Y;
        [XmlAttribute] public double Z;
    }

    public class Point2dCollection : List<Point2d> { }

    public class Point3dCollection : List<Point3d> { }
}

namespace Autodesk.AutoCAD.DatabaseServices
{
    public enum OpenMode { ForRead, ForWrite }

    public struct ObjectId
    {
        internal readonly DBObject Target;
        internal ObjectId(DBObject target) { Target = target; }
    }

    public class ObjectIdCollection : List<ObjectId>
    {
        internal ObjectIdCollection(IEnumerable<DBObject> objects) : base(objects.Select(o => new ObjectId(o))) { }
    }

    public abstract class DBObject { }

    public abstract class Entity : DBObject
    {
        [XmlAttribute] public string Layer = "0";
    }

    public class Line : Entity
    {
        public Point3d StartPoint;
        public Point3d EndPoint;
    }

    public class Polyline : Entity
    {
        [XmlElement("Vertex")] public Point2dCollection Vertices = new Point2dCollection();
        public int NumberOfVertices => Vertices.Count;
        public Point2d GetPoint2dAt(int index) => Vertices[index];
    }

    /// <summary>The drawing: the saved file's root, holding the label styles and model space.</summary>
    [XmlRoot("Drawing")]
    public class Database
    {
        public StylesRoot Styles = new StylesRoot();
        [XmlArrayItem(typeof(Line)), XmlArrayItem(typeof(Polyline)), XmlArrayItem(typeof(TinSurface)), XmlArrayItem(typeof(Alignment))]
        public List<Entity> ModelSpace = new List<Entity>();
        public TransactionManager TransactionManager => new TransactionManager();
        public ObjectId BlockTableId => new ObjectId(new BlockTable(ModelSpace));
        internal ObjectIdCollection IdsOf<T>() where T : Entity => new ObjectIdCollection(ModelSpace.OfType<T>());
    }

    public class TransactionManager
    {
        public Transaction StartTransaction() => new Transaction();
    }

    /// <summary>Objects are changed in place, so committing has nothing left to do.</summary>
    public class Transaction : IDisposable
    {
        /// <summary>
        /// The open mode is ignored here, unlike AutoCAD, which throws when an object opened
        /// ForRead is changed.
        /// </summary>
        public DBObject GetObject(ObjectId id, OpenMode mode) => id.Target;
        public void Commit() { }
        /// <summary>
        /// Nothing is rolled back here, unlike AutoCAD, where disposing a transaction that was not
        /// committed undoes its changes.
        /// </summary>
        public void Dispose() { }
    }

    public class BlockTable : DBObject
    {
        readonly List<Entity> modelSpace;
        internal BlockTable(List<Entity> modelSpace) { this.modelSpace = modelSpace; }
        /// <summary>
        /// Every key gives model space in this stub, unlike AutoCAD, which throws for a name that
        /// is not in the table.
        /// </summary>
        public ObjectId this[string key] => new ObjectId(new BlockTableRecord(modelSpace));
    }

    public class BlockTableRecord : DBObject, IEnumerable<ObjectId>
    {
        public const string ModelSpace = "*Model_Space";
        readonly List<Entity> entities;
        internal BlockTableRecord(List<Entity> entities) { this.entities = entities; }
        public IEnumerator<ObjectId> GetEnumerator() => entities.Select(e => new ObjectId(e)).ToList().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
