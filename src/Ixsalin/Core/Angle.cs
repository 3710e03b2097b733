/*
 * Represents an angle as a radian value with degree conversions, cached sine and cosine, and
 * arithmetic with DAngle: subtracting one Angle from another yields a DAngle difference, and
 * adding a DAngle to an Angle yields a new Angle.
 */
using System;

namespace Ixsalin.Core{
	public struct Angle{
		public const double DegToRad=0.017453292519943295;

		public const double RadToDeg=57.29577951308232;
		readonly double radians;
		double? sin;
		double? cos;
		public Angle(double radians){
			this.radians = radians;
			this.sin=null;
			this.cos=null;
		}

		public static Angle FromDegrees(double deg){
			return new Angle(deg*Angle.DegToRad);
		}

		public static Angle FromRadians(double rad){
			return new Angle(rad);
		}

		public static Angle operator +(Angle angle,DAngle toAdd){
			return new Angle(angle.Radians+toAdd.DRadians);
		}

		public static DAngle operator -(Angle one,Angle two){
			return new DAngle(one.Radians-two.Radians);
		}

		/// <summary>
		/// Reduces both angles modulo 2π and compares them directly first. It then shifts negatives
		/// into [0, 2π) and takes the shorter way round the circle, so 350° and 10° are 20° apart
		/// and match at a 30° tolerance instead of seeming 340° apart.
		/// </summary>
		public bool IsWithin(Angle two,double tolRadians){
			double one=this.radians%(2.0*Math.PI);
			double two2=two.radians%(2.0*Math.PI);
			if(Equation.Compare(one,two2,tolRadians)==InEquality.Equal)
				return true;

			if(one<0)//make all positive
				one+=2.0*Math.PI;
			if(two2<0)
				two2+=2.0*Math.PI;

			if(Equation.Compare(Math.Min(Math.Abs(one-two2),2.0*Math.PI-Math.Abs(one-two2)),0.0,tolRadians)==InEquality.Equal)
				return true;

			return false;
		}

		public double Radians{
			get{
				return radians;
			}
		}

		public double Degrees{
			get {
				return (radians)*Angle.RadToDeg;
			}
		}

		public double Sin{
			get{
				if(sin==null)
					this.sin=Math.Sin(radians);
				return sin.Value;
			}
		}

		public double Cos{
			get{
				if(cos==null)
					this.cos=Math.Cos(radians);
				return cos.Value;
			}
		}

		public static Angle Zero{
			get {
				return new Angle(0.0);
			}
		}

		public override string ToString(){
			return string.Format("{0:f2}°",Degrees);
		}
	}
}
