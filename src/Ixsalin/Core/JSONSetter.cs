/*
 * Builds and fills an object from a parsed JSON object by reflection. Each writable property is
 * matched by name against the JSON titles, which ignore case. Strings, bools, ints, doubles,
 * DateTime, Date and their nullable forms come from singles. An IAddable property gets one new
 * element per object in the matching array. Any other property is replaced by a new instance
 * filled recursively from the nested object of that name. A missing or unparsable value leaves the
 * property as it was.
 */
using System;
using System.Reflection;

namespace Ixsalin.Core
{
    public class JSONSetter
    {
        /// <summary>
        /// T needs a public parameterless constructor. Properties come from ReflectionHelper for T,
        /// and the object is filled in one recursive pass.
        /// </summary>
        public static T Create<T>(IJSONItemMulti multi) where T : class, new()
        {
            var target = new T();
            var properties = ReflectionHelper.GetProperties<T>();
            SetValues(target, properties, multi);
            return target;
        }

        static void SetValues(object host, PropertyInfo[] properties, IJSONItemMulti multi)
        {
            foreach (var property in properties)
            {
                // Read-only properties are skipped before any type check, so collection properties
                // must also have a setter to be filled.
                if (!property.CanWrite)
                {
                    continue;
                }
                if (property.PropertyType == KnownTypes.TypeString)
                {
                    string value;
                    if (multi.TryGetString(property.Name, out value))
                    {
                        property.SetValue(host, value, null);
                    }
                }
                else if (property.PropertyType == KnownTypes.TypeBool || property.PropertyType == KnownTypes.TypeNullBool)
                {
                    bool value;
                    if (multi.TryGetBool(property.Name, out value))
                    {
                        // The bool and bool? cases share this path. Reflection stores the boxed
                        // bool into either kind of property.
                        property.SetValue(host, value, null);
                    }
                }
                else if (property.PropertyType == KnownTypes.TypeInt || property.PropertyType == KnownTypes.TypeNullInt)
                {
                    int value;
                    if (multi.TryGetInt(property.Name, out value))
                    {
                        property.SetValue(host, value, null);
                    }
                }
                else if (property.PropertyType == KnownTypes.TypeDouble || property.PropertyType == KnownTypes.TypeNullDouble)
                {
                    double value;
                    if (multi.TryGetDouble(property.Name, out value))
                    {
                        property.SetValue(host, value, null);
                    }
                }
                else if (property.PropertyType == KnownTypes.TypeDateTime || property.PropertyType == KnownTypes.TypeNullDateTime)
                {
                    DateTime value;
                    if (multi.TryGetDateTime(property.Name, out value))
                    {
                        property.SetValue(host, value, null);
                    }
                }
                else if (property.PropertyType == KnownTypes.TypeDate || property.PropertyType == KnownTypes.TypeNullDate)
                {
                    DateTime value;
                    if (multi.TryGetDateTime(property.Name, out value))
                    {
                        // Date properties get the parsed DateTime wrapped in a new Date.
                        property.SetValue(host, new Date(value), null);
                    }
                }
                else
                {
                    //Check if it is an IAddable
                    var addable = property.GetValue(host, null) as IAddable;
                    if (addable != null)
                    {
                        //Check for an array
                        var array = multi.TryGetArray(property.Name);
                        if (array != null)
                        {
                            // The element type's properties are fetched once per array. Each
                            // element needs a parameterless constructor and is filled from its
                            // object before being added.
                            var allItemProperties = ReflectionHelper.GetProperties(addable.AddType);
                            foreach (var item in array.Items)
                            {
                                var newObject = Activator.CreateInstance(addable.AddType);
                                SetValues(newObject, allItemProperties, item);
                                addable.TryAddObject(newObject);
                            }
                        }
                    }
                    else
                    {
                        // Only when a nested object of that name exists is a new instance created,
                        // filled and written over the old value.
                        var itemTitle = multi.TryGetMulti(property.Name);
                        if (itemTitle != null)
                        {
                            var valProperties = ReflectionHelper.GetProperties(property.PropertyType);
                            var valObject = Activator.CreateInstance(property.PropertyType);
                            SetValues(valObject, valProperties, itemTitle);
                            property.SetValue(host, valObject, null);
                        }
                    }
                }
            }
        }
    }
}
