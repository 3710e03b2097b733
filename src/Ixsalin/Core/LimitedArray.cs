/*
 * Provides two size-capped list variants: OrderedArray keeps items sorted by a comparer and drops
 * the last one on overflow, while LimitedArray keeps insertion order and drops the oldest.
 */
using System;

namespace Ixsalin.Core{
	public class OrderedArray<T>:SimpleArray<T>{
		Func<T, T, InEquality> comparer;
		int limit;

		public OrderedArray(Func<T, T, InEquality> comparer, int limit=int.MaxValue){
			this.comparer=comparer;
			this.limit=limit;
		}

		/// <summary>
		/// Inserts before the first item the new one is not MoreThan. With limit 3, [1,3,5] plus 2
		/// becomes [1,2,3,5] and then loses 5, while adding 9 to a full list is discarded.
		/// </summary>
		public new T Add(T t){
			int count=base.Count;
			if(count==0){
				this.Add(t, true);
				return t;
			}
			for(int i=0;i<count;i++) {
				if(comparer(t, base[i]) != InEquality.MoreThan) {
					base.Insert(i, t);
					if(count==limit)
						base.RemoveAt(count);
					return t;
				}
			}
			if(count<limit)
				this.Add(t, true);
			return t;
		}

		public void AddRange(params T[] list){
			foreach(T t in list) {
				this.Add(t);
			}
		}
	}

	public class LimitedArray<T>:SimpleArray<T>{
		int limit;

		public LimitedArray(int limit=int.MaxValue){
			this.limit=limit;
		}

		public new T Add(T t){
			this.Add(t, true);
			if(base.Count>limit)
				base.RemoveAt(0);
			return t;
		}

		/// <summary>
		/// Reports the evicted front item: with limit 2, [a,b] plus c leaves [b,c] with a removed.
		/// </summary>
		public T Add(T t,out bool hasRemoved, out T removed){
			this.Add(t, true);
			if(base.Count>limit){
				hasRemoved=true;
				removed=base[0];
				base.RemoveAt(0);
			}else {
				hasRemoved=false;
				removed=default(T);
			}
			return t;
		}

		public int Limit{
			get { return limit; }
		}
	}
}
