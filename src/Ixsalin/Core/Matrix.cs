using System;

namespace Ixsalin.Core
{
    /// <summary>
    /// A dense matrix of doubles with the products, transpose and inverse that least-squares fits
    /// need.
    /// </summary>
    public class Matrix : IMatrix
    {
        private double[,] values;

        public Matrix(int nmrRow, int nmrColumn)
        {
            this.values = new double[nmrRow, nmrColumn];
        }

        public static Matrix operator *(Matrix one, Matrix two)
        {
            var result = new Matrix(one.NmrRow, two.NmrColumn);
            for (int i = 0; i < one.NmrRow; ++i)
            {
                for (int j = 0; j < two.NmrColumn; ++j)
                {
                    double sum = 0;
                    for (int k = 0; k < one.NmrColumn; ++k)
                    {
                        sum += one[i, k] * two[k, j];
                    }
                    result[i, j] = sum;
                }
            }
            return result;
        }

        public static Vector operator *(Matrix matrix, Vector vector)
        {
            var result = new Vector(matrix.NmrRow);
            for (int i = 0; i < matrix.NmrRow; ++i)
            {
                double sum = 0;
                for (int k = 0; k < matrix.NmrColumn; ++k)
                {
                    sum += matrix[i, k] * vector[k];
                }
                result[i] = sum;
            }
            return result;
        }

        public Matrix Transpose()
        {
            var result = new Matrix(this.NmrColumn, this.NmrRow);
            for (int i = 0; i < this.NmrRow; ++i)
            {
                for (int j = 0; j < this.NmrColumn; ++j)
                {
                    result[j, i] = this[i, j];
                }
            }
            return result;
        }

        /// <summary>
        /// Gauss-Jordan elimination with partial pivoting; a singular matrix throws.
        /// </summary>
        public Matrix Inverse()
        {
            int n = this.NmrRow;
            var a = (double[,])this.values.Clone();
            var result = new Matrix(n, n);
            for (int i = 0; i < n; ++i)
            {
                result[i, i] = 1;
            }

            for (int column = 0; column < n; ++column)
            {
                int pivot = column;
                for (int row = column + 1; row < n; ++row)
                {
                    if (Math.Abs(a[row, column]) > Math.Abs(a[pivot, column]))
                    {
                        pivot = row;
                    }
                }

                if (a[pivot, column] == 0)
                {
                    throw new InvalidOperationException("Matrix is singular");
                }

                for (int k = 0; k < n; ++k)
                {
                    double temp = a[column, k];
                    a[column, k] = a[pivot, k];
                    a[pivot, k] = temp;
                    temp = result[column, k];
                    result[column, k] = result[pivot, k];
                    result[pivot, k] = temp;
                }

                double scale = a[column, column];
                for (int k = 0; k < n; ++k)
                {
                    a[column, k] /= scale;
                    result[column, k] /= scale;
                }

                for (int row = 0; row < n; ++row)
                {
                    if (row == column)
                    {
                        continue;
                    }

                    double factor = a[row, column];
                    for (int k = 0; k < n; ++k)
                    {
                        a[row, k] -= factor * a[column, k];
                        result[row, k] -= factor * result[column, k];
                    }
                }
            }
            return result;
        }

        public int NmrRow
        {
            get { return this.values.GetLength(0); }
        }

        public int NmrColumn
        {
            get { return this.values.GetLength(1); }
        }

        public double this[int iRow, int iColumn]
        {
            get { return this.values[iRow, iColumn]; }
            set { this.values[iRow, iColumn] = value; }
        }
    }
}
