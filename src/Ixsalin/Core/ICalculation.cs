/*
 * A unit of work that runs when Calculate is called.
 */
namespace Ixsalin.Core
{
    public interface ICalculation
    {
        void Calculate();
    }
}
