/*
 * Sliding window of the most recent points. Each add appends a point and, once the count exceeds
 * the limit, drops the oldest; with limit 3, adding points 1 to 4 leaves 2, 3, 4. A limit of 0 or
 * less leaves the set empty after every add. No shown method raises Updated.
 */
namespace Ixsalin.Core
{
    public class LimitedDataSet : BaseSimpleUpdatable, IDataSet
    {
        int limit;
        SimpleArray<DataPoint> data;
        PublicArray<IDataPoint, DataPoint> iData;
        public LimitedDataSet(int limit)
        {
            this.limit = limit;
            data = new SimpleArray<DataPoint>();
            iData = new PublicArray<IDataPoint, DataPoint>(data);
        }
        public void Reset()
        {
            data.Clear();
        }
        public void AddData(double x, double y)
        {
            data.Add(new DataPoint(x, y));
            if (data.Count > limit)
                data.RemoveAt(0);
        }
        /// <summary>
        /// Clears first, then replays the source in order through AddData, so only the source's
        /// last limit points remain.
        /// </summary>
        public void CopyFrom(IDataSet dataSet)
        {
            Reset();
            foreach (IDataPoint point in dataSet.Data)
                AddData(point.X, point.Y);
        }
        public IArray<IDataPoint> Data { get { return iData; } }
    }
}
