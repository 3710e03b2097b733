/*
 * Holds a signed radian difference between two Angles, printed as degrees with two decimals.
 */
namespace Ixsalin.Core
{
	public struct DAngle{
		readonly double dRad;

		public DAngle(double dRad){
			this.dRad = dRad;
		}

		public double DRadians{
			get{
				return dRad;
			}
		}

		public override string ToString(){
			return string.Format("{0:f2}°",Angle.RadToDeg*dRad);
		}
	}
}
