using System;

namespace Ixsalin.Core.Control
{
	public class SettingsEditorTextItem : SettingsEditorValueItem<string> , ISettingsEditorTextItem
	{
		public SettingsEditorTextItem( string id , string title , EventHandler valueChanged , string value , bool canEdit , bool isVisible ) : base( id , SettingsEditorItemType.Text , title , valueChanged , value , canEdit , isVisible )
		{
		}
	}

	public class SettingsEditorTextItemBinding : SettingsEditorItemBinding<SettingsEditorTextItem , string>
	{
		public SettingsEditorTextItemBinding( string title , object source , string property , bool allowEdit ) : base( source , property )
		{
			Item = new SettingsEditorTextItem( property , title , OnItemChanged , SourceValue , allowEdit , true );
		}
	}

	public class SettingsEditorTextHandlerItem : SettingsEditorItemHandlerBase<string> , ISettingsEditorTextItem
	{
		public SettingsEditorTextHandlerItem( string id , string title , ISetableSmartHandler<string> value ) : base( id , SettingsEditorItemType.Text , title , value )
		{
		}
	}

	/// <summary>
	/// A read-only text row showing a handler's value.
	/// </summary>
	public class SettingsEditorTextHandlerLabelItem<T> : SettingsEditorItemBase , ISettingsEditorTextItem
	{
		private readonly ISmartHandler<T> value;

		public SettingsEditorTextHandlerLabelItem( string id , string title , ISmartHandler<T> value ) : base( id , SettingsEditorItemType.Text , title , null )
		{
			this.value = value;
			CanEdit = false;
			AddListen( value , () => FireChange( "Value" ) );
		}

		public string Value
		{
			get { return value.GetDescription(); }
			set { }
		}
	}
}
