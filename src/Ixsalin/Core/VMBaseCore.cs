using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace Ixsalin.Core
{
	/// <summary>
	/// Base of the view models: raises PropertyChanged for the bound properties, either directly or
	/// whenever a smart handler or other updatable that a property shows is updated.
	/// </summary>
	public class VMBaseCore : BaseTimeListener, INotifyPropertyChanged
	{
		public event PropertyChangedEventHandler PropertyChanged;

		protected VMBaseCore(ITimingHelper timing = null) : base(timing)
		{
		}

		public void FireChange(string propertyName)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		protected void FireChanges(params string[] propertyNames)
		{
			foreach (string propertyName in propertyNames)
			{
				FireChange(propertyName);
			}
		}

		protected void AddFireChange(ISimpleUpdatable updatable, params string[] propertyNames)
		{
			AddListen(updatable, () => FireChanges(propertyNames));
		}

		protected void AddFireChange<T>(ISimpleUpdatable updatable, params Expression<Func<T>>[] properties)
		{
			AddFireChange(updatable, Array.ConvertAll(properties, Tools.GetPropertyName));
		}

		protected bool UpdateStruct<T>(ref T current, T newValue, string propertyName) where T : struct
		{
			if (current.Equals(newValue))
			{
				return false;
			}
			current = newValue;
			FireChange(propertyName);
			return true;
		}

		protected bool UpdateString(ref string current, string newValue, string propertyName)
		{
			if (current == newValue)
			{
				return false;
			}
			current = newValue;
			FireChange(propertyName);
			return true;
		}

		protected SmartHandler<T> CreateSmartHandler<T>(T value, string propertyName)
		{
			var handler = AddChild(new SmartHandler<T>(value));
			clearableHandlers.Add(handler);
			AddListen(handler, () => FireChange(propertyName));
			return handler;
		}

		protected SmartHandlerHolder<T> CreateSmartHandlerHolder<T>(T nullValue, Expression<Func<T>> property)
		{
			var holder = AddChild(new SmartHandlerHolder<T>(nullValue));
			AddFireChange(holder, property);
			return holder;
		}
	}
}
