using System;
using System.Collections.Generic;
using System.Reflection;

namespace Ixsalin.Core.Control
{
	/// <summary>
	/// A row that holds its own value: setting a new value raises the value-changed handler and
	/// the change of Value.
	/// </summary>
	public class SettingsEditorValueItem<T> : SettingsEditorItemBase
	{
		private T value;

		protected SettingsEditorValueItem( string id , SettingsEditorItemType type , string title , EventHandler valueChanged , T value , bool canEdit , bool isVisible ) : base( id , type , title , valueChanged )
		{
			this.value = value;
			CanEdit = canEdit;
			IsVisible = isVisible;
		}

		public T Value
		{
			get { return value; }
			set
			{
				if( EqualityComparer<T>.Default.Equals( this.value , value ) )
				{
					return;
				}
				this.value = value;
				FireValueChanged();
			}
		}
	}

	/// <summary>
	/// Ties a row to a property of a source object: an edit of the row is written to the property,
	/// and RefreshValue reads the property back into the row.
	/// </summary>
	public class SettingsEditorItemBinding<TItem, T> : ISettingsEditorItemBinding where TItem : SettingsEditorValueItem<T>
	{
		private readonly object source;
		private readonly PropertyInfo property;
		private bool refreshing;

		protected SettingsEditorItemBinding( object source , string property )
		{
			this.source = source;
			this.property = source.GetType().GetProperty( property );
		}

		public TItem Item { get; protected set; }

		protected T SourceValue
		{
			get { return (T)property.GetValue( source , null ); }
		}

		protected void OnItemChanged( object sender , EventArgs e )
		{
			if( refreshing || !property.CanWrite )
			{
				return;
			}
			property.SetValue( source , Item.Value , null );
		}

		public void RefreshValue()
		{
			refreshing = true;
			try
			{
				Item.Value = SourceValue;
			}
			finally
			{
				refreshing = false;
			}
		}
	}
}
