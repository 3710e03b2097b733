using System;

namespace Ixsalin.Core.Control
{
	public class SettingsEditorBoolItem : SettingsEditorValueItem<bool> , ISettingsEditorBoolItem
	{
		public SettingsEditorBoolItem( string id , string title , EventHandler valueChanged , bool value , bool canEdit , bool isVisible ) : base( id , SettingsEditorItemType.Bool , title , valueChanged , value , canEdit , isVisible )
		{
		}
	}

	public class SettingsEditorBoolItemBinding : SettingsEditorItemBinding<SettingsEditorBoolItem , bool>
	{
		public SettingsEditorBoolItemBinding( string title , object source , string property ) : base( source , property )
		{
			Item = new SettingsEditorBoolItem( property , title , OnItemChanged , SourceValue , true , true );
		}
	}

	public class SettingsEditorBoolHandlerItem : SettingsEditorItemHandlerBase<bool> , ISettingsEditorBoolItem
	{
		public SettingsEditorBoolHandlerItem( string id , string title , ISetableSmartHandler<bool> value ) : base( id , SettingsEditorItemType.Bool , title , value )
		{
		}
	}
}
