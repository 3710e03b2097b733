/*
 * Base classes for objects that announce their changes. BaseUpdatable raises a standard
 * EventHandler and BaseSimpleUpdatable raises a parameterless SimpleHandler, both through
 * Tools.FireHandler. UpdateStruct assigns and fires only when a value differs. CheckUpdateStruct
 * only assigns and sets a flag, so several fields can change before one fire. BaseSimpleUpdatable
 * also adds listener items that can load an object or list from XML when created and save it again
 * on each update. It also has helpers that forward a smart handler's updates to its own Updated
 * event. The generic variants pass one or two values with each update, and MultiTriggerUpdatable
 * re-raises updates from any source it was given.
 */
using System;
using System.Collections.Concurrent;

namespace Ixsalin.Core
{
    public class BaseUpdatable : IUpdatable
    {
        /// <summary>
        /// Called when this object is updated.
        /// </summary>
        public event EventHandler Updated;

        /// <summary>
        /// Sets changed to true only when the value differs and never clears it, so a caller can
        /// run several checks with one flag and fire once. For example, current 3 with newValue 3
        /// returns false and leaves changed as it was.
        /// </summary>
        protected bool CheckUpdateStruct<T>(ref bool changed, ref T current, T newValue) where T : struct, IConvertible
        {
            if (current.Equals(newValue))
            {
                return false;
            }

            current = newValue;
            changed = true;
            return true;
        }

        /// <summary>
        /// Fires Updated after the assignment, so handlers already see the new value. An equal
        /// value fires nothing.
        /// </summary>
        protected bool UpdateStruct<T>(ref T current, T newValue) where T : struct, IConvertible
        {
            if (current.Equals(newValue))
            {
                return false;
            }

            current = newValue;
            FireUpdated();

            return true;
        }

        public void FireUpdated()
        {
            Tools.FireHandler(Updated, this);
        }
    }

    /// <summary>
    /// Base class for IUpdatables.
    /// </summary>
    public class BaseSimpleUpdatable : BaseListener, ISimpleUpdatable
    {
        /// <summary>
        /// Keeps host and its XML file in step. It can load host from the file when created, then
        /// saves host in full on each Updated until Shutdown unsubscribes.
        /// </summary>
        public class ListenerItemSaveOnUpdate<T> : IListenerItem where T : ISimpleUpdatable
        {
            T host;
            string saveFile;

            public ListenerItemSaveOnUpdate(T host, string saveFile, bool loadNow = true)
            {
                this.host = host;
                this.saveFile = saveFile;

                if (loadNow)
                {
                    // The runtime type, not T, picks both the serialiser type and the element
                    // name, so a subclass is read and saved under its own class name.
                    host.GetType().ReadFromXML(saveFile, host.GetType().Name, host);
                }

                // Subscribed after the load, so an Updated raised during loading does not write
                // the file back.
                host.Updated += OnHostUpdated;
            }

            public void Shutdown()
            {
                host.Updated -= OnHostUpdated;
            }

            void OnHostUpdated()
            {
                host.GetType().SaveToXML(saveFile, host.GetType().Name, host);
            }
        }

        /// <summary>
        /// Same pattern for a SimpleArray, using the given name instead of a type name.
        /// </summary>
        public class ListenerItemSaveListOnUpdate<T> : IListenerItem
        {
            string name;
            SimpleArray<T> list;
            string saveFile;

            public ListenerItemSaveListOnUpdate(string name, SimpleArray<T> list, string saveFile, bool loadNow = true)
            {
                this.name = name;
                this.list = list;
                this.saveFile = saveFile;

                if (loadNow)
                {
                    list.ReadListFromXML(saveFile, name);
                }

                list.Updated += OnHostUpdated;
            }

            public void Shutdown()
            {
                list.Updated -= OnHostUpdated;
            }

            void OnHostUpdated()
            {
                list.SaveListToXML(saveFile, name);
            }
        }

        /// <summary>
        /// Listens on the PublicArray itself but loads and saves through its SimpleArray.
        /// </summary>
        public class ListenerItemSaveListOnUpdate<IT, T> : IListenerItem where T : IT
        {
            string name;
            PublicArray<IT, T> list;
            string saveFile;

            public ListenerItemSaveListOnUpdate(string name, PublicArray<IT, T> list, string saveFile, bool loadNow = true)
            {
                this.name = name;
                this.list = list;
                this.saveFile = saveFile;

                if (loadNow)
                {
                    list.SimpleArray.ReadListFromXML(saveFile, name);
                }

                list.Updated += OnHostUpdated;
            }

            public void Shutdown()
            {
                list.Updated -= OnHostUpdated;
            }

            void OnHostUpdated()
            {
                list.SimpleArray.SaveListToXML(saveFile, name);
            }
        }

        /// <summary>
        /// Called when this object is updated.
        /// </summary>
        public event SimpleHandler Updated;

        /// <summary>
        /// Same contract as in BaseUpdatable; UpdateStruct below likewise fires only this class's
        /// parameterless Updated.
        /// </summary>
        protected bool CheckUpdateStruct<T>(ref bool changed, ref T current, T newValue) where T : struct, IConvertible
        {
            if (current.Equals(newValue))
            {
                return false;
            }

            current = newValue;
            changed = true;
            return true;
        }

        protected bool UpdateStruct<T>(ref T current, T newValue) where T : struct, IConvertible
        {
            if (current.Equals(newValue))
            {
                return false;
            }

            current = newValue;
            FireUpdated();

            return true;
        }

        /// <summary>
        /// With loadNow true, host is filled from file before this call returns; the listener item
        /// is then handed to AddListen.
        /// </summary>
        protected void SaveOnUpdate<T>(T host, string file, bool loadNow = true) where T : ISimpleUpdatable
        {
            AddListen(new ListenerItemSaveOnUpdate<T>(host, file, loadNow));
        }

        protected void SaveListOnUpdate<T>(string name, SimpleArray<T> list, string file, bool loadNow = true)
        {
            AddListen(new ListenerItemSaveListOnUpdate<T>(name, list, file, loadNow));
        }

        protected void SaveListOnUpdate<IT, T>(string name, PublicArray<IT, T> list, string file, bool loadNow = true) where T : IT
        {
            AddListen(new ListenerItemSaveListOnUpdate<IT, T>(name, list, file, loadNow));
        }

        /// <summary>
        /// Each update of the handler re-raises this object's Updated. The same handler is returned
        /// so the caller can keep it in a field.
        /// </summary>
        protected ISmartHandler<T> AddSmartHandler<T>(ISmartHandler<T> handler)
        {
            AddListen((ISimpleUpdatable)handler, FireUpdated, false);
            return handler;
        }

        protected ISetableSmartHandler<T> AddSmartHandler<T>(ISetableSmartHandler<T> handler)
        {
            AddListen((ISimpleUpdatable)handler, FireUpdated, false);
            return handler;
        }

        /// <summary>
        /// Creates a SmartHandler holding initValue, already wired so that its updates fire this
        /// object's Updated.
        /// </summary>
        protected ISetableSmartHandler<T> CreateSetableSmartHandler<T>(T initValue)
        {
            var handler = new SmartHandler<T>(initValue);
            AddListen((ISimpleUpdatable)handler, FireUpdated, false);
            return handler;
        }

        public void FireUpdated()
        {
            Tools.FireHandler(Updated);
        }
    }

    /// <summary>
    /// A IUpdatable, which has a value and send out the value when it is changed
    /// </summary>
    /// <typeparam name="T">The type</typeparam>
    public class BaseSimpleUpdatable<T> : ISimpleUpdatable<T>
    {
        public event SimpleHandler<T> Updated;

        /// <summary>
        /// Passes t to every subscriber without comparing it to any earlier value.
        /// </summary>
        public void FireUpdated(T t)
        {
            Tools.FireHandler(Updated, t);
        }
    }

    /// <summary>
    /// A IUpdatable, which has 2 values and send out the value when it is changed
    /// </summary>
    /// <typeparam name="T1">The first type</typeparam>
    /// <typeparam name="T2">The second type</typeparam>
    public class BaseSimpleUpdatable<T1, T2> : ISimpleUpdatable<T1, T2>
    {
        public event SimpleHandler<T1, T2> Updated;

        public void FireUpdated(T1 t1, T2 t2)
        {
            Tools.FireHandler(Updated, t1, t2);
        }
    }

    /// <summary>
    /// IUpdatable, which listens to 1 or more other IUpdatables and send out the value when it is changed;
    /// </summary>
    public class MultiTriggerUpdatable : BaseSimpleUpdatable
    {
        /// <summary>
        /// Each source's update re-raises this object's Updated. With no sources, it fires only
        /// when FireUpdated is called directly.
        /// </summary>
        public MultiTriggerUpdatable(params ISimpleUpdatable[] updatables)
        {
            foreach (ISimpleUpdatable updatable in updatables)
            {
                AddListen(updatable, FireUpdated, false);
            }
        }
    }
}
