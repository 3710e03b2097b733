/*
 * Backs one row of a sequence list: delete, move up, move down and on/off actions, button images
 * from the image manager, and arrow button types. Each action passes the row's ID to the sequence,
 * which makes the actual change.
 */
using Ixsalin.Core;
using Dusk.Model.Sequencing;
using Ixsalin.Core.HardwareInterface;
using Ixsalin.Image;

namespace Dusk.Core.VM
{
    public class SequenceRowVM : VMBaseCore
    {
        
        SmartHandler<object> upArrowImage;
        SmartHandler<object> downArrowImage;
        SmartHandler<object> crossImage;

        public SequenceRowVM(DuskSequenceRow row, IDuskSequence sequence, IButtonImageManager imageManager) : base(null)
        {
            Row = row;
            ButtonImageManager = imageManager;
            LAI = ButtonType.LeftArrowDown;
            RAI = ButtonType.RightArrowDown;

            // The lambdas read Row when they run, not the row passed in. Assigning a new Row
            // retargets delete, move and on/off to the new row's ID.
            SeqDelete = new SmartAction(() => sequence.DeleteRow(Row.ID));

            MoveUp = new SmartAction(() =>
            {
                sequence.MoveUp(Row.ID);
            });

            MoveDown = new SmartAction(() =>
            {
                sequence.MoveDown(Row.ID);
            });

            SwitchRowOnOff = new SmartAction(() => { sequence.SwitchRowOnOff(Row.ID); });

            // The button images are fetched once, here in the constructor, and this code never
            // updates these handlers.
            upArrowImage = new SmartHandler<object>(imageManager.GetButton(ButtonType.UpArrowDown));
            downArrowImage = new SmartHandler<object>(imageManager.GetButton(ButtonType.DownArrowDown));
            crossImage = new SmartHandler<object>(imageManager.GetButton(ButtonType.CrossDown));
            // ImagePercent has no setter, so it stays 0 for the life of the row.
            ImagePercent = 0;
        }

        public ISmartAction SeqDelete { get; }

        public ISmartAction MoveUp { get; }
        public ISmartAction MoveDown { get; }
        public ISmartAction SwitchRowOnOff { get; }

        public DuskSequenceRow Row { get; set; }

        public double ImagePercent { get; }

        public object UpArrowImage
        {
            get
            {
                return upArrowImage.Value;
            }
            private set
            {
                upArrowImage.Value = value;
            }
        }

        public object DownArrowImage
        {
            get
            {
                return downArrowImage.Value;
            }
            private set
            {
                downArrowImage.Value = value;
            }
        }

        public object CrossImage
        {
            get
            {
                return crossImage.Value;
            }
            private set
            {
                crossImage.Value = value;
            }
        }

        public IButtonImageManager ButtonImageManager { get; }
        public ButtonType LAI { get; }
        public ButtonType RAI { get; }
    }
}
