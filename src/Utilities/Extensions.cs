/*
 * Collection and flag-enum helpers that the profiles call: ToFlag folds an array of flags into one
 * value, ToArray splits a flags value back into its set members, IsEmpty tests a list.
 */
namespace Utilities.Common.Extensions;

public static class FlagExtensions
{
    /// <summary>ORs the items together; a null or empty list gives the zero value.</summary>
    public static T ToFlag<T>(this IEnumerable<T>? values) where T : struct, Enum
    {
        ulong result = 0;
        if (values != null)
        {
            foreach (var value in values)
            {
                result |= Convert.ToUInt64(value);
            }
        }

        return (T)Enum.ToObject(typeof(T), result);
    }

    /// <summary>The non-zero members set in the value, in ascending order of value.</summary>
    public static T[] ToArray<T>(this T flags) where T : struct, Enum =>
        Enum.GetValues<T>().Where(x => Convert.ToUInt64(x) != 0 && flags.HasFlag(x)).ToArray();
}

public static class EnumerableExtensions
{
    /// <summary>True for a null list or one without items.</summary>
    public static bool IsEmpty<T>(this IEnumerable<T>? values) => values == null || !values.Any();
}
