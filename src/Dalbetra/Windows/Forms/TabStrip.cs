/*
 * Turns a ToolStrip into a tab bar. Setting SelectedTab marks only the matching TabStripButton as
 * selected, clears every other tab, repaints and raises SelectedTabChanged. TabStripButton clicks
 * feed that same setter. A nested renderer, installed in the constructor and holding the strip,
 * reads the FlipButtons, UseVisualStyles and RenderStyle settings on every paint to draw the tabs.
 * It hands background, border, images, other buttons and text to a system, professional or manager
 * renderer picked by RenderStyle, so each setting only needs to repaint when it changes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace Dalbetra.Windows.Forms
{
	/// <summary>
	/// A ToolStrip whose TabStripButtons act as tabs: one of them is selected at a time.
	/// </summary>
	public class TabStrip : ToolStrip
	{
		/// <summary>
		/// Written only by the SelectedTab setter; null leaves no tab marked.
		/// </summary>
		private TabStripButton selectedTab;
		private bool flipButtons;
		private bool useVisualStyles;
		/// <summary>
		/// ManagerRenderMode by default, so Background uses ToolStripManager.Renderer until
		/// RenderStyle is set.
		/// </summary>
		private ToolStripRenderMode renderStyle = ToolStripRenderMode.ManagerRenderMode;

		public TabStrip()
		{
			GripStyle = ToolStripGripStyle.Hidden;
			// Replaces the default renderer; the strip's settings are read from it at paint time,
			// not copied here.
			Renderer = new TabStripRenderer(this);
		}

		public event EventHandler<SelectedTabChangedEventArgs> SelectedTabChanged;

		public TabStripButton SelectedTab
		{
			get { return selectedTab; }
			set
			{
				// Re-selecting the current tab, for example by clicking it again, raises no event
				// and causes no repaint.
				if (value == selectedTab)
				{
					return;
				}

				selectedTab = value;
				// Items that are not TabStripButtons are skipped. Example: for tabs A, B and C,
				// setting B leaves A false, B true and C false.
				foreach (ToolStripItem item in Items)
				{
					TabStripButton tab = item as TabStripButton;
					if (tab != null)
					{
						tab.IsSelected = tab == value;
					}
				}

				Invalidate();
				// Raised only after every tab's flag is updated, so handlers see a consistent
				// strip; the argument may be null.
				if (SelectedTabChanged != null)
				{
					SelectedTabChanged(this, new SelectedTabChangedEventArgs(value));
				}
			}
		}

		/// <summary>
		/// Tabs open downwards, for a strip that sits under its pages.
		/// </summary>
		public bool FlipButtons
		{
			get { return flipButtons; }
			set { flipButtons = value; Invalidate(); }
		}

		/// <summary>
		/// The renderer that draws the strip behind the tabs.
		/// </summary>
		public ToolStripRenderMode RenderStyle
		{
			get { return renderStyle; }
			set { renderStyle = value; Invalidate(); }
		}

		/// <summary>
		/// Tabs are drawn by the system's visual styles where they are available.
		/// </summary>
		public bool UseVisualStyles
		{
			get { return useVisualStyles; }
			set { useVisualStyles = value; Invalidate(); }
		}

		private class TabStripRenderer : ToolStripRenderer
		{
			/// <summary>
			/// Static and shared by every TabStrip; they hold no per-strip state.
			/// </summary>
			private static readonly ToolStripRenderer SystemRenderer = new ToolStripSystemRenderer();
			private static readonly ToolStripRenderer ProfessionalRenderer = new ToolStripProfessionalRenderer();
			private readonly TabStrip strip;

			public TabStripRenderer
				(
				TabStrip strip
				)
			{
				this.strip = strip;
			}

			private ToolStripRenderer Background
			{
				get
				{
					if (strip.RenderStyle == ToolStripRenderMode.System)
					{
						return SystemRenderer;
					}

					// Any other mode, including Custom, falls back to the manager's current
					// renderer, looked up on each call.
					return strip.RenderStyle == ToolStripRenderMode.Professional ? ProfessionalRenderer : ToolStripManager.Renderer;
				}
			}

			protected override void OnRenderToolStripBackground(ToolStripRenderEventArgs e)
			{
				Background.DrawToolStripBackground(e);
			}

			protected override void OnRenderToolStripBorder(ToolStripRenderEventArgs e)
			{
				Background.DrawToolStripBorder(e);
			}

			protected override void OnRenderItemImage(ToolStripItemImageRenderEventArgs e)
			{
				Background.DrawItemImage(e);
			}

			protected override void OnRenderButtonBackground(ToolStripItemRenderEventArgs e)
			{
				TabStripButton tab = e.Item as TabStripButton;
				if (tab == null)
				{
					Background.DrawButtonBackground(e);
					return;
				}

				// Item-relative bounds, because the Graphics passed for an item background is
				// already offset to the item.
				Rectangle r = new Rectangle(Point.Empty, tab.Size);
				if (strip.UseVisualStyles && TabRenderer.IsSupported)
				{
					// IsSelected is the strip's tab choice, while ToolStripItem.Selected is mouse
					// hover; hover maps to Hot only on an unselected tab.
					TabRenderer.DrawTabItem(e.Graphics, r, tab.IsSelected ? TabItemState.Selected : tab.Selected ? TabItemState.Hot : TabItemState.Normal);
					return;
				}

				// Without visual styles, unselected tabs draw no background and show the strip
				// behind them.
				if (!tab.IsSelected)
				{
					return;
				}

				// The open side of the tab faces the pages: down, or up when flipped.
				int top = strip.FlipButtons ? r.Bottom - 1 : r.Top;
				// Example: a 25-pixel-high tab gives top 0 and bottom 24, so the outline runs up
				// the left side, across the top and down the right side, leaving the bottom open;
				// flipped, top and bottom swap.
				int bottom = strip.FlipButtons ? r.Top : r.Bottom - 1;
				e.Graphics.FillRectangle(SystemBrushes.Window, r);
				// Uses Right - 1 because Right is one pixel past the tab, so lines drawn there
				// would fall outside it.
				e.Graphics.DrawLines(SystemPens.ControlDark, new[] { new Point(r.Left, bottom), new Point(r.Left, top), new Point(r.Right - 1, top), new Point(r.Right - 1, bottom) });
			}

			protected override void OnRenderItemText(ToolStripItemTextRenderEventArgs e)
			{
				TabStripButton tab = e.Item as TabStripButton;
				// The selected tab gets its own font and colour, a hovered tab only its colour,
				// and other items keep the defaults in e.
				if (tab != null && tab.IsSelected)
				{
					e.TextFont = tab.SelectedFont;
					e.TextColor = tab.SelectedTextColor;
				}
				else if (tab != null && tab.Selected)
				{
					e.TextColor = tab.HotTextColor;
				}

				Background.DrawItemText(e);
			}
		}
	}
}
