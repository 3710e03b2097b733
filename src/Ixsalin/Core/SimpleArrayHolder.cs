/*
 * Presents a replaceable inner array through one stable object and forwards its Updated events.
 * SetFrom unhooks the old array, hooks the new one and fires once, so listeners see both swaps and
 * inner changes. The single-type holder accepts null and then reads as empty, while the two-type
 * holder binds one array for life and exposes its items as IT.
 */
using System.Collections.Generic;

namespace Ixsalin.Core{
	public class SimpleArrayHolder<T>:BaseSimpleUpdatable,IArray<T>{
		IArray<T> array;

		public SimpleArrayHolder(IArray<T> array=null){
			this.array=array;
			if(array!=null)
				SetFrom(array);
		}

		public void Clear(){
			SetFrom(null);
		}

		/// <summary>
		/// The cast always holds because IArray extends ISimpleUpdatable. In the constructor the
		/// old and new arrays are the same, and removing a handler that was never added leaves the
		/// event unchanged, so the holder ends up subscribed once.
		/// </summary>
		public void SetFrom(IArray<T> array){
			if(this.array!=null)
				((ISimpleUpdatable)this.array).Updated-=FireUpdated;
			this.array=array;
			if(this.array!=null)
				((ISimpleUpdatable)this.array).Updated+=FireUpdated;
			FireUpdated();
		}

		public System.Collections.IEnumerator GetEnumerator(){
			if(array==null)
				foreach(T t in SimpleArray<T>.Empty)
					yield return t;
			else
				foreach(T t in array)
					yield return t;
		}

		System.Collections.Generic.IEnumerator<T> IEnumerable<T>.GetEnumerator(){
			if(array==null)
				foreach(T t in SimpleArray<T>.Empty)
					yield return t;
			else
				foreach(T t in array)
					yield return t;
		}

		public T this[int index]{
			get {
				return array[index];
			}
		}

		public T First{
			get {
				return array.First;
			}
		}

		public T Last{
			get {
				return array.Last;
			}
		}

		public int Count{
			get{
				if(array!=null)
					return array.Count;
				return 0;
			}
		}

		public IArray<T> Raw{
			get {
				return array;
			}
		}
	}

	public class SimpleArrayHolder<IT,T>:BaseSimpleUpdatable,IArray<IT> where T:IT{
		IArray<T> array;

		public SimpleArrayHolder(IArray<T> array):base(){
			this.array=array;
			AddListen((ISimpleUpdatable)array,FireUpdated);
		}

		public System.Collections.IEnumerator GetEnumerator(){
			foreach(T t in array) yield return t;
		}

		System.Collections.Generic.IEnumerator<IT> IEnumerable<IT>.GetEnumerator(){
			foreach(T t in array) yield return t;
		}

		public IT this[int index]{
			get {
				return array[index];
			}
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

		public int Count{
			get{
				return array.Count;
			}
		}

		public IArray<T> Raw{
			get {
				return array;
			}
		}
	}
}
