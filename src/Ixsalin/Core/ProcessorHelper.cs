/*
 * Caches Environment.ProcessorCount once, at type initialization, for repeated reads.
 */
using System;

namespace Ixsalin.Core
{
	public class ProcessorHelper
	{
		static readonly int NmrProc;

		static ProcessorHelper()
		{
			NmrProc = Environment.ProcessorCount;
		}

		public static int NmrProcessor { get { return NmrProc; } }
	}
}
