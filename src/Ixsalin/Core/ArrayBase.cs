/*
 * Gives subclasses a read-only list surface whose contents they change through protected methods,
 * most of which raise Updated unless told not to. The single-type class keeps a plain List. The
 * two-type class stores T items in a PublicArray but exposes them as the wider IT type, and saves
 * or loads those items as XML through that same inner SimpleArray.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixsalin.Core{
	public class ArrayBase<T>:BaseSimpleUpdatable,IArray<T>{
		List<T> array;

		public ArrayBase():base(){
			this.array=new List<T>();
		}

		protected T Add(T t,bool fireChange=true){
			array.Add(t);
			if(fireChange)
				FireUpdated();
			return t;
		}

		protected U Add<U>(U u, bool fireChange=true) where U:T{
			array.Add(u);
			if(fireChange)
				FireUpdated();
			return u;
		}

		protected void Clear(bool fireChange=true){
			array.Clear();
			if(fireChange)
				FireUpdated();
		}

		protected void Remove(T t){
			array.Remove(t);
		}

		/// <summary>
		/// Removes before inserting, so the index counts positions after removal: Move(a,2) on
		/// [a,b,c] gives [b,c,a], and an index beyond the shortened list throws.
		/// </summary>
		protected void Move(T t,int index){
			array.Remove(t);
			array.Insert(index, t);
		}

		public T First{
			get {
				return array[0];
			}
		}

		public T Last{
			get {
				return array.Last();
			}
		}

		public int Count{
			get{
				return array.Count;
			}
		}

		public T this[int index]{
			get {
				return array[index];
			}
		}

		public System.Collections.IEnumerator GetEnumerator(){
			return array.GetEnumerator();
		}

		System.Collections.Generic.IEnumerator<T> System.Collections.Generic.IEnumerable<T>.GetEnumerator(){
			return array.GetEnumerator();
		}
	}

	public class ArrayBase<IT,T>:BaseTimeListener,ISimpleUpdatable,ISaveable,IArray<IT> where T:IT{
		PublicArray<IT,T> array;

		public ArrayBase(ITimingHelper timing=null):base(timing){
			this.array=new PublicArray<IT,T>();
		}

		public void Save(string file){
			XMLHelper.SaveListToXML<T>(this.array.SimpleArray, file, "List");
		}

		/// <summary>
		/// Hands the existing inner list to XMLHelper to fill instead of building a new one, and
		/// returns XMLHelper's result.
		/// </summary>
		public bool Load(string file){
			return XMLHelper.ReadListFromXML<T>(this.array.SimpleArray, file, "List");
		}

		protected T Add(T t,bool fireChange=true){
			array.Add(t);
			if(fireChange)
				FireUpdated();
			return t;
		}

		protected U Add<U>(U u, bool fireChange=true) where U:T{
			array.Add(u);
			if(fireChange)
				FireUpdated();
			return u;
		}

		protected bool Remove(T t,bool fireChange=true){
			if(!array.SimpleArray.Remove(t))
				return false;
			if(fireChange)
				FireUpdated();
			return true;
		}

		protected void RemoveAt(int i,bool fireChange=true){
			array.SimpleArray.RemoveAt(i);
			if(fireChange)
				FireUpdated();
		}

		/// <summary>
		/// Finds the first match and removes it with Updated raised; it returns false when
		/// FirstOrDefault yields null, which for reference types means nothing matched.
		/// </summary>
		protected bool RemoveFirstOrDefault(Func<T,bool> func){
			T first=SimpleArray.FirstOrDefault(func);
			if(first==null)
				return false;
			this.Remove(first);
			return true;
		}

		/// <summary>
		/// An index past Count appends instead of throwing, so index 5 on three items adds at the
		/// end; an index up to Count inserts at that position.
		/// </summary>
		protected void Insert(int index,T t,bool fireUpdated=true){
			if(index>this.Count)
				this.Add(t);
			else
				this.array.Insert(index, t, false);
			if(fireUpdated)
				this.FireUpdated();
		}

		protected void Clear(bool fireChange=true){
			array.Clear();
			if(fireChange)
				FireUpdated();
		}

		public IT First{
			get {
				return array[0];
			}
		}

		public IT Last{
			get {
				return Enumerable.Last(array);
			}
		}

		public int Count{
			get{
				return array.Count;
			}
		}

		public IT this[int index]{
			get {
				return array[index];
			}
		}

		public System.Collections.IEnumerator GetEnumerator(){
			return array.GetEnumerator();
		}

		System.Collections.Generic.IEnumerator<IT> System.Collections.Generic.IEnumerable<IT>.GetEnumerator(){
			return array.GetEnumerator();
		}

		protected IArray<T> SimpleArray{
			get { return array.SimpleArray; }
		}
	}
}
