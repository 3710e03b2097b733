/*
 * Builds a list of display rows by reflecting over a host object's public properties. Each
 * property whose type KnownTypes recognises becomes a matching item, named after the property.
 * Plain values are read once, while smart-handler properties stay live. The remaining methods find
 * a row by ID, given as a string or as a property expression turned into a name by
 * Tools.GetPropertyName. They forward visibility, position and colour changes to that row, and
 * quietly do nothing when no row has the ID.
 */
using System;
using System.Linq;
using System.Reflection;

namespace Ixsalin.Core
{
    public class InfoDisplayVM : ArrayBase<InfoDisplayItemVM>
    {
        public InfoDisplayVM(object host)
        {
            GenerateItems(host);
        }

        private void GenerateItems(object host)
        {
            // Items are cleared and added with a false argument, and then FireUpdated is raised
            // once after the whole list is built.
            this.Clear(false);
            foreach (var property in host.GetType().GetProperties())
            {
                // Properties whose type maps to none of these cases get no row. Plain values are
                // copied now, so later changes on the host do not show.
                switch (KnownTypes.GetKnownType(property.PropertyType))
                {
                    case KnownType.String:
                        Add(new InfoDisplayItemString(property.Name, property.GetValue(host) as string), false);
                        break;
                    case KnownType.Bool:
                        // Unboxing casts. A value-type property read through reflection always
                        // yields a boxed value of that type.
                        Add(new InfoDisplayItemBool(property.Name, (bool)property.GetValue(host)), false);
                        break;
                    case KnownType.Int:
                        Add(new InfoDisplayItemInt(property.Name, (int)property.GetValue(host)), false);
                        break;
                    case KnownType.Double:
                        Add(new InfoDisplayItemDouble(property.Name, (double)property.GetValue(host)), false);
                        break;
                    case KnownType.ISmartHandlerString:
                        Add(new InfoDisplayItemString(property.Name, property.GetValue(host) as ISmartHandler<string>), false);
                        break;
                    case KnownType.ISmartHandlerBool:
                        Add(new InfoDisplayItemBool(property.Name, property.GetValue(host) as ISmartHandler<bool>), false);
                        break;
                    case KnownType.ISmartHandlerUShort:
                        Add(new InfoDisplayItemUShort(property.Name, property.GetValue(host) as ISmartHandler<ushort>), false);
                        break;
                    case KnownType.ISmartHandlerInt:
                        Add(new InfoDisplayItemInt(property.Name, property.GetValue(host) as ISmartHandler<int>), false);
                        break;
                    case KnownType.ISmartHandlerDouble:
                        Add(new InfoDisplayItemDouble(property.Name, property.GetValue(host) as ISmartHandler<double>), false);
                        break;
                    case KnownType.ISmartHandlerTimeSpan:
                        Add(new InfoDisplayItemTimeSpan(property.Name, property.GetValue(host) as ISmartHandler<TimeSpan>), false);
                        break;
                    case KnownType.SubClass:
                        // A SubClass property is shown only when its current value is an
                        // ISmartHandler. A null value or any other object is skipped.
                        ISmartHandler sh = property.GetValue(host) as ISmartHandler;
                        if (sh != null)
                        {
                            Add(new InfoDisplayItemSmartHandler(property.Name, sh), false);
                        }
                        break;
                }
            }
            FireUpdated();
        }

        /// <summary>
        /// The expression only supplies a name. It is matched against item IDs, which are the
        /// host's property names.
        /// </summary>
        public void SetVisibility<T>(System.Linq.Expressions.Expression<Func<T>> expression, bool isVisible)
        {
            this.SetVisibility(Tools.GetPropertyName(expression), isVisible);
        }

        public void SetVisibility<T>(System.Linq.Expressions.Expression<Func<T>> expression, ISmartHandler<bool> handler, Func<bool> isVisible = null)
        {
            this.SetVisibility(Tools.GetPropertyName(expression), handler, isVisible);
        }

        public void SetVisibility(string id, bool isVisible)
        {
            // The first row with that ID is used. An unknown ID is ignored without error.
            InfoDisplayItemVM vm = this.FirstOrDefault(i => i.ID == id );
            if (vm == null)
            {
                return;
            }
            vm.SetVisibility(isVisible);
        }

        /// <summary>
        /// Forwards the handler and optional predicate, so the row's visibility follows the handler
        /// from now on.
        /// </summary>
        public void SetVisibility(string id, ISmartHandler<bool> handler, Func<bool> isVisible = null)
        {
            InfoDisplayItemVM vm = this.FirstOrDefault(i => i.ID == id);
            if (vm == null)
            {
                return;
            }
            vm.SetVisibility(handler, isVisible);
        }

        public void SetIndex<T>(System.Linq.Expressions.Expression<Func<T>> expression, int index)
        {
            this.SetIndex(Tools.GetPropertyName(expression), index);
        }

        /// <summary>
        /// Moves an existing row to the given position through the base list's Move. Unknown IDs
        /// are ignored.
        /// </summary>
        public void SetIndex(string id, int index)
        {
            InfoDisplayItemVM vm = this.FirstOrDefault(i => i.ID == id);
            if (vm == null)
            {
                return;
            }
            this.Move(vm, index);
        }

        /// <summary>
        /// The colour setters all resolve the row through Find and return silently when it is
        /// absent.
        /// </summary>
        public void SetTextColour<T>(System.Linq.Expressions.Expression<Func<T>> id, IxsalinColour brush)
        {
            InfoDisplayItemVM vm = Find(id);
            if (vm == null)
            {
                return;
            }
            vm.SetTextColour(brush);

        }

        public void SetTextColour<T>(System.Linq.Expressions.Expression<Func<T>> id, ISmartHandler<IxsalinColour> brush)
        {
            InfoDisplayItemVM vm = Find(id);
            if (vm == null)
            {
                return;
            }
            vm.SetTextColour(brush);
        }

        public void SetBackgroundColour<T>(System.Linq.Expressions.Expression<Func<T>> id, IxsalinColour brush)
        {
            InfoDisplayItemVM vm = Find(id);
            if (vm == null)
            {
                return;
            }
            vm.SetBackgroundColour(brush);
        }

        public void SetBackgroundColour<T>(System.Linq.Expressions.Expression<Func<T>> id, ISmartHandler<IxsalinColour> brush)
        {
            InfoDisplayItemVM vm = Find(id);
            if (vm == null)
            {
                return;
            }
            vm.SetBackgroundColour(brush);
        }

        /// <summary>
        /// Shared lookup for the expression-based colour setters: first the name, then the first
        /// row with that ID, or null.
        /// </summary>
        private InfoDisplayItemVM Find<T>(System.Linq.Expressions.Expression<Func<T>> id)
        {
            string idText = Tools.GetPropertyName(id);
            return this.FirstOrDefault(i => i.ID == idText);
        }

    }
}
