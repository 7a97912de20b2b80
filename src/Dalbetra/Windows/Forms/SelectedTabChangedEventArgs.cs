/*
 * Carries the tab button that became selected, for selected-tab-changed event handlers.
 */
using System;

namespace Dalbetra.Windows.Forms
{
	public class SelectedTabChangedEventArgs : EventArgs
	{
		public readonly TabStripButton SelectedTab;

		public SelectedTabChangedEventArgs
			(
			TabStripButton tab
			)
		{
			SelectedTab = tab;
		}
	}
}
