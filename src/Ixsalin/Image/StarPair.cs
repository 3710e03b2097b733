/*
 * Immutable record of two matched stars with the supplied distance, the displacement from A to B
 * and the smaller of the two radii.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public struct StarPair : IStarPair
    {
        private IImageStar a;
        private IImageStar b;
        private double distance;
        private double size;
		private DPoint2D vectorAB;

        public StarPair(IImageStar a, IImageStar b, double dist)
        {
            this.a = a;
            this.b = b;
            // Distance is kept as passed in, not recomputed from the positions.
            this.distance = dist;
			// B's position minus A's, the displacement that StarMatcher filters on.
			this.vectorAB = b.Position - a.Position;

            this.size = a.Radius > b.Radius ? b.Radius : a.Radius;
        }

        public override string ToString()
        {
            return string.Format("Dist: {0:f2}", distance);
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

        public double Distance
        {
            get
            {
                return this.distance;
            }
        }

        public double Size
        {
            get
            {
                return this.size;
            }
        }

		public DPoint2D VectorAB 
		{ 
			get 
			{ 
				return this.vectorAB; 
			} 
		}
	}
}
