/*
 * Wraps a SimpleArray of T and presents it read-only as a list of the wider IT, while owning its
 * own Updated event. Most mutators raise that event only when asked, and the backing array can be
 * swapped through the SimpleArray property.
 */
using System;
using System.Collections.Generic;

namespace Ixsalin.Core{
	public class PublicArray<IT,T>:BaseSimpleUpdatable,IArray<IT> where T:IT{
		SimpleArray<T> array;

		public PublicArray(SimpleArray<T> array=null):base(){
			if(array==null)
				this.array=new SimpleArray<T>();
			else
				this.array=array;
		}

		public void Clear(bool fireUpdated=false){
			array.Clear();
			if (fireUpdated)
				FireUpdated();
		}

		public T Add(T u){
			return Add(u, false);
		}

		public T Add(T u, bool fireUpdated) {
			array.Add(u);
			if (fireUpdated)
				FireUpdated();
			return u;
		}

		/// <summary>
		/// Casting to List calls the base List.AddRange and skips SimpleArray's overloads, so no
		/// Updated event fires here.
		/// </summary>
		public void AddRange(IEnumerable<T> us){
			((List<T>)array).AddRange(us);
		}

		/// <summary>
		/// Any event raised comes from the inner SimpleArray, not from this wrapper's Updated.
		/// </summary>
		public T OrderedAdd(T t, Func<T, T, bool> comparer, bool fireUpdated=true){
			return array.OrderedAdd(t, comparer, fireUpdated);
		}

		public IT this[int index]{
			get{ return (IT)array[index]; }
		}

		public T Insert(int index,T u,bool fireUpdated=false){
			array.Insert(index, u);
			if(fireUpdated)
				FireUpdated();
			return u;
		}

		/// <summary>
		/// Always returns true; an index out of range throws from the inner list.
		/// </summary>
		public bool RemoveAt(int i){
			array.RemoveAt(i);
			return true;
		}

		public IEnumerator<IT> GetEnumerator() {
			foreach(T t in array)
				yield return t;
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		public int Count{
			get { return array.Count; }
		}

		public IT First{
			get {
				return array.First;
			}
		}

		public IT Last{
			get {
				return array.Last;
			}
		}

		public SimpleArray<T> SimpleArray{
			get { return array; }
			set { array=value; }
		}
	}
}
