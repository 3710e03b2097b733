/*
 * Provides two base classes for editor items that expose the same ID, Type, Title, CanEdit and
 * IsVisible members. The first keeps plain fields, raises a named change through UpdateString or
 * UpdateStruct on each setter, and offers FireValueChanged to subclasses. The second keeps each
 * state in a smart handler and forwards Value to a supplied settable handler.
 */
using System;

namespace Ixsalin.Core.Control
{
	public class SettingsEditorItemBase : VMBaseCore , ISettingsEditorItemManager , ISettingsEditorItem
	{
		private string id;
		private SettingsEditorItemType type;
		
		private string title;
		private bool canEdit;
		private bool isVisible;
		
		private EventHandler valueChangedHandler;
		
		/// <summary>
		/// Items start editable and visible. The editor's asserters may change both flags later.
		/// </summary>
		protected SettingsEditorItemBase( string id , SettingsEditorItemType type , string title , EventHandler valueChangedHandler  ) : base( null )
		{
			this.id = id;
			this.type = type;
			
			this.title = title;
			this.valueChangedHandler = valueChangedHandler;
			
			this.canEdit = true;
			this.isVisible = true;
		}
		
		private void SetTitle( string title )
		{
			UpdateString(ref this.title , title , "Title" );
		}
		
		private void SetCanEdit( bool value )
		{
			UpdateStruct( ref canEdit , value , "CanEdit" );
		}

		
		private void SetIsVisible( bool value )
		{
			UpdateStruct( ref isVisible , value , "IsVisible" );
		}
		
		/// <summary>
		/// The optional callback runs first, and the "Value" change notification is raised
		/// afterwards, even when there is no callback.
		/// </summary>
		protected void FireValueChanged()
		{
			if( valueChangedHandler != null )
			{
				valueChangedHandler.FireHandler(this);
			}
			
			FireChange( "Value" );
		}
		
		public string ID 
		{
			get{ return id; }
		}
		
		public SettingsEditorItemType Type 
		{
			get { return type; }
		}
		
		public string Title 
		{
			get { return title; }
			set { SetTitle( value ); }
		}
		
		public bool CanEdit 
		{
			get { return canEdit; }
			set { SetCanEdit( value ); }
		}

		public bool IsVisible 
		{
			get { return isVisible; }
			set { SetIsVisible( value ); }
		}
	}
	
	public class SettingsEditorItemHandlerBase<T> : VMBaseCore , ISettingsEditorItemManager , ISettingsEditorItem
	{
		private ISetableSmartHandler<T> value;
		
		private ISetableSmartHandler<string> title;
		private ISetableSmartHandler<bool> canEdit;
		private ISetableSmartHandler<bool> isVisible;
		
		/// <summary>
		/// Title, CanEdit and IsVisible live in smart handlers created with the name of the
		/// property each one backs, and both flags start true.
		/// </summary>
		protected SettingsEditorItemHandlerBase( string id , SettingsEditorItemType type , string title , ISetableSmartHandler<T> value  ) : base( null )
		{
			this.ID = id;
			this.Type = type;
			this.value = value;
			this.title = CreateSmartHandler<string>(title,"Title");
			this.canEdit = CreateSmartHandler<bool>(true,"CanEdit");
			this.isVisible = CreateSmartHandler<bool>(true,"IsVisible");
			
			// Changes to the value handler made from outside the item are re-raised as a "Value"
			// change.
			AddListen( value , ()=>FireChange("Value") );
		}
		
		public string ID { get; private set; }
		public SettingsEditorItemType Type { get; private set; }
		
		public T Value
		{
			get{ return value.Value; }
			set { this.value.Value = value; }
		}
		
		public string Title 
		{
			get { return title.Value; }
			set { title.Value = value; }
		}
		
		public bool CanEdit 
		{
			get { return canEdit.Value; }
			set { canEdit.Value = value; }
		}

		public bool IsVisible 
		{
			get { return isVisible.Value; }
			set { isVisible.Value = value; }
		}
	}
}
