using System;

namespace Ixsalin.Core.Graph
{
    /// <summary>
    /// Represents a graph of lines.
    /// </summary>
    public interface IGraph
    {
        /// <summary>
        /// Lines of the graph.
        /// </summary>
        IArray<IGraphLine> Lines { get; }

        /// <summary>
        /// Raised when it is updated.
        /// </summary>
        event EventHandler Updated;
    }

    /// <summary>
    /// Edits a graph.
    /// </summary>
    public interface IGraphEditor : IGraph
    {
        /// <summary>
        /// Add a line to the graph.
        /// </summary>
        IGraphLineEditor AddLine(IxsalinColour colour, double strokeThickness, IDataSet data = null);

        /// <summary>
        /// Remove a line from the graph.
        /// </summary>
        void RemoveCollection(IGraphLineEditor editor);
    }

    /// <summary>
    /// A line of a graph.
    /// </summary>
    public interface IGraphLine
    {
        /// <summary>
        /// ID tells lines apart, for example when one line is edited or removed while the others
        /// stay in place.
        /// </summary>
        int ID { get; }

        IDataSet Data { get; }

        IxsalinColour Colour { get; }

        double StrokeThickness { get; }
    }

    /// <summary>
    /// Edits a line of a graph.
    /// </summary>
    public interface IGraphLineEditor : IGraphLine
    {
        /// <summary>
        /// Passing fireUpdated as false lets several changes be batched, then one FireUpdated call
        /// announces them together.
        /// </summary>
        void Reset(bool fireUpdated = true);

        /// <summary>
        /// By default a data change raises no event, so callers must call FireUpdated or pass true
        /// for views to refresh.
        /// </summary>
        void SetData(IDataSet data, bool fireUpdated = false);

        void FireUpdated();
    }

    /// <summary>
    /// Bounds of a graph.
    /// </summary>
    public interface IGraphParam
    {
        /// <summary>
        /// Bounds are expected to satisfy min no greater than max, and Updated is raised when any
        /// of them change.
        /// </summary>
        double XMin { get; }

        double XMax { get; }

        double YMin { get; }

        double YMax { get; }

        event EventHandler Updated;
    }
}
