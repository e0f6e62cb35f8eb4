using System.Drawing;
using System.Windows.Forms;

namespace C3D_WeltatorNET
{
	/// <summary>
	/// A TreeView whose state images are three check boxes, in the order of LabelControl's
	/// STATE_UNCHECKED, STATE_CHECKED and STATE_MIXED, so a node's StateImageIndex shows its state.
	/// </summary>
	public class ThreeStateTreeView : TreeView
	{
		public ThreeStateTreeView()
		{
			ImageList states = new ImageList();
			states.ImageSize = new Size(16, 16);
			for (int state = 0; state < 3; state++)
			{
				Bitmap image = new Bitmap(16, 16);
				using (Graphics g = Graphics.FromImage(image))
				{
					Rectangle box = new Rectangle(1, 1, 13, 13);
					if (state == 2) ControlPaint.DrawMixedCheckBox(g, box, ButtonState.Checked);
					else ControlPaint.DrawCheckBox(g, box, state == 1 ? ButtonState.Checked : ButtonState.Normal);
				}
				states.Images.Add(image);
			}
			StateImageList = states;
		}
	}
}
