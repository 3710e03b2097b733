/*
 * Keeps the list of sequences, each stored as an XML file in a "Sequences" folder under the
 * settings directory, and a single SequenceHolder that forwards to the selected one. The
 * constructor loads every file, adds a first sequence if none were loaded, and only then starts
 * listening to selectedSequence. Add, delete and load go through SetSequence, which moves the
 * holder and the selection together. Shutdown saves each sequence.
 */
using System.IO;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class SequenceManager : ArrayBase<ISequence, Sequence>, ISequenceManager
    {
        string sequenceDir;
		SequenceHolder sequence;
		SmartHandler<ISequence> selectedSequence;

        public SequenceManager(string settingsDir)
        {
            sequenceDir = Path.Combine(settingsDir, "Sequences");
			Tools.CreateDirectory(sequenceDir);

			sequence = new SequenceHolder();
			
			AddSequence = new SmartAction(OnAddSequence);
			DeleteSelectedSequence = new SmartAction(OnDeleteSelectedSequence);
			selectedSequence = new SmartHandler<ISequence>();

			// load the xml files
			LoadXML();

			// Ensures the list never starts empty, so the holder always has a sequence to forward
			// to.
			if (Count==0)
			{
				AddSequence.Perform();
			}

			// Registered after loading, so the selections made during load and the default add do
			// not pass through this listener. Null selections are ignored, which leaves the holder
			// on the previous sequence.
			AddListen(selectedSequence, () => 
			{
				SetSequenceCheckNull(selectedSequence.Value);
			});
        }

		protected override void DoShutdown()
		{
			foreach(Sequence seq in this)
			{
				seq.Save.Perform();
			}
		}

		private void SetSequenceCheckNull(ISequence seq)
		{
			if (seq!=null)
			{
				sequence.Set(seq);
			}
		}

		private void OnAddSequence()
		{
			// The name comes from the current count, for example "Sequence 3" when two exist.
			// After deletions a name can repeat one that is already in the list.
			Sequence seq = new Sequence(string.Format("Sequence {0}",Count+1), sequenceDir);
			Add(seq, true);

			// set this as the seq selected
			SetSequence(Last);
		}

		private void OnDeleteSelectedSequence()
		{
			if (SelectedSequence.Value==null)
				return;

			// delete the file live and within the list, remove and reset the sequence
			Tools.DeleteFile(Path.Combine(sequenceDir, SelectedSequence.Value.Name.Value+"_"+SelectedSequence.Value.ID.Value.ToString()+".xml"));

			// Matches on ID rather than reference; the branch runs only if something was actually
			// removed.
			if (RemoveFirstOrDefault(seq => seq.ID.Value == SelectedSequence.Value.ID.Value))
			{
				// Deleting the only sequence creates a replacement at once, so Last has something
				// to select.
				if (Count==0)
				{
					AddSequence.Perform();
				}

				SetSequence(Last);
			}
		}

		private void SetSequence(ISequence sequence)
		{
			this.sequence.Set(sequence);
			selectedSequence.Value = sequence;
		}

		private void LoadXML()
		{
			// load all xml files in the directory
			if (Directory.Exists(sequenceDir))
			{
				// The newest-loaded file becomes the selection, and the order follows
				// Directory.GetFiles, which does not guarantee sorting.
				foreach(string xml in Directory.GetFiles(sequenceDir, "*.xml"))
				{
					Sequence seq = new Sequence(sequenceDir);
					seq.LoadXML(xml);
					Add(seq, true);
				}

                if (Count > 0)
                { 
				    SetSequence(Last);
                }
			}
		}

		public ISequence Sequence => sequence;

		public ISetableSmartHandler<ISequence> SelectedSequence => selectedSequence;
		public ISmartAction AddSequence { get; private set; }
		public ISmartAction DeleteSelectedSequence { get; private set; }
    }
}
