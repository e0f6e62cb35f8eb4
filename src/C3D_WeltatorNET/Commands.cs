/*
 * Registers four AutoCAD commands. Each one creates its own dialog and shows it modally through
 * the AutoCAD application, so the command blocks until that dialog closes. It then calls Update
 * and Dispose on the dialog, in that order.
 */
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;

namespace C3D_WeltatorNET
{
    public class Commands
    {
        public Commands()
        {
        }
 
        [CommandMethod("ShowHideLabels")]
        public static void ShowHideLabels()
        {
            LabelControl dialog = new LabelControl();
            Application.ShowModalDialog(dialog);
            // ShowModalDialog returns only after the dialog closes, so Update runs on the closed
            // dialog and Dispose then releases it. The other three commands repeat this order.
            dialog.Update();
            dialog.Dispose();
        }

        [CommandMethod("ImportBreaklines")]
        public static void ImportBreaklines()
        {
            ImportBreaklines dialog = new ImportBreaklines();
            Application.ShowModalDialog(dialog);
            dialog.Update();
            dialog.Dispose();
        }

        [CommandMethod("ExportCivilData")]
        public static void ExportCivilData()
        {
            RD5_TP5 dialog = new RD5_TP5();
            Application.ShowModalDialog(dialog);
            dialog.Update();
            dialog.Dispose();

        }

        [CommandMethod("CreateSectionsFromObjects")]
        public static void CreateSectionsFromObjects()
        {
            D22 dialog = new D22();
            Application.ShowModalDialog(dialog);
            dialog.Update();
            dialog.Dispose();

        }

    }
}
