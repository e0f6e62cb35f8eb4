using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;

namespace C3D_WeltatorNET
{
    public class Commands
    {
        public Commands()
        {
        }
 
        /// <summary>
        /// Static command methods are registered by name with AutoCAD, so no Commands instance is
        /// needed to run them.
        /// </summary>
        [CommandMethod("ShowHideLabels")]
        public static void ShowHideLabels()
        {
            LabelControl _SLi = new LabelControl();
            // ShowModalDialog blocks until the dialog closes, so the Update call below runs only
            // after the user has finished with it.
            Application.ShowModalDialog(_SLi);
            _SLi.Update();
            _SLi.Dispose();
        }

        [CommandMethod("ImportBreaklines")]
        public static void ImportBreaklines()
        {
            ImportBreaklines _SLi = new ImportBreaklines();
            Application.ShowModalDialog(_SLi);
            _SLi.Update();
            _SLi.Dispose();
        }

        [CommandMethod("ExportCivilData")]
        public static void ExportCivilData()
        {
            RD5_TP5 _SLi = new RD5_TP5();
            Application.ShowModalDialog(_SLi);
            _SLi.Update();
            _SLi.Dispose();

        }

        [CommandMethod("CreateSectionsFromObjects")]
        public static void CreateSectionsFromObjects()
        {
            D22 _SLi = new D22();
            Application.ShowModalDialog(_SLi);
            _SLi.Update();
            _SLi.Dispose();

        }

    }
}
