using System;
using System.Collections.Generic;
using System.Reflection;
using System.Reflection.Emit;

using Ixsalin.Core;

namespace Ixsalin.Core
{
	/// <summary>
	/// Builds one shared instance per requested type, derived from BaseEmpty, with a field-backed
	/// property for each property of the type.
	/// </summary>
	public static class EmptyCreator
	{
		/// <summary>
		/// Later calls for the same T return the cached instance, so every caller shares one object
		/// and sees each other's writes.
		/// </summary>
		public static T Create<T>() where T : class
		{
			Type t = typeof(T);
			object empty;
			// The cache is a plain Dictionary with no lock, so concurrent first calls for the same
			// T can both build a type and the second Add throws.
			if (emptys.TryGetValue(t, out empty))
				return empty as T;

			var aName = new AssemblyName("IxsalinHolders");
			// Each call that misses the cache defines a new dynamic assembly under the same name,
			// so the cache is what keeps this to one assembly per type.
			AssemblyBuilder ab = AppDomain.CurrentDomain.DefineDynamicAssembly(aName, AssemblyBuilderAccess.RunAndSave);

			ModuleBuilder mb = ab.DefineDynamicModule("EmitMethods", "EmitMethods.dll");
			// The generated type is named after T, for example "IFooHolder" for IFoo.
			TypeBuilder tb = mb.DefineType(string.Format("{0}Holder", t.Name), TypeAttributes.Public, typeof(BaseEmpty));

			// Only an interface is added as implemented; for a class T the result is a BaseEmpty
			// subclass that cannot be cast to T, so "as T" returns null.
			if (t.IsInterface)
				tb.AddInterfaceImplementation(t);

			// Every public property of T gets an auto-style property, including read-only ones, so
			// the generated type always has a public setter.
			foreach (PropertyInfo property in t.GetProperties())
			{
				string name = property.Name;
				Type type = property.PropertyType;

				// Create private field first.
				FieldBuilder field = tb.DefineField(Tools.MakeFieldName(name), type, FieldAttributes.Private);

				// Create the property.
				PropertyBuilder propertyBuilder = tb.DefineProperty(name, PropertyAttributes.HasDefault, type, null);

				// Create get method with getter attributes and CPS.
				MethodAttributes getterAttributes = MethodAttributes.SpecialName | MethodAttributes.Public | MethodAttributes.Virtual | MethodAttributes.HideBySig;
				// The getter is public, virtual and hide-by-sig, which lets it satisfy the
				// matching interface getter by name and signature.
				MethodBuilder getter = tb.DefineMethod(string.Format("get_{0}", name), getterAttributes, type, Type.EmptyTypes);
				ILGenerator getterIL = getter.GetILGenerator();

				getterIL.Emit(OpCodes.Ldarg_0);
				getterIL.Emit(OpCodes.Ldfld, field);
				getterIL.Emit(OpCodes.Ret);

				// Create set method with setter attributes and CPS.
				MethodBuilder setter = tb.DefineMethod(string.Format("set_{0}", name), getterAttributes, null, new Type[] { type });
				ILGenerator setterIL = setter.GetILGenerator();

				setterIL.Emit(OpCodes.Ldarg_0);
				setterIL.Emit(OpCodes.Ldarg_1);
				setterIL.Emit(OpCodes.Stfld, field);
				setterIL.Emit(OpCodes.Ret);

				// Finish up here.
				propertyBuilder.SetGetMethod(getter);
				// Without both accessors being set, the property exists in metadata but reads and
				// writes through reflection fail.
				propertyBuilder.SetSetMethod(setter);
			}

			// CreateType seals the builder; the type needs a public parameterless constructor,
			// inherited from BaseEmpty.
			empty = Activator.CreateInstance(tb.CreateType());
			emptys.Add(t, empty);

			return empty as T;
		}
		
		private static Dictionary<Type, object> emptys = new Dictionary<Type, object>();
	}

	/// <summary>
	/// Keeps a list of named details, each wrapping a holder that can be pointed at a like-named
	/// member of another object with SetFrom.
	/// </summary>
	public class BaseHolder
    {
        private readonly SimpleArray<IDetail> details;

        /// <summary>
        /// Open generic definitions of the protected Add methods, closed per element type by the
        /// getters below and called through reflection from the constructor.
        /// </summary>
        private static MethodInfo AddSmartHandlerMethod;
        private static MethodInfo AddSetableSmartHandlerMethod;

        private static Dictionary<Type, MethodInfo> addSmartHandlerMethods = new Dictionary<Type, MethodInfo>();
        private static Dictionary<Type, MethodInfo> addSetableSmartHandlerMethods = new Dictionary<Type, MethodInfo>();

        /// <summary>
        /// Looks the methods up by name, so renaming AddSmartHandler or AddSetableSmartHandler
        /// leaves these null and the constructor fails.
        /// </summary>
        static BaseHolder()
        {
            AddSmartHandlerMethod = typeof(BaseHolder).GetMethod("AddSmartHandler", BindingFlags.Instance | BindingFlags.NonPublic);
            AddSetableSmartHandlerMethod = typeof(BaseHolder).GetMethod("AddSetableSmartHandler", BindingFlags.Instance | BindingFlags.NonPublic);
        }
        
        /// <summary>
        /// Shared name and optional selector used by every detail kind.
        /// </summary>
        private class DetailBase
        {
            public string Name { get; private set; }
            Func<object, object> subFunction;

            protected DetailBase(string name, Func<object, object> subFunction = null)
            {
                Name = name;
                this.subFunction = subFunction;
            }
            
            /// <summary>
            /// With no selector the host object itself is used; otherwise the selector picks the
            /// object the named property is read from.
            /// </summary>
            public object GetSub(object o)
            {
                if (subFunction == null)
                    return o;

                return subFunction(o);
            }
        }

        private class SmartHandlerDetail<T> : DetailBase, IDetail
        {
            private SmartHandlerHolder<T> holder;

            public SmartHandlerDetail(string name, Func<object, object> subFunction = null) : base(name, subFunction)
            {
                holder = new SmartHandlerHolder<T>();
            }

            /// <summary>
            /// A value of the wrong type or null clears the holder instead of leaving the old
            /// binding in place, and reports false.
            /// </summary>
            public bool SetFrom(object o)
            {
                var shandler = o as ISmartHandler<T>;
                if (shandler == null)
                {
                    holder.Clear();
                    return false;
                }

                holder.SetHandler(shandler);
                return true;
            }

            public void Clear()
            {
                holder.Clear();
            }

            public ISmartHandler<T> Holder
            {
                get { return holder; }
            }
        }

        private class SetableSmartHandlerDetail<T> : DetailBase, IDetail
        {
            private SmartSettableHandlerHolder<T> holder;
            
            public SetableSmartHandlerDetail(string name, Func<object, object> subFunction = null) : base(name, subFunction)
            {
                holder = new SmartSettableHandlerHolder<T>(default(T));
            }

            public bool SetFrom(object o)
            {
                var shandler = o as ISetableSmartHandler<T>;
                if (shandler == null)
                {
                    holder.Clear();
                    return false;
                }

                holder.SetHandler(shandler);
                return true;
            }
            
            public void Clear()
            {
                holder.Clear();
            }

            public ISetableSmartHandler<T> Holder
            {
                get { return holder; }
            }
        }
        
        private class SmartActionDetail : DetailBase, IDetail
        {
            private SmartActionHolder holder;
            
            public SmartActionDetail(string name, Func<object, object> subFunction = null) : base(name, subFunction)
            {
                holder = new SmartActionHolder();
            }

            public bool SetFrom(object o)
            {
                var saction = o as ISmartAction;
                if (saction == null)
                {
                    holder.Clear();
                    return false;
                }

                holder.SetAction(saction);
                return true;
            }

            public void Clear()
            {
                holder.Clear();
            }

            public ISmartAction Holder
            {
                get { return holder; }
            }
        }
        
        private class SmartToggleDetail : DetailBase, IDetail
        {
            private SmartToggleHolder holder;

            public SmartToggleDetail(string name, string defaultText, Func<object, object> subFunction = null) : base(name, subFunction)
            {
                holder = new SmartToggleHolder(defaultText);
            }

            public bool SetFrom(object o)
            {
                var stoggle = o as ISmartToggle;
                if (stoggle == null)
                {
                    holder.Clear();
                    return false;
                }

                holder.Set(stoggle);
                return true;
            }

            public void Clear()
            {
                holder.Clear();
            }

            public ISmartToggle Holder
            {
                get { return holder; }
            }
        }

        private class SmartRangeIntDetail : DetailBase, IDetail
        {
            private SmartRangeIntHolder holder;

            public SmartRangeIntDetail(string name, Func<object, object> subFunction = null) : base(name, subFunction)
            {
                holder = new SmartRangeIntHolder();
            }

            public bool SetFrom(object o)
            {
                var srange = o as ISmartRangeInt;
                if (srange == null)
                {
                    holder.Clear();
                    return false;
                }

                holder.SetFrom(srange);
                return true;
            }

            public void Clear()
            {
                holder.Clear();
            }

            public ISmartRangeInt Holder
            {
                get { return holder; }
            }
        }

        /// <summary>
        /// Nested holder detail; SetFrom passes the value straight through, so a null value clears
        /// the child holder and the result is always true.
        /// </summary>
        private class BaseHolderDetail<T> : DetailBase, IDetail where T : class
        {
            private BaseHolder holder;

            public BaseHolderDetail(string name, Func<object, object> subFunction = null) : base(name, subFunction)
            {
                // Builds the child through HolderCreator, so T must be an interface whose
                // generated type derives from BaseHolder.
                holder = HolderCreator.CreateHolder<T>();
            }
            
            public bool SetFrom(object o)
            {
                holder.SetFrom(o);
                return true;
            }

            public void Clear()
            {
                holder.Clear();
            }

            public BaseHolder Holder
            {
                get { return holder; }
            }
        }
        
		private interface IDetail
		{
			string Name { get; }
            object GetSub(object o);
            bool SetFrom(object o);
            void Clear();
		}
        
        /// <summary>
        /// Subclasses that call the default constructor get one detail for each supported property.
        /// </summary>
        protected BaseHolder() : this(true)
        {
        }

        /// <summary>
        /// With autoGenerate false no details are made, and the subclass must add them by hand
        /// through the Add methods.
        /// </summary>
        protected BaseHolder(bool autoGenerate)
        {
            details = new SimpleArray<IDetail>();

            if (!autoGenerate)
                return;

            foreach (PropertyInfo property in GetType().GetProperties())
            {
                Type type = property.PropertyType;

                // The settable check comes first; a type that implements both interfaces gets a
                // settable detail.
                if (Tools.TypeImplementsInterface<ISetableSmartHandler>(property.PropertyType))
                {
                    // The property type must be generic; its first type argument picks the closed
                    // Add method, and a null selector is passed.
                    object xsmartHandler = GetAddSetableSmartHandlerMethod(Tools.GetGenericArgument(property.PropertyType, 0)).Invoke(this, new object[] { property.Name, null });
                    property.SetValue(this, xsmartHandler, null);
                }
                else if (Tools.TypeImplementsInterface<ISmartHandler>(property.PropertyType))
                {
                    object xsmartHandler = GetAddSmartHandlerMethod(Tools.GetGenericArgument(property.PropertyType, 0)).Invoke(this, new object[] { property.Name, null });
                    property.SetValue(this, xsmartHandler, null);
                }
                else
                {
                    // Other property types are skipped; they are not bound by SetFrom.
                    switch (KnownTypes.GetKnownType(type))
                    {
                        case KnownType.ISmartAction:
                            property.SetValue(this, AddSmartAction(property.Name), null);
                            break;
                        case KnownType.ISmartToggle:
                            // Toggles built here always start with the same default text.
                            property.SetValue(this, AddSmartToggle(property.Name, "Not Availble"), null);
                            break;
                        case KnownType.ISmartRangeInt:
                            property.SetValue(this, AddSmartRangeInt(property.Name), null);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Clears all the IDetail's
        /// </summary>
		public void Clear()
		{
			// A null host clears every detail.
			SetFrom(null);
		}

        /// <summary>
        /// Sets all the holders from an object
        /// </summary>
        /// <param name="host"></param>
		public void SetFrom(object host)
		{
			if (host == null)
			{
                foreach (IDetail detail in details)
                    detail.Clear();

                return;
			}
			else
			{
				// Matching is by property name against the type of the object each detail reads
				// from: the host, or the selector's result when a selector is set.
				PropertyInfo[] properties = host.GetType().GetProperties();

				foreach (IDetail detail in details)
				{
                    object detailHost = detail.GetSub(host);

					PropertyInfo[] subProperties = ReferenceEquals(detailHost, host) ? properties : detailHost.GetType().GetProperties();

					// Finds the first property with the detail's name; with no match the
					// detail keeps its current binding.
					PropertyInfo info = System.Linq.Enumerable.FirstOrDefault<PropertyInfo>(subProperties, p => p.Name == detail.Name);
					if (info != null)
					{
						// The value is read from the selector's result when a selector is set.
						object value = info.GetValue(detailHost, null);
						detail.SetFrom(value);
					}
				}
			}
		}
		
        /// <summary>
        /// Adds a ISmartHandler' to the holder. This method is mainly for subclasses.
        /// </summary>
        /// <returns>The smart handler.</returns>
        /// <param name="name">Name.</param>
        /// <param name="subFunction">Sub function.</param>
        /// <typeparam name="T">The 1st type parameter.</typeparam>
		protected ISmartHandler<T> AddSmartHandler<T>(string name, Func<object, object> subFunction = null)
		{
			SmartHandlerDetail<T> detail = new SmartHandlerDetail<T>(name, subFunction);
			details.Add(detail);

			return detail.Holder;
		}

        /// <summary>
        /// Adds a ISetableSmartHandler' to the holder. This method is mainly for subclasses.
        /// </summary>
        /// <returns>The setable smart handler.</returns>
        /// <param name="name">Name.</param>
        /// <param name="subFunction">Sub function.</param>
        /// <typeparam name="T">The 1st type parameter.</typeparam>
		protected ISetableSmartHandler<T> AddSetableSmartHandler<T>(string name, Func<object, object> subFunction = null)
		{
			SetableSmartHandlerDetail<T> detail = new SetableSmartHandlerDetail<T>(name, subFunction);
			details.Add(detail);

			return detail.Holder;
		}
		
        /// <summary>
        /// Adds a ISmartAction' to the holder. This method is mainly for subclasses.
        /// </summary>
        /// <returns>The smart action.</returns>
        /// <param name="name">Name.</param>
        /// <param name="subFunction">Sub function.</param>
		protected ISmartAction AddSmartAction(string name, Func<object, object> subFunction = null)
		{
			SmartActionDetail detail = new SmartActionDetail(name, subFunction);
			details.Add(detail);

			return detail.Holder;
		}

        /// <summary>
        /// Adds a ISmartToggle' to the holder. This method is mainly for subclasses.
        /// </summary>
        /// <returns>The smart toggle.</returns>
        /// <param name="name">Name.</param>
        /// <param name="defaultText">Default text.</param>
        /// <param name="subFunction">Sub function.</param>
		protected ISmartToggle AddSmartToggle(string name, string defaultText = null, Func<object, object> subFunction = null)
		{
			SmartToggleDetail detail = new SmartToggleDetail(name, defaultText, subFunction);
			details.Add(detail);

			return detail.Holder;
		}

        /// <summary>
        /// Adds a ISmartRangeInt' to the holder. This method is mainly for subclasses.
        /// </summary>
        /// <returns>The smart range int.</returns>
        /// <param name="name">Name.</param>
        /// <param name="subFunction">Sub function.</param>
		protected ISmartRangeInt AddSmartRangeInt(string name, Func<object, object> subFunction = null)
		{
			SmartRangeIntDetail detail = new SmartRangeIntDetail(name, subFunction);
			details.Add(detail);

			return detail.Holder;
		}

        /// <summary>
        /// Adds a a BaseHolder' to the holder. This method is mainly for subclasses.
        /// </summary>
        /// <returns>The holder.</returns>
        /// <param name="name">Name.</param>
        /// <param name="subFunction">Sub function.</param>
        /// <typeparam name="T">The 1st type parameter.</typeparam>
        protected T AddHolder<T>(string name, Func<object, object> subFunction = null) where T : class
        {
            BaseHolderDetail<T> detail = new BaseHolderDetail<T>(name, subFunction);
            details.Add(detail);

            return detail.Holder as T;
        }

        /// <summary>
        /// Caches the closed generic method per element type; the static dictionary has no lock.
        /// </summary>
        private MethodInfo GetAddSmartHandlerMethod(Type type)
        {
            MethodInfo mi;
            if (addSmartHandlerMethods.TryGetValue(type, out mi))
                return mi;

            mi = AddSmartHandlerMethod.MakeGenericMethod(type);
            addSmartHandlerMethods.Add(type, mi);

            return mi;
        }

        private MethodInfo GetAddSetableSmartHandlerMethod(Type type)
        {
            MethodInfo mi;
            if (addSetableSmartHandlerMethods.TryGetValue(type, out mi))
                return mi;

            mi = AddSetableSmartHandlerMethod.MakeGenericMethod(type);
            addSetableSmartHandlerMethods.Add(type, mi);

            return mi;
        }
    }

    /// <summary>
    /// Simple 'Holder' class to help make clearer and more structured holders
    /// </summary>
    public class BaseDetails
    {
        private class ValueOnlyHolder<T> : IDetail
        {
            public string Name { get; private set; }
            public ISetableSmartHandler<T> Handler { get; private set; }

            public ValueOnlyHolder(string name)
            {
                Name = name;
                Handler = new SmartHandler<T>();
            }

            /// <summary>
            /// Anything other than an ISmartHandler of T is ignored and the stored value is kept.
            /// </summary>
            public bool SetFrom(object o)
            {
                var shandler = o as ISmartHandler<T>;
                if (shandler == null)
                    return false;

                Handler.SetValue(shandler);
                return true;
            }
        }

        private readonly SimpleArray<IDetail> details;

        private interface IDetail
        {
            string Name { get; }
            bool SetFrom(object o);
        }
        
        /// <summary>
        /// Constructor to be used by a subclass
        /// </summary>
        protected BaseDetails()
        {
            details = new SimpleArray<IDetail>();
        }

        /// <summary>
        /// Adds a 'detail' to this holder. This class is meant to be subclassed and this method used to add new detail items.
        /// </summary>
        /// <returns>The ISetableSmartHandler defining this detail.</returns>
        /// <param name="name">Name of the detail</param>
        /// <typeparam name="T">The type of the detail</typeparam>
        protected ISetableSmartHandler<T> AddDetail<T>(string name)
        {
            var detail = new ValueOnlyHolder<T>(name);
            details.Add(detail);

            return detail.Handler;
        }

        /// <summary>
        /// Adds a 'detail' to this holder. This method is identicle to 'AddDetail', except is uses a Linq statement to generate the name. 
        /// This is mainly used to help alleviate problems with renaming and problems with bindings.
        /// </summary>
        /// <returns>The ISetableSmartHandler defining this detail.</returns>
        /// <param name="expression">Expression used to find the name of the detail.</param>
        /// <typeparam name="T">The type of the detail</typeparam>
        protected ISetableSmartHandler<T> AddDetail<T>(System.Linq.Expressions.Expression<Func<string>> expression)
        {
            var detail = new ValueOnlyHolder<T>(Tools.GetPropertyName(expression));
            details.Add(detail);

            return detail.Handler;
        }

        /// <summary>
        /// Sets itself from another holder.
        /// </summary>
        /// <param name="host"></param>
        public void SetFrom(object host)
        {
            PropertyInfo[] properties = host.GetType().GetProperties();

            foreach (IDetail detail in details)
            {
                PropertyInfo info = System.Linq.Enumerable.FirstOrDefault(properties, p => p.Name == detail.Name);
                if (info != null)
                {
                    object value = info.GetValue(host, null);
                    detail.SetFrom(value);
                }
            }
        }
    }

    /// <summary>
    /// Builds holder types at runtime: a BaseHolder subclass that implements interface T with a
    /// field-backed property for each of its members.
    /// </summary>
    public static class HolderCreator
    {
		/// <summary>
		/// Unlike EmptyCreator, each call returns a new instance; only the generated type is
		/// cached.
		/// </summary>
		public static T Create<T>() where T : class
		{
			return CreateObject<T>() as T;
		}

		/// <summary>
		/// The result is null when the generated object does not derive from BaseHolder.
		/// </summary>
		public static BaseHolder CreateHolder<T>() where T : class
		{
			return CreateObject<T>() as BaseHolder;
		}

		public static object CreateObject<T>() where T : class
		{
			Type t = typeof(T);

			Type holderType;
			// Caches by requested type; like the empty cache it uses a Dictionary without a lock.
			if (holders.TryGetValue(t, out holderType))
				return Activator.CreateInstance(holderType);

			var aName = new AssemblyName("IxsalinHolders");
			// Run-only access, so the assembly stays in memory and is not saved.
			AssemblyBuilder ab = AppDomain.CurrentDomain.DefineDynamicAssembly(aName, AssemblyBuilderAccess.Run);

			ModuleBuilder mb = ab.DefineDynamicModule("EmitMethods");
			TypeBuilder tb = mb.DefineType(string.Format("{0}Holder", t.Name), TypeAttributes.Public, typeof(BaseHolder));

			if (t.IsInterface)
				tb.AddInterfaceImplementation(t);

			foreach (PropertyInfo property in t.GetProperties())
			{
				string name = property.Name;
				Type type = property.PropertyType;

				// Create private field first.
				FieldBuilder field = tb.DefineField(Tools.MakeFieldName(name), type, FieldAttributes.Private);

				// Create the property.
				PropertyBuilder propertyBuilder = tb.DefineProperty(name, PropertyAttributes.HasDefault, type, null);

				// Create get method with getter attributes and CPS.
				MethodAttributes getterAttributes = MethodAttributes.SpecialName | MethodAttributes.Public | MethodAttributes.Virtual | MethodAttributes.HideBySig;
				MethodBuilder getter = tb.DefineMethod(string.Format("get_{0}", name), getterAttributes, type, Type.EmptyTypes);
				ILGenerator getterIL = getter.GetILGenerator();

				getterIL.Emit(OpCodes.Ldarg_0);
				getterIL.Emit(OpCodes.Ldfld, field);
				getterIL.Emit(OpCodes.Ret);

				// Create set method with setter attributes and CPS.
				MethodBuilder setter = tb.DefineMethod(string.Format("set_{0}", name), getterAttributes, null, new Type[] { type });
				ILGenerator setterIL = setter.GetILGenerator();

				setterIL.Emit(OpCodes.Ldarg_0);
				setterIL.Emit(OpCodes.Ldarg_1);
				setterIL.Emit(OpCodes.Stfld, field);
				setterIL.Emit(OpCodes.Ret);

				// Finish up here.
				propertyBuilder.SetGetMethod(getter);
				propertyBuilder.SetSetMethod(setter);
			}

			holderType = tb.CreateType();
			holders.Add(t, holderType);

			// Construction runs BaseHolder's default constructor, which fills each smart property
			// with a fresh holder through the generated setters.
			return Activator.CreateInstance(holderType);
		}
		
		private static Dictionary<Type, Type> holders = new Dictionary<Type, Type>();
	}
}
