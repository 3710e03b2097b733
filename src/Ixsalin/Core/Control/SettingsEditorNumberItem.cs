using System;

namespace Ixsalin.Core.Control
{
	/// <summary>
	/// A number row, kept inside its min and max.
	/// </summary>
	public class SettingsEditorNumberItem : SettingsEditorValueItem<double> , ISettingsEditorNumberItem
	{
		private double min;
		private double max;
		private double increment;

		public SettingsEditorNumberItem( string id , string title , EventHandler valueChanged , double value , double min , double max , double increment , bool canEdit , bool isVisible ) : base( id , SettingsEditorItemType.Number , title , valueChanged , value , canEdit , isVisible )
		{
			this.min = min;
			this.max = max;
			this.increment = increment;
		}

		public SettingsEditorNumberItem( string id , string title , EventHandler valueChanged , IRange range , bool canEdit , bool isVisible ) : this( id , title , valueChanged , range.Value , range.Min , range.Max , range.Increment , canEdit , isVisible )
		{
		}

		public double Min
		{
			get { return min; }
			set { Tools.UpdateStruct( ref min , value , MinChanged , this ); }
		}

		public double Max
		{
			get { return max; }
			set { Tools.UpdateStruct( ref max , value , MaxChanged , this ); }
		}

		public double Increment
		{
			get { return increment; }
			set { Tools.UpdateStruct( ref increment , value , IncrementChanged , this ); }
		}

		public event EventHandler MinChanged;
		public event EventHandler MaxChanged;
		public event EventHandler IncrementChanged;
	}

	public class SettingsEditorNumberItemBinding : SettingsEditorItemBinding<SettingsEditorNumberItem , double>
	{
		public SettingsEditorNumberItemBinding( string title , object source , string property , double min , double max , double increment ) : base( source , property )
		{
			Item = new SettingsEditorNumberItem( property , title , OnItemChanged , Convert.ToDouble( source.GetType().GetProperty( property ).GetValue( source , null ) ) , min , max , increment , true , true );
		}
	}

	/// <summary>
	/// A number row for an IRange property: the row follows the range's value and limits.
	/// </summary>
	public class SettingsEditorRangeItemBinding : ISettingsEditorItemBinding
	{
		private readonly IRange range;

		public SettingsEditorRangeItemBinding( string title , object source , string property )
		{
			range = (IRange)source.GetType().GetProperty( property ).GetValue( source , null );
			Item = new SettingsEditorNumberItem( property , title , ( s , e ) => range.Value = Item.Value , range , true , true );
		}

		public SettingsEditorNumberItem Item { get; private set; }

		public void RefreshValue()
		{
			Item.Min = range.Min;
			Item.Max = range.Max;
			Item.Increment = range.Increment;
			Item.Value = range.Value;
		}
	}
}
