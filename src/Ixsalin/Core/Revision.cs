/*
 * Holds an integer revision number that compares by value and counts upward, dropping back to 1000
 * once it passes 100000.
 */
using System;

namespace Ixsalin.Core
{
	public struct Revision
	{
		int value;

		public Revision(int value)
		{
			this.value = value;
		}
		public int Value
		{
			get { return value; }
		}

		public static bool operator ==(Revision one, Revision two)
		{
			return one.Value == two.Value;
		}

		public static bool operator !=(Revision one, Revision two)
		{
			return one.Value != two.Value;
		}

		public override bool Equals(object obj)
		{
			return base.Equals(obj);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public void Increment()
		{
			var proposedNextValue = value + 1;

			value = proposedNextValue;

			// Incrementing from 100000 gives 100001, which resets value to 1000.
			if (proposedNextValue > 100000)
			{
				value = 1000;
			}
		}
	}
}
