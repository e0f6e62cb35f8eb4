using System;
using System.Windows.Forms;

namespace Autodesk.Civil.Custom.Controls
{
    /// <summary>
    /// Handlers receive the raised column data in a ColumnEventArgs; sender is whichever object
    /// raised it.
    /// </summary>
    public delegate void ColumnEventHandler(Object sender, ColumnEventArgs e);

    /// <summary>
    /// Carries the column the event is raised for.
    /// </summary>
    public class ColumnEventArgs : EventArgs
    {
        public ColumnEventArgs(DataGridViewColumn column)
        {
            Column = column;
        }

        public DataGridViewColumn Column { get; }
    }
}
