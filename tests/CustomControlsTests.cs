/*
 * Checks that ColumnEventHandler and RowEventHandler hand their handler the very column or row
 * given to the ColumnEventArgs or RowEventArgs constructor, using one shared variable that each
 * handler overwrites in turn.
 */
using System.Windows.Forms;
using Autodesk.Civil.Custom.Controls;
using Xunit;

namespace C3D_WeltatorNET.Tests
{
    public class CustomControlsTests
    {
        [Fact]
        public void ColumnAndRowHandlers_ReceiveTheColumnAndRowRaised()
        {
            DataGridViewColumn column = new DataGridViewTextBoxColumn();
            DataGridViewRow row = new DataGridViewRow();
            object seen = null;
            ColumnEventHandler onColumn = (sender, e) => seen = e.Column;
            RowEventHandler onRow = (sender, e) => seen = e.Row;

            onColumn(this, new ColumnEventArgs(column));
            Assert.Same(column, seen);
            onRow(this, new RowEventArgs(row));
            Assert.Same(row, seen);
        }
    }
}
