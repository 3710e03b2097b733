using System;

namespace Ixsalin.Core.Control
{
	/// <summary>
	/// A row for a folder or file: its value is the path, and OpenDialog edits it.
	/// </summary>
	public class SettingsEditorPathItem : SettingsEditorItemBase
	{
		private readonly ISetableSmartHandler<string> path;

		protected SettingsEditorPathItem( string id , SettingsEditorItemType type , string title , EventHandler valueChanged , ISetableSmartHandler<string> path , ISmartAction edit , bool canEdit , bool isVisible ) : base( id , type , title , valueChanged )
		{
			this.path = path;
			OpenDialog = edit;
			CanEdit = canEdit;
			IsVisible = isVisible;
			AddListen( path , FireValueChanged );
		}

		public ISmartAction OpenDialog { get; private set; }

		public string Value
		{
			get { return path.Value; }
			set { path.Value = value; }
		}
	}

	public class SettingsEditorDirectoryItem : SettingsEditorPathItem , ISettingsEditorDirectoryItem
	{
		public SettingsEditorDirectoryItem( string id , string title , EventHandler valueChanged , IIxsalinDirectory directory , bool canEdit , bool isVisible ) : base( id , SettingsEditorItemType.Directory , title , valueChanged , directory.Path , directory.Edit , canEdit , isVisible )
		{
		}
	}

	public class SettingsEditorFileItem : SettingsEditorPathItem , ISettingsEditorFileItem
	{
		public SettingsEditorFileItem( string id , string title , EventHandler valueChanged , IIxsalinFile file , bool canEdit , bool isVisible ) : base( id , SettingsEditorItemType.File , title , valueChanged , file.Path , file.Edit , canEdit , isVisible )
		{
		}
	}

	public class SettingsEditorDirectoryItemBinding : ISettingsEditorItemBinding
	{
		public SettingsEditorDirectoryItemBinding( string title , object source , string property )
		{
			var directory = (IIxsalinDirectory)source.GetType().GetProperty( property ).GetValue( source , null );
			Item = new SettingsEditorDirectoryItem( property , title , null , directory , true , true );
		}

		public SettingsEditorDirectoryItem Item { get; private set; }

		public void RefreshValue()
		{
			Item.FireChange( "Value" );
		}
	}

	public class SettingsEditorFileItemBinding : ISettingsEditorItemBinding
	{
		public SettingsEditorFileItemBinding( string title , object source , string property )
		{
			var file = (IIxsalinFile)source.GetType().GetProperty( property ).GetValue( source , null );
			Item = new SettingsEditorFileItem( property , title , null , file , true , true );
		}

		public SettingsEditorFileItem Item { get; private set; }

		public void RefreshValue()
		{
			Item.FireChange( "Value" );
		}
	}
}
