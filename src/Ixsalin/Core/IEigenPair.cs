/*
 * An eigenvalue paired with its eigenvector.
 */
namespace Ixsalin.Core
{
    public interface IEigenPair
    {
		double Value { get; }
		IVector Vector { get; }
    }
}
