using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    /// <summary>
    /// A named list of capture rows with the timing and save settings that apply to all of them.
    /// </summary>
    public interface ISequence
    {
        ISmartHandler<Guid> ID { get; }

        ISetableSmartHandler<string> Name { get; }

        ISmartRangeTimeSpan DelayBeforeStart { get; }

        ISmartRangeTimeSpan DelayBetweenExposures { get; }

        ISmartRangeInt TotalRepeats { get; }

        ISetableSmartHandler<SequenceType> SeqType { get; }

        ISetableSmartHandler<SequenceExposureMode> ExposureMode { get; }

        IIxsalinDirectory ImageSaveLocation { get; }

        ISetableSmartHandler<string> DefaultImageName { get; }

        IArray<ISequenceRow> Rows { get; }

        ISetableSmartHandler<ISequenceRow> SelectedRow { get; }

        ISmartAction AddRow { get; }

        ISmartAction DeleteSelectedRow { get; }

        ISmartAction ClearRows { get; }

        ISmartAction MoveSelectedRowUp { get; }

        ISmartAction MoveSelectedRowDown { get; }

        ISmartAction Save { get; }
    }
}
