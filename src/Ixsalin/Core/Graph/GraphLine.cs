/*
 * Holds one graph line's fixed id, colour and stroke thickness together with a replaceable data
 * set. It calls the supplied updator callback when data is replaced and the caller asks for a
 * refresh, or when FireUpdated is called.
 */
using System;

namespace Ixsalin.Core.Graph
{
	public class GraphLine : IGraphLineEditor, IGraphLine
	{
		int id;

		IDataSet data;

		Action updator;

		IxsalinColour colour;

		double strokeThickness;

		/// <summary>
		/// data may stay null until SetData or Reset runs; updator is invoked without a null check,
		/// so it must be set before any update fires.
		/// </summary>
		public GraphLine(int id, IxsalinColour colour, double strokeThickness, Action updator, IDataSet data = null)
		{
			this.id = id;
			this.data = data;
			this.colour = colour;
			this.strokeThickness = strokeThickness;
			this.updator = updator;
		}

		public void Reset(bool fireUpdate = true)
		{
			// Assigns a new empty DataSet instead of clearing the old one, so the previous set
			// object is not modified here.
			data = new DataSet();
			if (fireUpdate)
			{
				updator();
			}
		}

		public void SetData(IDataSet data, bool fireUpdate)
		{
			this.data = data;
			if (fireUpdate)
			{
				updator();
			}
		}

		public void FireUpdated()
		{
			updator();
		}

		public int ID
		{
			get
			{
				return id;
			}
		}

		public IDataSet Data
		{
			get
			{
				return data;
			}
		}

		public IxsalinColour Colour
		{
			get
			{
				return colour;
			}
		}

		public double StrokeThickness
		{
			get
			{
				return strokeThickness;
			}
		}
	}
}
