/*
 * Extends List with an Updated event, so a change can be announced once after a batch, and most
 * added methods take a flag deciding whether to fire it. It also supplies ordered insertion,
 * partial copies, replacement, and static Convert and Filter helpers that build fresh arrays.
 */
using System;
using System.Collections.Generic;

namespace Ixsalin.Core{
	public class SimpleArray<T>:List<T>,IArray<T>,ISimpleUpdatable,IAddable{
		/// <summary>
		/// Builds a new instance on each read, so one caller adding to it never affects another.
		/// </summary>
		public static IArray<T> Empty{
			get { return new SimpleArray<T>(); }
		}

		public event SimpleHandler Updated;

		Type addType;

		public SimpleArray():base(){
			this.addType=typeof(T);
		}

		public SimpleArray(IEnumerable<T> toAdd):this(){
			this.AddRange(toAdd);
		}

		public SimpleArray(params T[] array):this(){
			this.AddRange(array);
		}

		public void FireUpdated(){
			Tools.FireHandler(Updated);
		}

		public void ClearAndFire(bool fireUpdated=true){
			this.Clear();
			if(fireUpdated)
				this.FireUpdated();
		}

		/// <summary>
		/// The add flag decides only whether Updated fires; the item is appended either way.
		/// </summary>
		public T Add(T t,bool add=true){
			base.Add(t);
			if (add)
				FireUpdated();
			return t;
		}

		public U Add<U>(U u, bool fireUpdated=true) where U:T{
			base.Add((T)(object)u);
			if (fireUpdated)
				FireUpdated();
			return u;
		}

		public bool TryAddObject(object toAdd){
			return this.TryAddObject(toAdd,true);
		}

		public bool TryAddObject(object toAdd,bool fireUpdated=true){
			T toAddInst=(T)toAdd;
			if(toAddInst==null)
				return false;
			this.Add(toAddInst);
			if (fireUpdated)
				FireUpdated();
			return true;
		}

		/// <summary>
		/// Inserts before the first item for which comparer(new, existing) is true, otherwise
		/// appends; with comparer a&lt;b, [1,4,7] plus 5 becomes [1,4,5,7].
		/// </summary>
		public T OrderedAdd(T t, Func<T, T, bool> comparer, bool fireUpdated=true){
			int count=base.Count;
			for(int i=0;i<count;i++) {
				if(comparer(t, base[i])) {
					base.Insert(i, t);
					if (fireUpdated)
						FireUpdated();
					return t;
				}
			}
			this.Add(t);
			if (fireUpdated)
				FireUpdated();
			return t;
		}

		public void AddRange<U>(IArray<U> list,bool fireUpdated=true) where U:T{
			foreach(U t in list) {
				base.Add(t);
			}
			if (fireUpdated)
				FireUpdated();
		}

		/// <summary>
		/// Copies the first n items by index and fires once at the end; an n larger than the source
		/// Count throws.
		/// </summary>
		public void AddRange<U>(IArray<U> list,int n, bool fireUpdated=true) where U:T{
			for(int i=0;i<n;i++) {
				this.Add((T)(object)list[i], false);
			}
			if (fireUpdated)
				FireUpdated();
		}

		public void AddArray(T[] array, bool fireUpdated=true) {
			this.AddRange(array);
			if (fireUpdated)
				FireUpdated();
		}

		public void AddArray(T[] array,int n, bool fireUpdated=true) {
			for(int i=0;i<n;i++) {
				this.Add((T)(object)array[i], false);
			}
			if (fireUpdated)
				FireUpdated();
		}

		public bool RemoveLast(bool fireUpdated=true){
			int count=this.Count;
			if(count==0)
				return false;
			this.RemoveAt(count-1);
			if (fireUpdated)
				FireUpdated();
			return true;
		}

		public T Replace(int i,T value,bool fireUpdated=true){
			this[i]=value;
			if(fireUpdated)
				FireUpdated();
			return value;
		}

		/// <summary>
		/// Counts back from the end: FromEnd(0) is the last item and FromEnd(1) the one before it.
		/// </summary>
		public T FromEnd(int i){
			return this[Count-i-1];
		}

		/// <summary>
		/// Clear fires nothing here, so at most one Updated event is raised, after the new items
		/// are in.
		/// </summary>
		public void SetFrom(IArray<T> toSet, bool fireUpdated=true) {
			this.Clear();
			this.AddRange(toSet, fireUpdated);
		}

		public static IArray<U> Convert<U>(IArray<T> array,Func<T, U> converter) {
			SimpleArray<U> newArray=new SimpleArray<U>();
			foreach(T item in array) {
				newArray.Add(converter(item));
			}
			return newArray;
		}

		public static IArray<T> Filter(IArray<T> array, Func<T, bool> filter) {
			SimpleArray<T> newArray=new SimpleArray<T>();
			foreach(T item in array) {
				if(filter(item)) {
					newArray.Add(item);
				}
			}
			return newArray;
		}

		/// <summary>
		/// Both throw on an empty array, as the List indexer does.
		/// </summary>
		public T First{
			get { return this[0]; }
		}

		public T Last{
			get { return this[Count-1]; }
		}

		public Type AddType {
			get {	return addType;	}
		}
	}
}
