/*
 * Keeps each tab's own selected flag and mirrors it into Checked. A click goes through the owning
 * TabStrip's SelectedTab, so the strip also clears its other tabs, and the strip's renderer reads
 * the three style properties.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Dalbetra.Windows.Forms
{
	/// <summary>
	/// A tab of a TabStrip; a click makes it the strip's one selected tab.
	/// </summary>
	public class TabStripButton : ToolStripButton
	{
		private bool isSelected;

		public TabStripButton()
		{
			SelectedFont = Control.DefaultFont;
			SelectedTextColor = SystemColors.ControlText;
			HotTextColor = SystemColors.HotTrack;
		}

		public bool IsSelected
		{
			get { return isSelected; }
			set
			{
				isSelected = value;
				Checked = value;
				Invalidate();
			}
		}

		public Font SelectedFont { get; set; }

		public Color SelectedTextColor { get; set; }

		public Color HotTextColor { get; set; }

		protected override void OnClick
			(
			System.EventArgs e
			)
		{
			// A button outside a TabStrip still raises Click but never becomes selected.
			TabStrip strip = Owner as TabStrip;
			if (strip != null)
			{
				strip.SelectedTab = this;
			}

			base.OnClick(e);
		}
	}
}
