/*
 * Immutable x,y pair of doubles whose text form rounds both to two decimals, e.g. 3.14159 and 2
 * give "3.14,2.00".
 */
namespace Ixsalin.Core
{
    public class DataPoint: IDataPoint
    {
        public DataPoint(double x, double y)
        {
            this.X = x;
            this.Y = y;
        }
        public double X { get; private set; }
        public double Y { get; private set; }
        public override string ToString()
        {
            return string.Format("{0:f2},{1:f2}", X, Y);
        }
    }
}
