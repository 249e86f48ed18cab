using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using BriveVik.Common.Controls.Buttons;
using BriveVik.Data.Aggregation;
using BriveVik.Data.Common.Winforms;
using BriveVik.Data.Matching.Tags;

namespace BriveVik.Data.Matching.Internal
{
	/// <summary>
	/// Drop-down button listing the macros (tags) that can be inserted into a text: first the map
	/// macros (TargetTags), then the data macros (SourceTags). For a data macro the owner is asked
	/// which aggregation modes it may take (AggregationModesForTagRequested); with several modes the
	/// macro gets a sub-menu, one entry per mode, the default mode in bold. Choosing an entry raises
	/// TagSelected with a copy of the tag carrying the chosen mode.
	/// </summary>
	public class TextMakroButton : DropDownButton
	{
		public TextMakroButton()
		{
			base.DropDownOpening += this.TextMakroButton_DropDownOpening;
		}

		public event TagSelectedEventHandler TagSelected;

		public event AggregationModesForTagRequestedHandler AggregationModesForTagRequested;

		/// <summary>Data macros; null when none are offered.</summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public List<Tag> SourceTags { get; set; }

		/// <summary>Map macros; null when none are offered.</summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public List<Tag> TargetTags { get; set; }

		/// <summary>Shown (disabled) in place of the data macros when SourceTags is null.</summary>
		[DefaultValue(null)]
		public string MissingSourceTagsInfoText { get; set; }

		/// <summary>Shown (disabled) when there is no macro at all.</summary>
		[DefaultValue(null)]
		public string NoTagsInfoText { get; set; }

		/// <summary>
		/// Drops the built menu; it is built again on the next opening.
		/// </summary>
		public void Reset()
		{
			this.DropDownItems.Clear();
		}

		private void TextMakroButton_DropDownOpening(object sender, EventArgs e)
		{
			var items = this.DropDownItems;
			items.Clear();
			bool any = false;

			if (this.TargetTags != null && this.TargetTags.Count > 0)
			{
				foreach (var tag in this.TargetTags)
					items.Add(this.CreateItem(tag, null, AggregationMode.None, false));
				any = true;
			}

			if (this.SourceTags != null && this.SourceTags.Count > 0)
			{
				if (any)
					items.Add(new ToolStripSeparator());
				foreach (var tag in this.SourceTags)
					items.Add(this.CreateSourceItem(tag));
				any = true;
			}
			else if (this.SourceTags == null && !string.IsNullOrEmpty(this.MissingSourceTagsInfoText))
			{
				if (any)
					items.Add(new ToolStripSeparator());
				items.Add(new ToolStripMenuItem(this.MissingSourceTagsInfoText) { Enabled = false });
			}

			if (!any && !string.IsNullOrEmpty(this.NoTagsInfoText))
				items.Add(new ToolStripMenuItem(this.NoTagsInfoText) { Enabled = false });
		}

		private ToolStripItem CreateSourceItem(Tag tag)
		{
			var args = new AggregationModesForTagRequestedArgs(tag);
			this.AggregationModesForTagRequested?.Invoke(this, args);
			var modes = args.AggregationModes;
			if (modes == null || modes.Count == 0)
				return this.CreateItem(tag, null, AggregationMode.None, false);
			if (modes.Count == 1)
				return this.CreateItem(tag, null, modes[0], true);

			var menu = new ToolStripMenuItem(tag.ColumnCaption ?? tag.ColumnName);
			foreach (var mode in modes)
			{
				var description = mode == AggregationMode.None ? tag.ColumnCaption ?? tag.ColumnName : AggregationModeProvider.GetAggregationModeObject(mode).Description;
				var item = this.CreateItem(tag, description, mode, true);
				if (mode == args.DefaultAggregationMode)
					item.Font = new Font(item.Font, FontStyle.Bold);
				menu.DropDownItems.Add(item);
			}
			return menu;
		}

		private ToolStripMenuItem CreateItem(Tag tag, string text, AggregationMode mode, bool setMode)
		{
			var item = new ToolStripMenuItem(text ?? tag.ColumnCaption ?? tag.ColumnName);
			item.Click += (s, e) =>
			{
				var selected = (Tag)tag.Clone();
				if (setMode)
					selected.AggregationMode = mode == AggregationMode.None ? (AggregationMode?)null : mode;
				this.TagSelected?.Invoke(this, new TagSelectedEventArgs(selected));
			};
			return item;
		}
	}
}
