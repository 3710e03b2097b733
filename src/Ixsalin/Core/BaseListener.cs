/*
 * Owns a list of listener items and tears them down together. Each Add method and Create factory
 * wraps a subscription, a save file or a child object in an IListenerItem and puts it in one list,
 * which Shutdown later visits. Handlers from the CreateSmartHandler and CreateTimedSmartHandler
 * families are also kept in clearableHandlers, so ClearClearableHandlers can reset their values
 * without shutting them down.
 */
using System;
using System.IO;

namespace Ixsalin.Core
{
	public class BaseListener : IShutdown
	{
        /// <summary>
        /// Every registered item, including wrapped children; Shutdown calls Shutdown on each, and
        /// nothing here removes entries.
        /// </summary>
        private SimpleArray<IListenerItem> items;
        protected SimpleArray<IClearableSmartHandler> clearableHandlers;

        protected BaseListener()
		{
            items = new SimpleArray<IListenerItem>();
            clearableHandlers = new SimpleArray<IClearableSmartHandler>();
		}

        /// <summary>
        /// Items are shut down before the subclass hook, so by the time DoShutdown runs,
        /// subscriptions are gone and registered save files have been written.
        /// </summary>
        public void Shutdown()
		{
			foreach (IListenerItem item in items)
				item.Shutdown();

			DoShutdown();
		}

        /// <summary>
        /// Subclass hook for extra teardown; the base does nothing.
        /// </summary>
        protected virtual void DoShutdown()
        {
        }

		#region Methods - Adding Listeners

        /// <summary>
        /// Saves this listener itself: the path is the data directory for appName joined with
        /// fileName, and with loadNow the file is read into this object immediately.
        /// </summary>
        protected void AddSaveFile(string appName, string fileName, bool loadNow = true)
        {
            string file = Path.Combine(Tools.GetDataDir(appName), fileName);

            items.Add(new ListenerItemSaveOnShutdown(this, file, loadNow));
        }

        /// <summary>
        /// Same path rule, but the XML is read into and written from host instead of this.
        /// </summary>
        protected void AddSaveFile(object host, string appName, string fileName, bool loadNow = true)
        {
            string file = Path.Combine(Tools.GetDataDir(appName), fileName);

            items.Add(new ListenerItemSaveOnShutdown(host, file, loadNow));
        }

        protected void AddSaveFile(object host, string filePath, bool loadNow = true)
        {
            items.Add(new ListenerItemSaveOnShutdown(host, filePath, loadNow));
        }

        /// <summary>
        /// Returns host for chaining; T is unconstrained, so this takes the XML route even when
        /// host implements ISaveable.
        /// </summary>
        protected T AddSaveFile<T>(T host, string appName, string fileName, bool loadNow = true)
        {
            string file = Path.Combine(Tools.GetDataDir(appName), fileName);

            items.Add(new ListenerItemSaveOnShutdown(host, file, loadNow));

            return host;
        }

        protected T AddSaveFile<T>(T host, string filePath, bool loadNow = true)
        {
            items.Add(new ListenerItemSaveOnShutdown(host, filePath, loadNow));

            return host;
        }

        /// <summary>
        /// The ISaveable constraint makes the ISaveable constructor the better overload, so the
        /// object's own Load and Save run on the file rather than XML serialization.
        /// </summary>
        protected T AddSaveable<T>(T saveable, string appName, string fileName, bool loadNow = true) where T : ISaveable
        {
            string file = Path.Combine(Tools.GetDataDir(appName), fileName);
            items.Add(new ListenerItemSaveOnShutdown(saveable, file, loadNow));

            return saveable;
        }

        protected void AddSaveFile<T>(object host, string appName, string fileName, bool loadNow = true)
        {
            string file = Path.Combine(Tools.GetDataDir(appName), fileName);

            items.Add(new ListenerItemSaveOnShutdown(host, file, loadNow));
        }

        /// <summary>
        /// file is used as given, with this as the object saved.
        /// </summary>
        protected void AddSaveFile(string file, bool loadNow = true)
        {
            items.Add(new ListenerItemSaveOnShutdown(this, file, loadNow));
        }

		/// <summary>
		/// With fireNow the action runs once right after subscribing, as well as on every later
		/// update.
		/// </summary>
		protected void AddListen(ISimpleUpdatable updatable, Action action, bool fireNow = false)
		{
            items.Add(new ListenerItemUpdatable(updatable, action, fireNow));
		}

		/// <summary>
		/// The action receives the value carried by the update event itself.
		/// </summary>
		protected void AddListen<T>(ISimpleUpdatable<T> updatable, Action<T> action)
		{
            items.Add(new ListenerItemUpdatable<T>(updatable, action));
		}

		/// <summary>
		/// The action receives the handler's Value, read each time Updated fires.
		/// </summary>
		protected void AddListen<T>(ISmartHandler<T> handler, Action<T> action, bool fireNow = false)
		{
            items.Add(new ListenerItemHandler<T>(handler, action, fireNow));
		}

		protected void AddListen(IListenerItem item)
		{
            items.Add(item);
		}

		protected T AddListen<T>(T item) where T : IListenerItem
		{
            items.Add(item);

			return item;
		}

		protected void AddAction(ISmartAction action, Action onInvoked)
		{
            items.Add(new ListenerItemAction(action, onInvoked));
		}

		/// <summary>
		/// Wraps child so this listener's Shutdown also shuts it down; child is returned for inline
		/// assignment.
		/// </summary>
		protected T AddChild<T>(T child) where T : IShutdown
		{
            items.Add(new ListenerItemShutdownOnly(child));

			return child;
		}

        /// <summary>
        /// The new handler is registered twice: as a child, so Shutdown reaches it, and in
        /// clearableHandlers, so ClearClearableHandlers resets its value.
        /// </summary>
        public ISetableSmartHandler<T> CreateSmartHandler<T>(T t)
        {
            SmartHandler<T> handler = new SmartHandler<T>(t);
            AddChild(handler);
            clearableHandlers.Add(handler);

            return handler;
        }

        // I casn't use a '<T>' with 'Action' here because '<T>' might match either 'ISimpleUpdatable' or 'ISimpleUpdatable<T>'
        public ISetableSmartHandler<T> CreateSmartHandler<T>(T t, Action action)
        {
            SmartHandler<T> handler = new SmartHandler<T>(t);
            AddChild(handler);
            clearableHandlers.Add(handler);

            // With a plain Action only the ISimpleUpdatable overload fits, so the callback gets no
            // value and does not fire at creation.
            AddListen(handler, action);

            return handler;
        }

        public ISetableSmartHandler<T> CreateSmartHandler<T>(T t, Action<T> action)
        {
            SmartHandler<T> handler = new SmartHandler<T>(t);
            AddChild(handler);
            clearableHandlers.Add(handler);

            // fireNow is fixed to false here, so the callback waits for the first update.
            AddListen(handler, action, false);

            return handler;
        }
        
        public TimedSmartHandler<T> CreateTimedSmartHandler<T>(T t)
        {
            TimedSmartHandler<T> handler = new TimedSmartHandler<T>(t);
            AddChild(handler);
            clearableHandlers.Add(handler);

            return handler;
        }

        /// <summary>
        /// Here fireNow is exposed, and a plain Action goes through the ISimpleUpdatable overload
        /// as in CreateSmartHandler.
        /// </summary>
        public TimedSmartHandler<T> CreateTimedSmartHandler<T>(T t, Action action, bool fireNow = false)
        {
            TimedSmartHandler<T> handler = new TimedSmartHandler<T>(t);
            AddChild(handler);
            clearableHandlers.Add(handler);

            AddListen(handler, action, fireNow);

            return handler;
        }

        public TimedSmartHandler<T> CreateTimedSmartHandler<T>(T t, Action<T> action, bool fireNow = false)
        {
            TimedSmartHandler<T> handler = new TimedSmartHandler<T>(t);
            AddChild(handler);
            clearableHandlers.Add(handler);

            AddListen(handler, action, fireNow);

            return handler;
        }

        /// <summary>
        /// Resets each recorded handler's value without removing it from either list, so it is
        /// still shut down later.
        /// </summary>
        protected void ClearClearableHandlers()
        {
            foreach(IClearableSmartHandler handler in clearableHandlers)
                handler.ClearValue();
        }

        /// <summary>
        /// Derived bool handlers are shut down with this listener but are not in clearableHandlers,
        /// so ClearClearableHandlers leaves them alone.
        /// </summary>
        public ISmartHandler<bool> CreateSmartBoolHandler<T>(ISmartHandler<T> handler, Func<T, bool> boolFunction)
        {
            SmartBoolHandler<T> retHandler = new SmartBoolHandler<T>(handler, boolFunction);
            AddChild(retHandler);

            return retHandler;
        }

        public ISmartHandler<bool> CreateSmartBoolHandler<T>(ISmartHandler<T> handler, params T[] allowedValues)
        {
            SmartBoolHandler<T> retHandler = new SmartBoolHandler<T>(handler, allowedValues);
            AddChild(retHandler);

            return retHandler;
        }

        public ISmartHandler<bool> CreateSmartBoolHandler<T>(IArray<T> handler, Func<IArray<T>, bool> boolFunction)
        {
            SmartBoolArrayHandler<T> retHandler = new SmartBoolArrayHandler<T>(handler, boolFunction);
            AddChild(retHandler);

            return retHandler;
        }

        public ISmartAction CreateSmartAction(Action action, bool canPerform)
        {
            SmartAction sAction = new SmartAction(canPerform, action);
            AddChild(sAction);

            return sAction;
        }

        public ISmartAction CreateSmartAction(Action action, ISmartHandler<bool> canPerform)
        {
            SmartAction sAction = new SmartAction(action, canPerform);
            AddChild(sAction);

            return sAction;
        }

        public ISmartAction CreateSmartCancelAction(Func<bool> function, ISmartHandler<bool> canPerform)
        {
            SmartCancelAction sAction = new SmartCancelAction(function, canPerform);
            AddChild(sAction);

            return sAction;
        }

		#endregion
	}
}
