/*
 * Builds a triangle from three stars, rejecting it when any side is shorter than minSize, and
 * relabels the corners so A–B is the longest side. Length is that longest side; Width comes from
 * Equation.InvPythag applied to side A–C and the length of its projection onto A–B. An invalid
 * triangle keeps IsValid false and leaves A, B, C, Width and Length unset.
 */
using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class StarTriangle : IStarTriangle
    {
        private IImageStar a;
        private IImageStar b;
        private IImageStar c;

        private double width;
        private double length;
        private bool isValid;

        public StarTriangle(
                    IImageStar star1, 
                    IImageStar star2, 
                    IImageStar star3, 
                    double minSize = 0)
        {
            this.isValid = false;
            var vectorAB = star2.Position - star1.Position;
            var sideA = vectorAB.Magnitude();
            // The side checks return early, so an invalid triangle never sorts its corners.
            if (sideA < minSize)
            {
                return;
            }

            var vectorAC = star3.Position - star1.Position;
            var sideB = vectorAC.Magnitude();
            if (sideB < minSize)
            {
                return;
            }

            var vectorBC = star3.Position - star2.Position;
            var sideC = vectorBC.Magnitude();
            if (sideC < minSize)
            {
                return;
            }

            this.isValid = true;

            // sideA joins star1–star2, sideB star1–star3, sideC star2–star3; each branch puts the
            // longest side's ends into a and b and the remaining star into c. With all sides
            // equal, a = star2 and b = star3.
            if (sideA > sideB)
            {
                if (sideA > sideC)
                {
                    this.SetABC(star1, star2, star3);
                }
                else
                {
                    this.SetABC(star2, star3, star1);
                }
            }
            else
            {
                if (sideB > sideC)
                {
                    this.SetABC(star1, star3, star2);
                }
                else
                {
                    this.SetABC(star2, star3, star1);
                }
            }

            var vecABx = b.Position - a.Position;
            var vecACx = c.Position - a.Position;

            var dist = vecABx.Magnitude();

            var distAC = vecACx.Magnitude();

            // The dot product over |AB| is the signed length of AC's projection onto AB: A (0, 0),
            // B (4, 0), C (1, 3) give 4 / 4 = 1.
            var cosAngleA = (vecABx.Dot(vecACx)) / dist;

            this.length = dist;
            this.width = Equation.InvPythag(distAC, cosAngleA);
        }

        private void SetABC(IImageStar a, IImageStar b, IImageStar c)
        {
            this.a = a;
            this.b = b;
            this.c = c;
        }

        public override string ToString()
        {
            return String.Format("W:{0:f2} H:{1:f2}", this.width, this.length);
        }

        public IImageStar A 
        { 
            get
            {
                return this.a;
            }
        }

        public IImageStar B 
        { 
            get
            {
                return this.b;
            }
        }

        public IImageStar C 
        { 
            get
            {
                return this.c;
            }
        }

        public double Width
        {
            get
            {
                return this.width;
            }
        }

        public double Length
        {
            get
            {
                return this.length;
            }
        }

        public bool IsValid
        {
            get
            {
                return this.isValid;
            }
        }
    }
}
