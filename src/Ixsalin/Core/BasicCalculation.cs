/*
 * Wraps a delegate as a calculation: Calculate runs it and stores its return value, which Result
 * reports afterwards, or the type's default before.
 */
using System;

namespace Ixsalin.Core
{
    public class BasicCalculation<TResult> : ICalculation, IThreadPoolResult<TResult>
    {
        public BasicCalculation(Func<TResult> func)
        {
            this.func = func;
        }

        public void Calculate()
        {
            result = func.Invoke();
        }

        public TResult Result { get { return result; } }

        private Func<TResult> func;
        private TResult result;
    }
}
