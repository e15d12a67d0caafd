using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace MIS.Application.Helpers;
/// <summary>
/// Reflection helpers for copying matching public properties between objects of different types.
/// </summary>
public static class ObjectExtensions
{
    /// <summary>
    /// Copies each public source property into a writable target property with the same name and a
    /// compatible type. Throws if either object is null; properties with no match are skipped.
    /// </summary>
    public static void CopyFrom(this object target, object source)
    {
        if (target == null)
        {
            throw new ArgumentNullException(nameof(target));
        }

        if (source == null)
        {
            throw new ArgumentNullException(nameof(source));
        }

        Type targetType = target.GetType();
        Type sourceType = source.GetType();

        PropertyInfo[] targetProperties = targetType.GetProperties();
        PropertyInfo[] sourceProperties = sourceType.GetProperties();

        foreach (var sourceProperty in sourceProperties)
        {
            // Find a matching property (by name and type, including nested properties)
            PropertyInfo targetProperty = Array.Find(targetProperties, p =>
                p.Name == sourceProperty.Name &&
                (p.PropertyType == sourceProperty.PropertyType
                || p.PropertyType.IsAssignableFrom(GetNestedType(sourceProperty))  // Nested property support
                || (IsCollection(p.PropertyType) && IsCollection(sourceProperty.PropertyType))));

            // Read-only target properties are left as they are.
            if (targetProperty != null && targetProperty.CanWrite)
            {
                // Handle collections (generic List<T>)
                if (typeof(IEnumerable).IsAssignableFrom(sourceProperty.PropertyType) &&
                    sourceProperty.PropertyType.IsGenericType)
                {
                    // Only generic enumerables take this branch; a null source collection leaves
                    // the target collection untouched.
                    IEnumerable sourceCollection = (IEnumerable)sourceProperty.GetValue(source);

                    if (sourceCollection != null)
                    {
                        // Access the target collection
                        object targetCollection = targetProperty.GetValue(target);
                        Type targetGenericType = targetProperty.PropertyType; // e.g., List<RegionDto>

                        // Create the target list if it's null
                        if (targetCollection == null)
                        {
                            // A null target collection is created with the target type's
                            // parameterless constructor and assigned before items are added.
                            targetCollection = Activator.CreateInstance(targetGenericType.IsInterface
                                ? typeof(List<>).MakeGenericType(targetGenericType.GetGenericArguments()[0])
                                : targetGenericType);
                            targetProperty.SetValue(target, targetCollection);
                        }

                        // Get the Add method for the target collection
                        MethodInfo addMethod = targetCollection.GetType().GetMethod("Add");

                        // Determine the generic type for the target list
                        Type targetElementType = targetGenericType.GetGenericArguments()[0];

                        // Iterate over the source items and copy them to the target
                        foreach (var item in sourceCollection)
                        {
                            object targetItem;

                            // Handle primitive types and strings directly
                            if (targetElementType == typeof(string) || targetElementType.IsValueType)
                            {
                                targetItem = item;  // Copy directly if it's a primitive type or string
                            }
                            else
                            {
                                targetItem = Activator.CreateInstance(targetElementType);  // Create new object if it's a complex object
                                CopyFrom(targetItem, item);  // Recursively copy if it's a complex object
                            }

                            // Add the item to the target list
                            addMethod.Invoke(targetCollection, new object[] { targetItem });
                        }
                    }
                }
                else if (sourceProperty.PropertyType.GetProperty("Value") != null && Nullable.GetUnderlyingType(sourceProperty.PropertyType) is null)
                {
                    // Handle nested/complex types (e.g., DistrictDto inside Resource)
                    object sourceNestedObject = sourceProperty.GetValue(source);
                    // Looked up again by name alone to confirm the target property exists and is
                    // writable.
                    PropertyInfo matchingTargetProperty = targetType.GetProperty(sourceProperty.Name);

                    if (matchingTargetProperty != null && matchingTargetProperty.CanWrite)
                    {
                        // Stores the source object's Value rather than the object itself; a null
                        // source stores null.
                        object targetNestedObject = sourceNestedObject?.GetType().GetProperty("Value")?.GetValue(sourceNestedObject);
                        targetProperty.SetValue(target, targetNestedObject);
                    }
                }
                else
                {
                    // Handle simple properties (like Name)
                    object value = sourceProperty.GetValue(source);
                    // A null source value leaves the target's existing value in place.
                    if (value != null)
                    {
                        targetProperty.SetValue(target, value);
                    }
                }
            }
        }
    }

    // Helper method to get the nested type if the source property is a DTO
    private static Type GetNestedType(PropertyInfo property)
    {
        return property.PropertyType.GetProperty("Value")?.PropertyType;
    }

    // Helper method to get the nested value if the source property is a DTO
    private static object GetNestedValue(PropertyInfo property)
    {
        return property.PropertyType.GetProperty("Value")?.GetValue(property.GetValue(null));
    }

    // Helper method to check if a type is a collection (IEnumerable<T> or List<T>)
    private static bool IsCollection(Type type)
    {
        // Only generic types count, so arrays and non-generic collections are not treated as
        // collections.
        return typeof(IEnumerable).IsAssignableFrom(type) && type.IsGenericType;
    }

    // Helper method to get the generic type of a collection (e.g., List<RegionDto> -> RegionDto)
    private static Type GetCollectionElementType(Type collectionType)
    {
        return collectionType.GetGenericArguments()[0];
    }

}
