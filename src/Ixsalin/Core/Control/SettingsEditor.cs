/*
 * Builds and holds the list of items a settings editor shows, where each item is either standalone
 * with a change callback, bound to a named property on a source object, or a wrapper around a
 * smart handler. With autoGenerate, the constructor reflects over the settings object and picks an
 * item kind from each property's type, and properties of other types get no item. When the
 * settings object implements ISettings, RefreshValues is hooked to it through AddListen.
 * RefreshValues makes every binding reread its property and then reruns the Func-based visibility
 * and enabled rules. Smart-handler rules are instead added as child listeners that update their
 * item by themselves.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Linq.Expressions;

namespace Ixsalin.Core.Control
{
	public class SettingsEditor : BaseListener, ISettingsEditor
	{
		/// <summary>
		/// Object the auto-generation reflects over and reads property values from, and the source
		/// handed to each generated binding. Auto-generation calls GetType on it, so it must not be
		/// null when autoGenerate is true.
		/// </summary>
		private object settings;
		/// <summary>
		/// Every added item in insertion order. Lookups by ID in the Set… methods use
		/// FirstOrDefault, so with duplicate IDs only the first item is found.
		/// </summary>
		private SimpleArray< ISettingsEditorItemManager> items;
		/// <summary>
		/// Wraps the same items list so that Items can hand it out typed as ISettingsEditorItem.
		/// </summary>
		private PublicArray< ISettingsEditorItem , ISettingsEditorItemManager> iItems;
		/// <summary>
		/// Holds only the property-bound items, and these are the only items RefreshValues rereads.
		/// </summary>
		private SimpleArray< ISettingsEditorItemBinding> bindings;
		
		/// <summary>
		/// Func-based rules are kept here so that RefreshValues can re-evaluate them. Smart-handler
		/// rules are not stored in these lists and are added as children instead.
		/// </summary>
		private SimpleArray< VisibilityAsserter> visibilityFunctions;
		private SimpleArray< EnabledAsserter> enabledFunctions;
		
		public SettingsEditor( object settings = null , bool autoGenerate = false)
		{
			this.items = new SimpleArray< ISettingsEditorItemManager>();
			this.iItems = new PublicArray<ISettingsEditorItem, ISettingsEditorItemManager>( items );
			this.bindings = new SimpleArray< ISettingsEditorItemBinding>();
			
			this.visibilityFunctions = new SimpleArray<VisibilityAsserter>();
			this.enabledFunctions = new SimpleArray<EnabledAsserter>();

			this.TitleSharedColumnSize = null;
			this.ValueSharedColumnSize = null;
			
			this.settings = settings;
			
			// The as-cast yields null both for a null settings object and for one that does not
			// implement ISettings, and in either case nothing triggers RefreshValues
			// automatically.
			ISettings iSettings = settings as ISettings;
			if( iSettings != null )
			{
				AddListen( iSettings, RefreshValues, false );
			}
			
			if( autoGenerate )
			{
				// Runs after the listener hookup, and builds items from the runtime type of
				// settings.
				AutoGenerateItems();
			}
		}
		
		#region Shutdown
		
		/// <summary>
		/// Only the items are shut down here. The bindings and asserter lists are left as they are.
		/// </summary>
		protected override void DoShutdown()
		{
			foreach( ISettingsEditorItemManager item in items )
			{
				item.Shutdown();
			}
		}
		
		#endregion
		#region AutoGenerate
		
		/// <summary>
		/// Type.GetProperties() with no flags returns the public properties of the runtime type,
		/// static ones included.
		/// </summary>
		private void AutoGenerateItems()
		{
			PropertyInfo[] propInfo = settings.GetType().GetProperties();
			CreateFromProperties( propInfo ); 
		}
		
		/// <summary>
		/// Takes the property list from T but still reads values from the settings field, so for
		/// properties whose value is read (smart ranges and handlers), settings must be an instance
		/// of the type declaring them, or reflection throws.
		/// </summary>
		public void AutoGenerateItems<T>()
		{
			BindingFlags propFlags = BindingFlags.Instance | BindingFlags.Public;
			PropertyInfo[] propInfo = typeof(T).GetProperties( propFlags );
			CreateFromProperties( propInfo ); 
		}
		
		/// <summary>
		/// Clears only items, so a repeated call replaces the visible list while bindings and
		/// asserters added earlier keep their entries. The first matching branch wins, and the type
		/// tests are exact equality, so a property declared as a class implementing IRange does not
		/// match the IRange branch.
		/// </summary>
		private void CreateFromProperties( PropertyInfo[] properties )
		{
			items.Clear();
			foreach( var property in properties )
			{
				// Enum and plain-value properties become bindings that take the camel-case-split
				// name as the title and the raw property name for the binding.
				if( property.PropertyType.IsEnum )
				{
					AddSimpleEnumItem( property.Name.RemoveCamelCase() , settings , property.Name , property.PropertyType );
				}
				else if( property.PropertyType == typeof( IRange ) )
				{
					AddRangeItem( property.Name.RemoveCamelCase() , settings , property.Name );
				}
				else if( property.PropertyType == typeof( IRangeValueControl ) )
				{
					AddRangeControlItem( property.Name.RemoveCamelCase() , settings , property.Name );
				}
				else if( property.PropertyType == typeof( ISmartRangeInt ) )
				{
					// The property is read once here. For this branch and the other smart items
					// the ID is the raw property name, so the Set… methods can find these items by
					// property name.
					AddSmartRangeIntItem( property.Name , property.Name.RemoveCamelCase() , property.GetValue(settings,null) as ISmartRangeInt );
				}
				else if( property.PropertyType == typeof( ISmartRangeDouble ) )
				{
					AddSmartRangeDoubleItem( property.Name , property.Name.RemoveCamelCase() , property.GetValue(settings,null) as ISmartRangeDouble );
				}
				else if( property.PropertyType == typeof( ISmartRangeTimeSpan ) )
				{
					AddSmartRangeTimeSpanItem( property.Name , property.Name.RemoveCamelCase() , property.GetValue(settings,null) as ISmartRangeTimeSpan );
				}
				else if( property.PropertyType == typeof( bool ) )
				{
					AddBoolItem( property.Name.RemoveCamelCase() , settings , property.Name );
				}
				else if( property.PropertyType == typeof( IIxsalinDirectory ) )
				{
					AddDirectoryItem( property.Name.RemoveCamelCase() , settings , property.Name );
				}
				else if( property.PropertyType == typeof( IIxsalinFile ) )
				{
					AddFileItem( property.Name.RemoveCamelCase() , settings , property.Name );
				}
				else if( property.PropertyType == typeof( string ) )
				{
					AddTextItem( property.Name.RemoveCamelCase() , settings , property.Name );
				}
				else if( property.PropertyType.TypeImplementsInterface<ISetableSmartHandler>() )
				{
					// A null generic argument skips the property without creating an item.
					Type typeArg = property.PropertyType.GetGenericArgument( 0 );

					if( typeArg != null )
					{
						if( typeArg.IsEnum )
						{
							// The enum type is only known at run time, so CreateSmartEnumHandler
							// is closed over it with MakeGenericMethod and invoked by reflection
							// with the current property value.
							SmartHandlerHelper helper = new SmartHandlerHelper();
							MethodInfo methodInfo = typeof(SmartHandlerHelper).GetMethod( "CreateSmartEnumHandler" );
							if( methodInfo != null )
							{
								methodInfo = methodInfo.MakeGenericMethod( typeArg );
								if( methodInfo != null )
								{
									// If the returned handler is not an
									// ISetableSmartHandler<Enum>, the as-cast passes null to the
									// item.
									var handler = methodInfo.Invoke( helper , new object[]{property.GetValue(settings,null)} ) as ISetableSmartHandler<Enum>;
									AddSimpleEnumItem( property.Name , property.Name.RemoveCamelCase() , handler , typeArg );
								}
							}
						}
						else
						{
							// Only string and bool arguments create an item here, and any other
							// known type is skipped.
							var type = typeArg.GetKnownType();
							switch( type )
							{
								case KnownType.String:
									AddTextItem( property.Name , property.Name.RemoveCamelCase() , property.GetValue(settings,null) as ISetableSmartHandler<string> );break;
								case KnownType.Bool:
									AddBoolItem( property.Name , property.Name.RemoveCamelCase() , property.GetValue(settings,null) as ISetableSmartHandler<bool> );break;
							}
						}
					}
				}
				else if( property.PropertyType.TypeImplementsInterface<ISmartHandler>() )
				{
					Type typeArg = property.PropertyType.GetGenericArgument( 0 );
					if( typeArg != null )
					{
						// Non-settable handlers become display labels, and only for int, double
						// and string.
						var type = typeArg.GetKnownType();
						switch( type )
						{
							case KnownType.Int:
								AddLabelItem<int>( property.Name , property.Name.RemoveCamelCase() , property.GetValue(settings,null) as ISmartHandler<int> );break;
							case KnownType.Double:
								AddLabelItem<double>( property.Name , property.Name.RemoveCamelCase() , property.GetValue(settings,null) as ISmartHandler<double> );break;
							case KnownType.String:
								AddLabelItem<string>( property.Name , property.Name.RemoveCamelCase() , property.GetValue(settings,null) as ISmartHandler<string> );break;
						}
					}
				}
				else if( property.PropertyType.IsGenericType )
				{
					// Any other generic property is turned into an item only when its first type
					// argument is an enum, wrapped through the same helper path as above.
					Type typeArg = property.PropertyType.GetGenericArguments()[0];
					if( typeArg.IsEnum )
					{
						SmartHandlerHelper helper = new SmartHandlerHelper();
						MethodInfo methodInfo = typeof(SmartHandlerHelper).GetMethod( "CreateSmartEnumHandler" );
						if( methodInfo != null )
						{
							methodInfo = methodInfo.MakeGenericMethod( typeArg );
							if( methodInfo != null )
							{
								ISetableSmartHandler<Enum> handler = methodInfo.Invoke( helper , new object[]{property.GetValue(settings,null)} ) as ISetableSmartHandler<Enum>;
								AddSimpleEnumItem(  property.Name , property.Name.RemoveCamelCase() , handler , typeArg );
							}
						}
					}
				}
			}
		}
		
		#endregion

		#region Functions		
		
		/// <summary>
		/// Reuses an existing asserter with this ID by swapping its function, which re-evaluates
		/// immediately. Otherwise it finds the item and creates an asserter, whose constructor
		/// applies the function once. Returns null when no item has this ID.
		/// </summary>
		public IVisibilityAsserter SetVisibilityFunction( string id , Func<bool> function )
		{
			VisibilityAsserter asserter = visibilityFunctions.FirstOrDefault( a => a.ID == id );
			if( asserter != null)
			{
				asserter.SetFunction(function);
				return asserter;
			}
			
			var item = items.FirstOrDefault( a => a.ID == id );
			if( item == null )
			{
				return null;
			}
			
			return visibilityFunctions.Add( new VisibilityAsserter( item , function ) );
		}
		
		/// <summary>
		/// Unlike the Func overload, nothing is deduplicated here, so each call for the same ID
		/// adds another listening child.
		/// </summary>
		public void SetVisibilityFunction( string id , ISmartHandler<bool> isEnabled )
		{
			var item = items.FirstOrDefault( a => a.ID == id );
			if( item == null ) 
			{
				return;
			}
			
			AddChild( new SmartVisibilityAsserter( item , isEnabled ) );
		}
        
        /// <summary>
        /// Does the same as the ISmartHandler&lt;bool&gt; overload of SetVisibilityFunction.
        /// </summary>
        public void SetVisibilityFunctionSmart( string id , ISmartHandler<bool> isEnabled )
        {
            var item = items.FirstOrDefault( a => a.ID == id );
            if( item == null ) 
            {
                return;
            }

            AddChild( new SmartVisibilityAsserter( item , isEnabled ) );
        }

		/// <summary>
		/// A fixed visibility is expressed as a smart asserter over the constant AlwaysTrue or
		/// AlwaysFalse handler.
		/// </summary>
		public void SetVisibilityFunction( string id , bool isVisible )
		{
			var item = items.FirstOrDefault( a => a.ID == id );
			if( item == null ) 
			{
				return;
			}
			
			AddChild( new SmartVisibilityAsserter( item , isVisible ? SmartHandler.AlwaysTrue : SmartHandler.AlwaysFalse ) );
		}
		
		/// <summary>
		/// The ID is taken from the property named in the expression. With the default isVisible of
		/// false, the call hides the item.
		/// </summary>
		public void SetVisibilityFunction<T>( Expression<Func<T>> expression , bool isVisible = false )
		{
			string id = Tools.GetPropertyName( expression );
			var item = items.FirstOrDefault( a => a.ID == id );
			if( item == null ) 
			{
				return;
			}
			
			AddChild( new SmartVisibilityAsserter( item , isVisible ? SmartHandler.AlwaysTrue : SmartHandler.AlwaysFalse ) );
		}
		
		/// <summary>
		/// Same lookup-or-create pattern as the Func visibility overload, but it returns nothing
		/// and silently ignores unknown IDs.
		/// </summary>
		public void SetEnabledFunction( string id , Func<bool> function )
		{
			EnabledAsserter asserter = enabledFunctions.FirstOrDefault( a => a.ID == id );
			if( asserter != null )
			{
				asserter.SetFunction(function);
				return;
			}

			
			ISettingsEditorItemManager item = items.FirstOrDefault( a => a.ID == id );;
			if( item == null )
			{
				return;
			}
			
			enabledFunctions.Add( new EnabledAsserter( item , function ) );
		}
		
		public void SetEnabledFunction( string id , ISmartHandler<bool> isEnabled )
		{
			ISettingsEditorItemManager item = items.FirstOrDefault( a => a.ID == id );;
			if( item == null )
			{
				return;
			}
			
			AddChild( new SmartEnabledAsserter( item , isEnabled ) );
		}
		
		/// <summary>
		/// Applies only to range-value items. An unknown ID or an item of another kind is ignored.
		/// </summary>
		public void SetRangeControlDisplayType( string id , RangeControlValueDisplayType displayType )
		{
			ISettingsEditorItemManager baseItem = items.FirstOrDefault(a=>a.ID == id);
			ISettingsEditorRangeValueItem rangeItem = baseItem as ISettingsEditorRangeValueItem;
			if( rangeItem == null ) return;
			
			rangeItem.DisplayType = displayType;
		}
		
		#endregion

		#region Add-Remove Item
		
		// Add Bool Items
		#region Add Bool Item
		
		public ISettingsEditorBoolItem AddBoolItem( string id , string title , EventHandler valueChanged , bool value = false , bool canEdit = true , bool isVisible = true )
		{
			// Standalone items report edits only through valueChanged and are not in bindings, so
			// RefreshValues never changes them.
			SettingsEditorBoolItem item = new SettingsEditorBoolItem( id , title , valueChanged , value , canEdit , isVisible );
			this.items.Add( item );
			
			return item;
		}
		
		public ISettingsEditorBoolItem AddBoolItem( string title , object source , string property )
		{
			// The binding creates the item. Storing the binding as well lets RefreshValues pull
			// the source property back into the item.
			SettingsEditorBoolItemBinding binding = new SettingsEditorBoolItemBinding( title , source , property );
			
			items.Add( binding.Item );
			bindings.Add( binding );
			
			return binding.Item;
		}
		
		public ISettingsEditorBoolItem AddBoolItem( string id , string title , ISetableSmartHandler<bool> value )
		{
			SettingsEditorBoolHandlerItem item = new SettingsEditorBoolHandlerItem( id , title , value );
			this.items.Add( item );
			return item;
		}
		
		#endregion
		
		// Add Text Items
		#region Add Text Item
		
		public ISettingsEditorTextItem AddTextItem( string id , string title , EventHandler valueChanged , string value = "" , bool canEdit = true , bool isVisible = true )
		{
			SettingsEditorTextItem item = new SettingsEditorTextItem( id , title , valueChanged , value , canEdit , isVisible );
			this.items.Add( item );
			
			return item;
		}
		
		public ISettingsEditorTextItem AddTextItem( string title , object source , string property , bool allowEdit = true )
		{
			SettingsEditorTextItemBinding binding = new SettingsEditorTextItemBinding( title , source , property , allowEdit );
			
			items.Add( binding.Item );
			bindings.Add( binding );
			
			return binding.Item;
		}
		
		public ISettingsEditorTextItem AddTextItem( string id , string title , ISetableSmartHandler<string> value )
		{
			ISettingsEditorTextItem item = new SettingsEditorTextHandlerItem( id , title , value );
			this.items.Add( item );
			return item;
		}
		
		public ISettingsEditorTextItem AddLabelItem<T>( string id , string title , ISmartHandler<T> value )
		{
			// Wraps a handler typed as ISmartHandler<T> rather than the settable kind, for showing
			// a value.
			SettingsEditorTextHandlerLabelItem<T> item = new SettingsEditorTextHandlerLabelItem<T>( id , title , value );
			this.items.Add( item );
			return item;
		}
		
		#endregion
		
		// Add Number Items
		#region Add Number Item
		
		public ISettingsEditorNumberItem AddNumberItem( string id , string title , EventHandler valueChanged , double value = 0 , double min = 0.0 , double max = 100.0 , double increment = 1.0 , bool canEdit = true , bool isVisible = true  )
		{
			// Unless overridden, the range is 0 to 100 with a step of 1.
			SettingsEditorNumberItem item = new SettingsEditorNumberItem( id , title , valueChanged , value , min , max , increment , canEdit , isVisible );
			this.items.Add( item );
			
			return item;
		}
		
		public ISettingsEditorNumberItem AddNumberItem( string title , object source , string property , double min = 0.0 , double max = 100.0 , double increment = 1.0 )
		{
			SettingsEditorNumberItemBinding binding = new SettingsEditorNumberItemBinding( title , source , property , min , max , increment );
			
			items.Add( binding.Item );
			bindings.Add( binding );
			
			return binding.Item;
		}
		
		// Add Range Items
		public ISettingsEditorNumberItem AddRangeItem( string id , string title , EventHandler valueChanged , IRange range , bool canEdit = true , bool isVisible = true )
		{
			// A range item is a number item built from an IRange instead of explicit min, max and
			// increment.
			SettingsEditorNumberItem item = new SettingsEditorNumberItem( id , title , valueChanged , range , canEdit , isVisible );
			this.items.Add( item );
			return item;
		}
		public ISettingsEditorNumberItem AddRangeItem( string title , object source , string property )
		{
			SettingsEditorRangeItemBinding binding = new SettingsEditorRangeItemBinding( title , source , property );
			items.Add( binding.Item );
			bindings.Add( binding );
			return binding.Item;
		}
		
		// Add RangeControl Items
		public ISettingsEditorRangeValueItem AddRangeControlItem( string id , string title , EventHandler valueChanged , IRangeValueControl range , bool canEdit = true , bool isVisible = true )
		{
			SettingsEditorRangeValueItem item = new SettingsEditorRangeValueItem( id , title , valueChanged , range , canEdit , isVisible );
			items.Add( item );
			return item;
		}
		public ISettingsEditorRangeValueItem AddRangeControlItem( string title , object source , string property )
		{
			SettingsEditorRangeControlItemBinding binding = new SettingsEditorRangeControlItemBinding( title , source , property );
			items.Add( binding.Item );
			bindings.Add( binding );
			return binding.Item;
		}
		
		public ISettingsEditorSmartRangeIntValueItem AddSmartRangeIntItem( string id , string title , ISmartRangeInt range )
		{
			SettingsEditorSmartRangeIntValueItem item = new SettingsEditorSmartRangeIntValueItem( id , title , range , true , true );
			items.Add( item );
			return item;
		}
		public ISettingsEditorSmartRangeDoubleValueItem AddSmartRangeDoubleItem( string id , string title , ISmartRangeDouble range )
		{
			SettingsEditorSmartRangeDoubleValueItem item = new SettingsEditorSmartRangeDoubleValueItem( id , title , range , true , true );
			items.Add( item );
			return item;
		}
		public ISettingsEditorSmartRangeTimeSpanValueItem AddSmartRangeTimeSpanItem( string id , string title , ISmartRangeTimeSpan range )
		{
			SettingsEditorSmartRangeTimeSpanValueItem item = new SettingsEditorSmartRangeTimeSpanValueItem( id , title , range , true , true );
			items.Add( item );
			return item;
		}
		
		
		#endregion

		// Add Enum Items
		#region Add Enum Item
		
		public ISettingsEditorEnumItem<T> AddEnumItem<T>( string id , string title , EventHandler valueChanged , T currentValue = default(T) , bool canEdit = true , bool isVisible = true ) where T : struct
		{
			// Options come from Enum.GetValues, which orders them by the underlying value rather
			// than by declaration. For example, an enum declared as B = 2, A = 0 lists A and then
			// B.
			SimpleArray<T> options = GetEnumOptions<T>();
			
			SettingsEditorEnumItem<T> item = new SettingsEditorEnumItem<T>( id , title , options , valueChanged , currentValue , canEdit , isVisible );
			this.items.Add( item );
			
			return item;
		}
		
		public ISettingsEditorEnumItem<T> AddEnumItem<T>( string title , object source , string property ) where T : struct
		{
			SimpleArray<T> options = GetEnumOptions<T>();
			
			SettingsEditorEnumItemBinding<T> binding = new SettingsEditorEnumItemBinding<T>( title , source , property , options );
			
			items.Add( binding.Item );
			bindings.Add( binding );
			
			return binding.Item;
		}
		
		public ISettingsEditorSimpleEnumItem AddSimpleEnumItem( string id , string title , EventHandler valueChanged , Type type , Enum currentValue , bool canEdit = true , bool isVisible = true )
		{
			// The non-generic path boxes each value as Enum so that a type known only at run time
			// can be used.
			SimpleArray<Enum> options = GetEnumOptions( type );
			
			SettingsEditorSimpleEnumItem item = new SettingsEditorSimpleEnumItem( id , title , options , valueChanged , currentValue , canEdit , isVisible );
			
			this.items.Add( item );
			
			return item;
		}
		
		public ISettingsEditorSimpleEnumItem AddSimpleEnumItem( string title , object source , string property , Type type )
		{
			SimpleArray<Enum> options = GetEnumOptions( type );
			
			SettingsEditorSimpleEnumItemBinding binding = new SettingsEditorSimpleEnumItemBinding( title , source , property , options );
			
			items.Add( binding.Item );
			bindings.Add( binding );
			
			return binding.Item;
		}
		
		public ISettingsEditorSimpleEnumItem AddSimpleEnumItem( string id , string title , ISetableSmartHandler<Enum> value , Type enumType  )
		{
			SimpleArray<Enum> options = GetEnumOptions( enumType );
			
			SettingsEditorEnumHandlerItem item = new SettingsEditorEnumHandlerItem( id , title , value , options );
			
			this.items.Add( item );
			
			return item;
		}
		
		#endregion
		
		// Add Choice Items
		#region Add Choice Item
		
		public ISettingsEditorChoiceItem<T> AddChoiceItem<T>( string id , string title , EventHandler valueChanged , IChoices<T> choices , bool canEdit = true , bool isVisible = true ) 
            where T : class
		{
			SettingsEditorChoiceItem<T> item = new SettingsEditorChoiceItem<T>( id , title , choices , valueChanged , canEdit , isVisible );
			
			this.items.Add( item );
			
			return item;
		}
		
		public ISettingsEditorChoiceItem<T> AddChoiceItem<T>( string title , object source , string property ) 
            where T : class
		{
			SettingsEditorChoiceItemBinding<T> bindiing = new SettingsEditorChoiceItemBinding<T>( title , source , property );
			
			items.Add( bindiing.Item );
			bindings.Add( bindiing );
			
			return bindiing.Item;
		}
		
		#endregion
		
		// Add Directory Items
		#region Add Directory Item
		
		public ISettingsEditorDirectoryItem AddDirectoryItem( string id , string title , EventHandler valueChanged , IIxsalinDirectory directory , bool canEdit = true , bool isVisible = true )
		{
			SettingsEditorDirectoryItem item = new SettingsEditorDirectoryItem( id , title , valueChanged , directory , canEdit , isVisible );
			
			this.items.Add( item );
			
			return item;
		}
		
		public ISettingsEditorDirectoryItem AddDirectoryItem( string title , object source , string property )
		{
			SettingsEditorDirectoryItemBinding binding = new SettingsEditorDirectoryItemBinding( title , source , property );
			
			items.Add( binding.Item );
			bindings.Add( binding );
			
			return binding.Item;
		}
		
		#endregion
		
		// Add File Items
		#region Add File Item
		
		public ISettingsEditorFileItem AddFileItem( string id , string title , EventHandler valueChanged , IIxsalinFile file , bool canEdit = true , bool isVisible = true )
		{
			SettingsEditorFileItem item = new SettingsEditorFileItem( id , title , valueChanged , file , canEdit , isVisible );
			
			this.items.Add( item );
			
			return item;
		}
		
		public ISettingsEditorFileItem AddFileItem( string title , object source , string property )
		{
			SettingsEditorFileItemBinding binding = new SettingsEditorFileItemBinding( title , source , property );
			
			items.Add( binding.Item );
			bindings.Add( binding );
			
			return binding.Item;
		}
		
		#endregion

		#endregion

		#region Options
		
		/// <summary>
		/// The struct constraint still admits types such as int, so the enum check has to happen at
		/// run time and throws ArgumentException otherwise.
		/// </summary>
		private static SimpleArray<T> GetEnumOptions<T>() where T : struct
		{
			Type type = typeof( T );
			
			if( type.IsEnum == false)
			{
				throw new ArgumentException("Type \'T\' is not an enum!");
			}
			
			var list = Enum.GetValues( type );

            SimpleArray<T> options = new SimpleArray<T>();
			
			foreach( T item in list )
			{
				options.Add(item);
			}
			
			return options;
		}
		
		private static SimpleArray<Enum> GetEnumOptions( Type type )
		{
			if( type.IsEnum == false)
			{
				throw new ArgumentException("Type is not an enum!");
			}
			
			var list = Enum.GetValues( type );

            SimpleArray<Enum> options = new SimpleArray<Enum>();
			
			foreach( Enum item in list )
			{
				options.Add(item);
			}
			
			return options;
		}
		
		#endregion

		#region Funcs
		
		/// <summary>
		/// Bindings are refreshed before the Func asserters run. Smart asserters are not walked
		/// here because they react to their own handlers.
		/// </summary>
		public void RefreshValues()
		{
			foreach( ISettingsEditorItemBinding  binding in bindings )
			{
				binding.RefreshValue();
			}
			
			foreach( VisibilityAsserter asserter in visibilityFunctions )
			{
				asserter.Perform();
			}
			
			foreach( EnabledAsserter asserter in enabledFunctions )
			{
				asserter.Perform();
			}
		}
		
		#endregion
		
		#region Events
		public event EventHandler Updated;
		
		private void FireUpdated()
		{
			Updated.FireHandler( this );
		}
		#endregion
		
		#region Properties
		
		public IArray<ISettingsEditorItem> Items 
		{
			get{ return iItems; }
		}
		
		public string TitleSharedColumnSize { get; set; }
		public string ValueSharedColumnSize { get; set; }
		
		#endregion

		#region Internals
		
		/// <summary>
		/// Writes the result of its function into the item's IsVisible on construction, on
		/// SetFunction and on each Perform call from RefreshValues. A null function throws on the
		/// first evaluation.
		/// </summary>
		private class VisibilityAsserter : IVisibilityAsserter
		{
			private ISettingsEditorItemManager item;
			private Func<bool> function;
			
			public VisibilityAsserter( ISettingsEditorItemManager item , Func<bool> function )
			{
				this.item = item;
				this.function = function;
				
				Perform();
			}
			
			public void Perform()
			{
				item.IsVisible = function();
			}
			
			public void SetFunction( Func<bool> function )
			{
				this.function = function;
				
				Perform();
			}
			
			public string ID { get{ return item.ID; } }
		}
        
		/// <summary>
		/// Passes AddListen a callback that copies the handler's current value into IsVisible. It
		/// is added as a child of the editor, so its lifetime follows the editor.
		/// </summary>
		private class SmartVisibilityAsserter : BaseListener
		{
			private ISettingsEditorItemManager item;
			
			public SmartVisibilityAsserter( ISettingsEditorItemManager item , ISmartHandler<bool> handler )
			{
				this.item = item;
				AddListen( handler , ()=>item.IsVisible = handler.Value , true );
			}
			
			public string ID { get{ return item.ID; } }
		}
		
		/// <summary>
		/// Same scheme as VisibilityAsserter, but it drives CanEdit instead of IsVisible.
		/// </summary>
		private class EnabledAsserter
		{
			private ISettingsEditorItemManager item;
			private Func<bool> function;
			
			public EnabledAsserter( ISettingsEditorItemManager item , Func<bool> function )
			{
				this.item = item;
				this.function = function;
				
				Perform();
			}
			
			public void Perform()
			{
				item.CanEdit = function();
			}
			
			public void SetFunction( Func<bool> function )
			{
				this.function = function;
				
				Perform();
			}
			
			public string ID { get{ return item.ID; } }
		}
		
		/// <summary>
		/// Smart counterpart of EnabledAsserter, copying the handler's value into CanEdit.
		/// </summary>
		private class SmartEnabledAsserter : BaseListener
		{
			private ISettingsEditorItemManager item;
			
			public SmartEnabledAsserter( ISettingsEditorItemManager item , ISmartHandler<bool> handler )
			{
				this.item = item;
				AddListen( handler , ()=>item.CanEdit = handler.Value , true );
			}
			
			public string ID { get{ return item.ID; } }
		}
		
		#endregion
	}
}
