/*
 * Growable list of points exposed read-only as IDataPoint. AddData raises Updated only when asked,
 * so a batch can pass false and signal once; Reset clears without raising it.
 */
namespace Ixsalin.Core
{
    public class DataSet : BaseSimpleUpdatable, IDataSet
    {
        SimpleArray<DataPoint> data;
        PublicArray<IDataPoint, DataPoint> iData;
        public DataSet()
        {
            data = new SimpleArray<DataPoint>();
            iData = new PublicArray<IDataPoint, DataPoint>(data);
        }
        public void Reset()
        {
            data.Clear();
        }
        public void AddData(double x, double y, bool fireUpdated = false)
        {
            data.Add(new DataPoint(x, y));
            if (fireUpdated)
                FireUpdated();
        }
        public IArray<IDataPoint> Data { get { return iData; } }
     
    }
}
