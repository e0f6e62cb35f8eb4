/*
 * Helpers shared by the dialog and label tests. The assembly attribute makes xUnit run tests one
 * at a time, because the tests share process-wide state: the open forms, the static document
 * manager and the console. Run writes the drawing with XmlSerializer to a temporary file and
 * passes its path to AcadHost.HostRunner.Main. It drives the windows from a Windows Forms timer
 * whose Tick handler shares next, ticks and failure with the rest of Run. The steps use Find,
 * Click and Dismiss to reach controls by name and to read message boxes.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Serialization;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.DatabaseServices.Styles;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace C3D_WeltatorNET.Tests
{
    /// <summary>
    /// Runs a command as a user would: the drawing goes to a file, the stand-in host opens it,
    /// loads the plug-in and runs the command, each step acts on the window on top in turn, and
    /// the saved drawing is read back.
    /// </summary>
    static class Host
    {
        public static Database Run(Database drawing, string command, params Action<Form>[] steps)
        {
            // GetTempFileName creates an empty file, which File.Create then truncates and the
            // serializer fills with the drawing's XML.
            string path = Path.GetTempFileName();
            XmlSerializer serializer = new XmlSerializer(typeof(Database));
            using (Stream stream = File.Create(path)) serializer.Serialize(stream, drawing);
            // next is the index of the step to run, and ticks counts timer ticks since the last
            // step while a window is visible. failure keeps only the first exception, which is
            // thrown after Main returns.
            int next = 0, ticks = 0;
            Exception failure = null;
            // A Windows Forms timer ticks on this thread and only while a message loop runs, as it
            // does while the command's modal dialog is shown inside Main.
            Timer timer = new Timer { Interval = 100 };
            timer.Tick += (sender, e) =>
            {
                // The last visible open form is the newest one, such as a message box shown over
                // the dialog.
                Form top = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible);
                // Each step waits for the third tick with a window up, about 300 ms, so the window
                // can finish opening. Short-circuiting means ticks is not counted while no window
                // is visible.
                if (top == null || ++ticks < 3) return;
                if (next < steps.Length)
                {
                    Action<Form> step = steps[next++];
                    ticks = 0;
                    // The step is queued onto the window's thread instead of running inside Tick.
                    // Only the first exception any step throws is kept.
                    top.BeginInvoke((Action)(() => { try { step(top); } catch (Exception ex) { failure = failure ?? ex; } }));
                }
                else if (ticks > 50)
                {
                    // A window still on top more than 50 ticks (about 5 seconds) after the last
                    // step is recorded as a failure. It is then closed so that Main can return.
                    failure = failure ?? new Exception(top.Text + " is still open after the last step");
                    top.Close();
                }
            };
            timer.Start();
            try
            {
                // Main gets the drawing file, the path of the plug-in assembly that holds
                // Commands, and the command name, and it must return 0.
                Assert.Equal(0, AcadHost.HostRunner.Main(new[] { path, typeof(Commands).Assembly.Location, command }));
            }
            finally
            {
                timer.Dispose();
            }
            if (failure != null) throw failure;
            // If fewer steps ran than were given, the windows closed early; the message names the
            // first step that did not run.
            Assert.True(next == steps.Length, "the dialog closed before step " + (next + 1));
            try
            {
                // Reads back what the command left in the file, then deletes the file whether or
                // not reading succeeds.
                using (Stream stream = File.OpenRead(path)) return (Database)serializer.Deserialize(stream);
            }
            finally
            {
                File.Delete(path);
            }
        }

        /// <summary>
        /// Searches child controls at any depth; Single throws unless exactly one control has that
        /// name.
        /// </summary>
        public static T Find<T>(Form form, string name) where T : Control => (T)form.Controls.Find(name, true).Single();

        public static void Click(Form form, string button) => Find<Button>(form, button).PerformClick();

        /// <summary>Closes a message box and gives its text.</summary>
        public static string Dismiss(Form box)
        {
            Assert.Contains("MessageBox", box.GetType().Name);
            // The text is read by reflection from the private field msgbox_text, so this works
            // only with a message box form that has that field.
            string text = (string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box);
            box.Close();
            return text;
        }

        public static PropertyBoolean Visibility(LabelStylesNode styles) => styles.DefaultLabelStyle.Label.Visibility;
    }
}
