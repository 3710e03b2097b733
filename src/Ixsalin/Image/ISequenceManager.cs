using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface ISequenceManager : IArray<ISequence>
    {
        ISequence Sequence { get; }

        ISetableSmartHandler<ISequence> SelectedSequence { get; }

        ISmartAction AddSequence { get; }

        ISmartAction DeleteSelectedSequence { get; }
    }
}
