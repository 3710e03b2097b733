/*
 * Keeps a list of named choices built from an item array, plus a selected choice. SetFrom rebuilds
 * the list, naming each choice by its item's ToString, clears the selection when no new choice has
 * the selected name, and then raises ItemsChanged. SetSelectedItem selects by item reference.
 * Items exposes the same backing list through an interface-typed view.
 */
using System.Linq;

namespace Ixsalin.Core
{
    public class Choices<T> : IChoices<T> where T : class
    {
        #region Constructors, Initializatons(s)

        public Choices()
        {
            Selected = new SmartHandler<IChoice<T>>(null);
            choices = new SimpleArray<Choice<T>>();

            iChoices = new PublicArray<IChoice<T>, Choice<T>>(choices);
        }

        #endregion

        #region Public Methods

        public void SetFrom(IArray<T> array)
        {
            choices.Clear();

            foreach (var item in array)
                choices.Add(new Choice<T>(item.ToString(), item), true);

            if (Selected.Value != null)
            {
                // The selection is only checked by name; when a match is found, Selected keeps its
                // existing Choice object rather than taking the new one.
                var found = choices.FirstOrDefault(c => c.Name == Selected.Value.Name);
                if (found == null)
                    Selected.Value = null;
            }

            FireItemsChanges();
        }

        public void SetSelectedItem(T value)
        {
            if (value == null)
            {
                Selected.Value = null;
                return;
            }
                
            // Matching uses reference equality on the item, so an item not in the list sets the
            // selection to null.
            Selected.Value = choices.FirstOrDefault(c => c.Item == value);
        }

        #endregion

            #region Handler Implements: SimpleHandler ItemsChanged

        public event SimpleHandler ItemsChanged;

        private void FireItemsChanges()
        {
            Tools.FireHandler(ItemsChanged);
        }

        #endregion

        #region Public Data(s)

        public IArray<IChoice<T>> Items { get { return iChoices; } }

        public ISetableSmartHandler<IChoice<T>> Selected { get; private set; }

        #endregion

        #region Privates

        SimpleArray<Choice<T>> choices;
        PublicArray<IChoice<T>, Choice<T>> iChoices;

        #endregion
    }
}
