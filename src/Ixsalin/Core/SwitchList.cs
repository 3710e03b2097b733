/*
 * Double-buffers items between threads: adders write to the active list under a lock, and Switch
 * makes the other list active, clears it and returns the one just filled. With isOne true, adds go
 * to one; Switch returns one and sends adds to two; the next Switch clears one again, so a
 * consumer must finish with a returned list before switching again.
 */
using System;
using System.Collections.Generic;

namespace Ixsalin.Core{
	public class SwitchList<T>{
		bool isOne;
		SimpleArray<T> one;
		SimpleArray<T> two;
		object padlock;
		SimpleArray<T> empty;

		public SwitchList(){
			this.isOne=true;
			this.one=new SimpleArray<T>();
			this.two=new SimpleArray<T>();
			this.padlock=new object();
			this.empty=new SimpleArray<T>();
		}

		public void Add(T t){
			lock(padlock){
				if(isOne)
					this.one.Add(t);
				else
					this.two.Add(t);
			}
		}

		public void RemoveAndAdd(T t){
			lock(padlock){
				SimpleArray<T> array=isOne?one:two;
				array.Remove(t);
				array.Add(t);
			}
		}

		public void AddRange(IEnumerable<T> list){
			lock(padlock){
				if(isOne)
					((List<T>)this.one).AddRange(list);
				else
					((List<T>)this.two).AddRange(list);
			}
		}

		/// <summary>
		/// An empty active list returns the shared empty array without switching; an exception
		/// during that check is reported and the switch goes ahead.
		/// </summary>
		public IArray<T> Switch(){
			try{
				if(isOne){
					if(this.one.Count==0)
						return empty;
				}else{
					if(this.two.Count==0)
						return empty;
				}
			}catch(Exception e){
				CrashReporter.WriteException("SwitchList.Switch", e);
			}
			lock(padlock){
				isOne=!isOne;
				if(isOne){
					this.one.Clear();
					return two;
				}else{
					this.two.Clear();
					return one;
				}
			}
		}
	}

	public class SwitchList<IT,T> where T:IT{
		bool isOne;
		PublicArray<IT,T> one;
		PublicArray<IT,T> two;
		object padlock;

		public SwitchList(){
			this.isOne=true;
			this.one=new PublicArray<IT,T>();
			this.two=new PublicArray<IT,T>();
			this.padlock=new object();
		}

		public void Add(T t){
			lock(padlock){
				if(isOne)
					this.one.Add(t);
				else
					this.two.Add(t);
			}
		}

		public void AddRange(IArray<T> list){
			if(list.Count==0)
				return;
			lock(padlock){
				if(isOne)
					this.one.AddRange(list);
				else
					this.two.AddRange(list);
			}
		}

		public IArray<IT> Switch(){
			lock(padlock){
				isOne=!isOne;
				if(isOne){
					this.one.Clear();
					return two;
				}else{
					this.two.Clear();
					return one;
				}
			}
		}
	}
}
