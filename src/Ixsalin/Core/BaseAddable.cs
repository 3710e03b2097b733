/*
 * Lets items of type T be added either typed or as a plain object, and records typeof(T) as
 * AddType so callers can check which objects fit. The two-type variant stores the items in a
 * PublicArray exposed as IT.
 */
using System;

namespace Ixsalin.Core{
	public class BaseAddable<T>:IAddable{
		protected SimpleArray<T> items;
		Type addType;

		protected BaseAddable(){
			this.items=new SimpleArray<T>();
			this.addType=typeof(T);
		}

		/// <summary>
		/// The cast throws for an object of another type rather than returning false; false comes
		/// back for a null reference when T is a reference type.
		/// </summary>
		public bool TryAddObject(object toAdd){
			T toAddInst=(T)toAdd;
			if(toAddInst==null)
				return false;
			this.AddItem(toAddInst);
			return true;
		}

		public void AddItem(T t){
			if(t!=null)
				this.items.Add(t);
		}

		public Type AddType{
			get {
				return this.addType;
			}
		}
	}

	public class BaseAddable<IT,T>:IAddable where T:IT{
		protected PublicArray<IT,T> items;
		Type addType;
		protected BaseAddable(){
			this.items=new PublicArray<IT, T>();
			this.addType=typeof(T);
		}

		public bool TryAddObject(object toAdd){
			T toAddInst=(T)toAdd;
			if(toAddInst==null)
				return false;
			this.AddItem(toAddInst);
			return true;
		}

		public void AddItem(T t){
			if(t!=null)
				this.items.Add(t);
		}

		public Type AddType{
			get {
				return this.addType;
			}
		}
	}
}
