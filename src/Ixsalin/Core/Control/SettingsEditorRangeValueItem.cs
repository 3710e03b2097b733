using System;

namespace Ixsalin.Core.Control
{
	/// <summary>
	/// A row for a range value control; its Value is the control's value.
	/// </summary>
	public class SettingsEditorRangeValueItem : SettingsEditorItemBase , ISettingsEditorRangeValueItem
	{
		private RangeControlValueDisplayType displayType;

		public SettingsEditorRangeValueItem( string id , string title , EventHandler valueChanged , IRangeValueControl range , bool canEdit , bool isVisible ) : base( id , SettingsEditorItemType.RangeValue , title , valueChanged )
		{
			RangeControl = range;
			CanEdit = canEdit;
			IsVisible = isVisible;
			AddListen( range , FireValueChanged );
		}

		public IRangeValueControl RangeControl { get; private set; }

		public double Value
		{
			get { return RangeControl.Value; }
			set { RangeControl.Value = value; }
		}

		public RangeControlValueDisplayType DisplayType
		{
			get { return displayType; }
			set { UpdateStruct( ref displayType , value , "DisplayType" ); }
		}
	}

	public class SettingsEditorRangeControlItemBinding : ISettingsEditorItemBinding
	{
		public SettingsEditorRangeControlItemBinding( string title , object source , string property )
		{
			var range = (IRangeValueControl)source.GetType().GetProperty( property ).GetValue( source , null );
			Item = new SettingsEditorRangeValueItem( property , title , null , range , true , true );
		}

		public SettingsEditorRangeValueItem Item { get; private set; }

		public void RefreshValue()
		{
			Item.FireChange( "Value" );
		}
	}
}
