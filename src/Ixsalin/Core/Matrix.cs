namespace Ixsalin.Core
{
    /// <summary>
    /// A rectangular table of numbers, indexed [row, column].
    /// </summary>
    public class Matrix
    {
        private readonly double[,] values;

        public Matrix(int rows, int columns)
        {
            values = new double[rows, columns];
        }

        public int Rows { get { return values.GetLength(0); } }

        public int Columns { get { return values.GetLength(1); } }

        public double this[int row, int column]
        {
            get { return values[row, column]; }
            set { values[row, column] = value; }
        }
    }
}
