/*
 * Fits the hyperbolic V-curve y = B·sqrt(1 + (x − C)²/A²) + D to focuser-position/value samples by
 * Gauss-Newton least squares, and reports C as the best focus position. Calculate seeds C at the
 * sample with the lowest value, then repeats a linearised fit, using CalcF for the model and
 * CalcDFParams for its partial derivatives, both built on CalcPhi. The fitted parameters go into a
 * FocusVCurveParams exposed as Result, which Calculate clears on entry and sets on exit; the
 * BestFocusPosition extension reads Result.C. TryCalculateResult turns any exception from
 * Calculate into false with a result of 0.
 */
using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public static class IFocusVCurveCalcualtorExtender
    {
        public static double BestFocusPosition(this IFocusVCurveCalcualtor calculator)
        {
            return calculator.Result.C;
        }
    }

    public class FocusVCurveCalculator : IFocusVCurveCalcualtor
    {
        /// <summary>
        /// The same instance is cleared and refilled by every Calculate, so a reference taken from
        /// Result stays current.
        /// </summary>
        private FocusVCurveParams result;

        public FocusVCurveCalculator()
        {
            this.result = new FocusVCurveParams();
        }

        public void Reset()
        {
            result.Clear();
        }

        /// <summary>
        /// Calculate clears Result before fitting, so a call that throws leaves Result with IsValid
        /// false as well as an out value of 0.
        /// </summary>
        public bool TryCalculateResult(IArray<IFocusVCurveInfo> infos, out double result)
        {
            try
            {
                result = this.Calculate(infos);
                return true;
            }
            catch (Exception)
            {
                result = 0;
                return false;
            }
        }

        public double Calculate(IArray<IFocusVCurveInfo> infos)
        {
            this.result.Clear();

            int nmrPoints = infos.Count;
            // Initial values of parameters

            double minValue = double.MaxValue;
            // Starting C is the position of the lowest value: samples (100, 5), (200, 2), (300, 4)
            // give c = 200. With no samples, c stays 0.
            double c = 0;

            // Find the position with the lowest HFD
            foreach (var item in infos)
            {
                if (item.Value < minValue)
                {
                    minValue = item.Value;
                    c = item.FocusPosition;
                }
            }


            // Only C comes from the data; A = 1, B = 2 and D = 1 are fixed starting values.
            var p = new Params(1.0, 2.0, c, 1.0); // start value for A and B ar just a guess

            int checkConv = 0;

            // At most 100 iterations; if convergence is not reached, the last parameters are still
            // stored and c returned after the loop.
            for (int i = 0; i < 100; ++i)
            {

                // first create m and F matrices
                Vector y = new Vector(nmrPoints);
                Vector F = new Vector(nmrPoints);
                // One row per sample and one column per parameter, in the order A, B, C, D that
                // the corr components are applied in below.
                Matrix D = new Matrix(nmrPoints, 4); // 4 for nmr of parameters
                
                
                for (int a = 0; a < nmrPoints; ++a)
                {
                    var info = infos[a];
                    // y vector is the values
                    y[a] = info.Value;
                    // f vector is the error function with out teh actaul offset
                    F[a] = this.CalcF(info.FocusPosition, p);

                    var dfp = this.CalcDFParams(info.FocusPosition, p);

                    D[a, 0] = dfp.DFDA;
                    D[a, 1] = dfp.DFDB;
                    D[a, 2] = dfp.DFDC;
                    D[a, 3] = dfp.DFDD;
                }

                var DT = D.Transpose();

                var DTDmatrix = (DT * D);

                var yV = y - F;

                var DTDMatrixInverse = DTDmatrix.Inverse();

                var DTYV = DT * yV;

                // corr solves the normal equations (DᵀD)·corr = Dᵀ(y − F), the least-squares step
                // for the linearised model; DᵀD is 4×4 whatever the sample count.
                var corr = DTDMatrixInverse * DTYV;

                // make the correction factors
                p.A += corr[0];
                p.B += corr[1];
                p.C += corr[2];
                p.D += corr[3];

                // Check if two 'loops' in a row have the same c value. if a loop returns a c value thats close to what it was before then we said the loop has converged - this count sig figs
                if (Math.Abs(p.C - c) < 1.0)
                {
                    // c is only moved when C jumps by 1.0 or more, so C creeping in small steps is
                    // still measured against the older reference.
                    ++checkConv;
                }
                else
                {
                    c = p.C;
                    checkConv = 0;
                }

                // Five consecutive small moves end the loop; the stored and returned position is
                // the reference c, which can differ from the latest p.C by less than 1.0.
                if (checkConv > 4)
                {
                    // Save and return result
                    this.result.Set(p.A, p.B, c, p.D);
                    return c;
                }
            }

            this.result.Set(p.A, p.B, c, p.D);
            return c;
        }

        private double CalcF(double x, Params p)
        {
            var phi = this.CalcPhi(x, p);

            return p.B * (phi) + p.D;
        }

        /// <summary>
        /// With dx = x − C, the partials of B·phi + D are −B·dx²/(A³·phi) for A, phi for B,
        /// −B·dx/(A²·phi) for C and 1 for D.
        /// </summary>
        private DFParams CalcDFParams(double x, Params p)
        {
            var dx = x - p.C;
            var dx2 = dx * dx;
            var a2 = p.A * p.A;
            var a3 = a2 * p.A;

            var phi = this.CalcPhi(x, p);

            var dfda = -(p.B * dx2) / (a3 * phi);
            var dfdb = phi;
            var dfdc = -(p.B * dx) / (a2 * phi);
            var dfdd = 1.0;

            return new DFParams(dfda, dfdb, dfdc, dfdd);
        }

        /// <summary>
        /// phi is 1 at x = C and grows with the distance from C, giving the V shape; A = 1 and x −
        /// C = 3 give sqrt(10) ≈ 3.16.
        /// </summary>
        private double CalcPhi(double x, Params p)
        {
            var dx = x - p.C;
            var dx2 = dx * dx;
            var a2 = p.A * p.A;

            return Math.Sqrt(1.0 + (dx2 / a2));
        }

        public IFocusVCurveParams Result
        {
            get
            {
                return result;
            }
        }

        /// <summary>
        /// Mutable struct, so the += updates change the local p in place.
        /// </summary>
        private struct Params
        {
            public Params(double a, double b, double c, double d)
                :this()
            {
                A = a;
                B = b;
                C = c;
                D = d;
            }

            public double A
            {
                get;
                set;
            }
            public double B
            {
                get;
                set;
            }
            public double C
            {
                get;
                set;
            }
            public double D
            {
                get;
                set;
            }
        }

        private struct DFParams
        {
            public DFParams(double dfda, double dfdb, double dfdc, double dfdd)
                :this()
            {
                DFDA = dfda;
                DFDB = dfdb;
                DFDC = dfdc;
                DFDD = dfdd;
            }
            public double DFDA
            {
                get;
                set;
            }
            public double DFDB
            {
                get;
                set;
            }
            public double DFDC
            {
                get;
                set;
            }
            public double DFDD
            {
                get;
                set;
            }
        }
    }
}
