using System;
using System.Windows.Forms;

namespace Autodesk.Civil.Custom.Controls
{
    /// <summary>
    /// Handlers receive the raised row data in a RowEventArgs; sender is whichever object raised
    /// it.
    /// </summary>
    public delegate void RowEventHandler(Object sender, RowEventArgs e);

    /// <summary>
    /// Carries the row the event is raised for.
    /// </summary>
    public class RowEventArgs : EventArgs
    {
        public RowEventArgs(DataGridViewRow row)
        {
            Row = row;
        }

        public DataGridViewRow Row { get; }
    }
}
