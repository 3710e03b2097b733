/*
 * Read-only matrix of doubles indexed by row and column.
 */
namespace Ixsalin.Core
{
    public interface IMatrix
    {
        int NmrRow { get; }
        int NmrColumn { get; }
        double this[int iRow, int iColumn] { get; }
    }
}
