/*
 * Lets writer threads add and remove items in a locked pending list while readers use a separate
 * live copy. A repeating callback registered with AddRepeat rebuilds the live list from the
 * pending one only when hasChanged is set, then announces the change. As a result, reads and
 * enumeration see a snapshot that moves only on each cycle. The two-type variant also keeps fixed
 * items that lead every rebuilt list, and it exposes contents as IT.
 */
using System.Collections.Generic;

namespace Ixsalin.Core{
	public class ThreadSafeArray<T>:BaseTimeListener,IArray<T>{
		bool hasChanged;
		SimpleArray<T> live;
		SimpleArray<T> threaded;

		object padlock;

		public ThreadSafeArray(ITimingHelper timing):base(null){
			this.hasChanged=false;
			this.live=new SimpleArray<T>();
			this.threaded=new SimpleArray<T>();
			this.padlock=new object();
			this.AddRepeat(OnCycle,"ThreadSafeArray");
		}

		/// <summary>
		/// Skips all work on cycles with no pending change. The live list is rebuilt inside the
		/// lock so a write cannot land halfway through the copy, and the final Updated is raised on
		/// the live list itself rather than on this object.
		/// </summary>
		void OnCycle(){
			if(!this.hasChanged)
				return;
			lock(this.padlock){
				this.live.ClearAndFire(false);
				this.live.SetFrom(this.threaded);
				this.hasChanged=false;
			}
			this.live.FireUpdated();
		}

		public void Add(T t){
			lock(this.padlock){
				this.threaded.Add(t);
				this.hasChanged=true;
			}
		}

		public void Remove(T t){
			lock(this.padlock){
				this.threaded.Remove(t);
				this.hasChanged=true;
			}
		}

		/// <summary>
		/// Reads the pending list, which may hold writes not yet copied into the live list.
		/// </summary>
		public int NmrThreaded(){
			return this.threaded.Count;
		}

		public T GetThreaded(int i){
			return this.threaded[i];
		}

		public T this[int index] {
			get {
				return this.live[index];
			}
		}
		
		public T First {
			get {
				return this.live.First;
			}
		}
		
		public T Last {
			get {
				return this.live.Last;
			}
		}
		
		public int Count {
			get {
				return this.live.Count;
			}
		}

		public IEnumerator<T> GetEnumerator() {
			return live.GetEnumerator();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
			return live.GetEnumerator();
		}
	}

	public class ThreadSafeArray<IT,T>:BaseTimeListener,IArray<IT> where T:IT{
		bool hasChanged;
		SimpleArray<IT> live;
		SimpleArray<IT> fixedList;
		SimpleArray<T> threaded;

		object padlock;

		public ThreadSafeArray(ITimingHelper timing):base(timing){
			this.hasChanged=false;
			this.live=new SimpleArray<IT>();
			this.threaded=new SimpleArray<T>();
			this.fixedList=new SimpleArray<IT>();
			this.padlock=new object();
			this.AddRepeat(OnCycle,"ThreadSafeArray");
		}

		/// <summary>
		/// Each rebuild puts fixed items first and then pending ones in order, so fixed [f] and
		/// pending [a,b] give live [f,a,b]; this object's own Updated fires afterwards.
		/// </summary>
		void OnCycle(){
			if(!this.hasChanged)
				return;
			lock(this.padlock){
				this.live.ClearAndFire(false);
				this.live.SetFrom(this.fixedList, false);
				foreach(T t in this.threaded)
					this.live.Add(t, false);
				this.hasChanged=false;
			}
			FireUpdated();
		}

		public void AddFixed(IT t){
			this.hasChanged=true;
			this.fixedList.Add(t);
		}

		public T Add(T t){
			lock(this.padlock){
				this.threaded.Add(t);
				this.hasChanged=true;
			}
			return t;
		}

		public void Remove(T t){
			lock(this.padlock){
				this.threaded.Remove(t);
				this.hasChanged=true;
			}
		}

		public int NmrThreaded(){
			return this.threaded.Count;
		}

		public T GetThreaded(int i){
			return this.threaded[i];
		}

		public IT this[int index] {
			get {
				return this.live[index];
			}
		}
		
		public IT First {
			get {
				return this.live.First;
			}
		}
		
		public IT Last {
			get {
				return this.live.Last;
			}
		}
		
		public int Count {
			get {
				return this.live.Count;
			}
		}

		public IEnumerator<IT> GetEnumerator() {
			return live.GetEnumerator();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
			return live.GetEnumerator();
		}
	}
}
