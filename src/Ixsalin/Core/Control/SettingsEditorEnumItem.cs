using System;

namespace Ixsalin.Core.Control
{
	public class SettingsEditorEnumItem<T> : SettingsEditorValueItem<T> , ISettingsEditorEnumItem<T> where T : struct
	{
		public SettingsEditorEnumItem( string id , string title , IArray<T> options , EventHandler valueChanged , T value , bool canEdit , bool isVisible ) : base( id , SettingsEditorItemType.Enum , title , valueChanged , value , canEdit , isVisible )
		{
			Options = options;
		}

		public IArray<T> Options { get; private set; }
	}

	public class SettingsEditorEnumItemBinding<T> : SettingsEditorItemBinding<SettingsEditorEnumItem<T> , T> where T : struct
	{
		public SettingsEditorEnumItemBinding( string title , object source , string property , IArray<T> options ) : base( source , property )
		{
			Item = new SettingsEditorEnumItem<T>( property , title , options , OnItemChanged , SourceValue , true , true );
		}
	}

	public class SettingsEditorSimpleEnumItem : SettingsEditorValueItem<Enum> , ISettingsEditorSimpleEnumItem
	{
		public SettingsEditorSimpleEnumItem( string id , string title , IArray<Enum> options , EventHandler valueChanged , Enum value , bool canEdit , bool isVisible ) : base( id , SettingsEditorItemType.Enum , title , valueChanged , value , canEdit , isVisible )
		{
			Options = options;
		}

		public IArray<Enum> Options { get; private set; }
	}

	public class SettingsEditorSimpleEnumItemBinding : SettingsEditorItemBinding<SettingsEditorSimpleEnumItem , Enum>
	{
		public SettingsEditorSimpleEnumItemBinding( string title , object source , string property , IArray<Enum> options ) : base( source , property )
		{
			Item = new SettingsEditorSimpleEnumItem( property , title , options , OnItemChanged , SourceValue , true , true );
		}
	}

	public class SettingsEditorEnumHandlerItem : SettingsEditorItemHandlerBase<Enum> , ISettingsEditorSimpleEnumItem
	{
		public SettingsEditorEnumHandlerItem( string id , string title , ISetableSmartHandler<Enum> value , IArray<Enum> options ) : base( id , SettingsEditorItemType.Enum , title , value )
		{
			Options = options;
		}

		public IArray<Enum> Options { get; private set; }
	}
}
