using System;
using System.Collections.ObjectModel;

namespace Ixsalin.Core.Control
{
	/// <summary>
	/// A row that picks one of a set of choices; the choices' selection is the row's value.
	/// </summary>
	public class SettingsEditorChoiceItem<T> : SettingsEditorItemBase , ISettingsEditorChoiceItem<T> where T : class
	{
		private readonly IChoices<T> choices;

		public SettingsEditorChoiceItem( string id , string title , IChoices<T> choices , EventHandler valueChanged , bool canEdit , bool isVisible ) : base( id , SettingsEditorItemType.Choice , title , valueChanged )
		{
			this.choices = choices;
			Choices = new ObservableCollection<IChoice<T>>();
			CanEdit = canEdit;
			IsVisible = isVisible;
			choices.ItemsChanged += UpdateChoices;
			AddListen( choices.Selected , FireValueChanged );
			UpdateChoices();
		}

		private void UpdateChoices()
		{
			Choices.Clear();
			foreach( IChoice<T> choice in choices.Items )
			{
				Choices.Add( choice );
			}
		}

		protected override void DoShutdown()
		{
			choices.ItemsChanged -= UpdateChoices;
		}

		public IChoice<T> Value
		{
			get { return choices.Selected.Value; }
			set { choices.Selected.Value = value; }
		}

		public ObservableCollection<IChoice<T>> Choices { get; private set; }
	}

	public class SettingsEditorChoiceItemBinding<T> : ISettingsEditorItemBinding where T : class
	{
		public SettingsEditorChoiceItemBinding( string title , object source , string property )
		{
			var choices = (IChoices<T>)source.GetType().GetProperty( property ).GetValue( source , null );
			Item = new SettingsEditorChoiceItem<T>( property , title , choices , null , true , true );
		}

		public SettingsEditorChoiceItem<T> Item { get; private set; }

		public void RefreshValue()
		{
			Item.FireChange( "Value" );
		}
	}
}
