namespace Ixsalin.Core.Control
{
	/// <summary>
	/// A row that shows a smart range; the range itself carries the value.
	/// </summary>
	public class SettingsEditorSmartRangeValueItem<TRange> : SettingsEditorItemBase
	{
		protected SettingsEditorSmartRangeValueItem( string id , SettingsEditorItemType type , string title , TRange range , bool canEdit , bool isVisible ) : base( id , type , title , null )
		{
			Range = range;
			CanEdit = canEdit;
			IsVisible = isVisible;
		}

		public TRange Range { get; private set; }
	}

	public class SettingsEditorSmartRangeIntValueItem : SettingsEditorSmartRangeValueItem<ISmartRangeInt> , ISettingsEditorSmartRangeIntValueItem
	{
		public SettingsEditorSmartRangeIntValueItem( string id , string title , ISmartRangeInt range , bool canEdit , bool isVisible ) : base( id , SettingsEditorItemType.SmartRangeInt , title , range , canEdit , isVisible )
		{
		}
	}

	public class SettingsEditorSmartRangeDoubleValueItem : SettingsEditorSmartRangeValueItem<ISmartRangeDouble> , ISettingsEditorSmartRangeDoubleValueItem
	{
		public SettingsEditorSmartRangeDoubleValueItem( string id , string title , ISmartRangeDouble range , bool canEdit , bool isVisible ) : base( id , SettingsEditorItemType.SmartRangeDouble , title , range , canEdit , isVisible )
		{
		}
	}

	public class SettingsEditorSmartRangeTimeSpanValueItem : SettingsEditorSmartRangeValueItem<ISmartRangeTimeSpan> , ISettingsEditorSmartRangeTimeSpanValueItem
	{
		public SettingsEditorSmartRangeTimeSpanValueItem( string id , string title , ISmartRangeTimeSpan range , bool canEdit , bool isVisible ) : base( id , SettingsEditorItemType.SmartRangeTimeSpan , title , range , canEdit , isVisible )
		{
		}
	}
}
