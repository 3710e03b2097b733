/*
 * Keeps a graph's lines and exposes them through Lines as IGraphLine. Each new line gets an
 * increasing id and this graph's FireUpdated as its callback, so a line's updates raise the
 * graph's Updated event.
 */
using System;

namespace Ixsalin.Core.Graph
{
	public class SimpleGraph : IGraphEditor, IGraph
	{
		SimpleArray<GraphLine> lines;

		PublicArray<IGraphLine, GraphLine> iLines;

		/// <summary>
		/// Static, so ids are shared across all SimpleGraph instances; the first line gets 1.
		/// </summary>
		static int IDCounter = 0;

		public SimpleGraph()
		{
			lines = new SimpleArray<GraphLine>();
			iLines = new PublicArray<IGraphLine, GraphLine>(lines);
		}

		public IGraphLineEditor AddLine(IxsalinColour colour, double strokeThickness, IDataSet data = null)
		{
			return lines.Add(new GraphLine(++IDCounter, colour, strokeThickness, FireUpdated, data), true);
		}

		public void RemoveCollection(IGraphLineEditor editor)
		{
			// Lines are matched by ID, and Updated fires only when at least one was removed.
			if (lines.RemoveAll((GraphLine e) => e.ID == editor.ID) > 0)
			{
				FireUpdated();
			}
		}

		public event EventHandler Updated;

		void FireUpdated()
		{
			Tools.FireHandler(Updated, this);
		}

		public IArray<IGraphLine> Lines
		{
			get
			{
				return iLines;
			}
		}
	}
}
