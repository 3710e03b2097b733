/*
 * Defines the read-only, change-notifying list shape shared by these collections. It adds
 * extension helpers that copy, map, filter or join such lists into new SimpleArray or plain array
 * instances, leaving the sources untouched.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Ixsalin.Core{
	public interface IArray:IEnumerable{
		int Count { get; }
	}

	public interface IArray<T>:IArray,IEnumerable<T>,ISimpleUpdatable{
		T this[int index] { get; }
		T First { get; }
		T Last { get; }
	}

	public static class IArrayExtender {
		/// <summary>
		/// Copies by index up to the Count read once at the start, so an empty source yields an
		/// empty array.
		/// </summary>
		public static T[] CreateArray<T>(this IArray<T> iArray) {
			int count=iArray.Count;
			T[] array=new T[count];
			for(int i=0;i<count;i++)
				array[i]=iArray[i];
			return array;
		}

		public static IArray<U> Convert<U,T>(this IArray<T> array,Func<T, U> converter){
			return SimpleArray<T>.Convert<U>(array, converter);
		}

		public static IArray<T> Filter<T>(this IArray<T> array,Func<T, bool> filter){
			return SimpleArray<T>.Filter(array, filter);
		}

		public static IArray<T> Combine<T>(this IArray<T> array,IArray<T> toAdd){
			SimpleArray<T> newArray=new SimpleArray<T>();
			newArray.AddRange(array);
			newArray.AddRange(toAdd);
			return newArray;
		}
	}
}
