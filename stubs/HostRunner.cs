// Stand-in for the CAD host's start (not the real product): opens a drawing file, loads the
// plug-in, runs the command named, as the host does, and saves the drawing back.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;

namespace AcadHost
{
    public static class HostRunner
    {
        [STAThread]
        public static int Main(string[] args)
        {
            if (args.Length != 3)
            {
                Console.Error.WriteLine("usage: AcadHost.exe DRAWING PLUGIN.dll COMMAND");
                return 2;
            }
            // Unlike AutoCAD, which also runs instance command methods, only public static ones
            // are found.
            MethodInfo command = Assembly.LoadFrom(args[1]).GetTypes()
                .SelectMany(t => t.GetMethods(BindingFlags.Public | BindingFlags.Static))
                .FirstOrDefault(m => m.GetCustomAttributes<CommandMethodAttribute>()
                    .Any(a => string.Equals(a.GlobalName, args[2], StringComparison.OrdinalIgnoreCase)));
            if (command == null)
            {
                Console.Error.WriteLine("Unknown command: " + args[2]);
                return 1;
            }
            XmlSerializer serializer = new XmlSerializer(typeof(Database));
            Database database;
            // Drawings are XML here, not DWG as in AutoCAD.
            using (Stream stream = File.OpenRead(args[0])) database = (Database)serializer.Deserialize(stream);
            Application.DocumentManager.MdiActiveDocument = new Document(database);
            command.Invoke(null, null);
            using (Stream stream = File.Create(args[0])) serializer.Serialize(stream, database);
            return 0;
        }
    }
}
