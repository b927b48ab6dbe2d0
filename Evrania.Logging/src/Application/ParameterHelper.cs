/*
 * Rewrites log format arguments in place so that collections print their contents rather than
 * their type name. Primitives and strings pass through unchanged, a string array becomes its items
 * joined by ", ", and any other IEnumerable becomes a bracketed item count followed by each item
 * in parentheses. Items are transformed recursively, so nested collections are expanded too.
 */
using System.Collections;
using System.Collections.Generic;

namespace Evrania.Logging.Application
{
    internal static class ParameterHelper
    {
        private static readonly string EnumerableInterfaceName = typeof(IEnumerable).FullName;

        public static object[] TransformParameters(params object[] parameters)
        {
            if (parameters != null)
            {
                for (var i = 0; i < parameters.Length; i++)
                {
                    // The caller's array is modified and then returned, not copied.
                    parameters[i] = TransformParameter(parameters[i]);
                }
            }

            return parameters;
        }

        private static object TransformParameter(object p)
        {
            var result = p;

            if (p != null)
            {
                var type = p.GetType();
                // Strings are excluded here because a string is an IEnumerable of char and would
                // otherwise be split into characters.
                if (!type.IsPrimitive && type != typeof(string))
                {
                    if (type == typeof(string[]))
                    {
                        result = string.Join(", ", (string[])p);
                    }
                    else if (type.GetInterface(EnumerableInterfaceName) != null)
                    {
                        var count = 0;
                        var parts = new List<string>();

                        foreach (var item in (IEnumerable)p)
                        {
                            count++;
                            var serializedItem = TransformParameter(item);
                            parts.Add("(" + (serializedItem == null ? null : serializedItem.ToString()) + ")");
                        }

                        // For a List<int> holding 1 and 2 the result is "[2: (1), (2)]"; a null
                        // item shows as "()" and an empty collection as "[0: ]".
                        result = "[" + count + ": " + string.Join(", ", parts.ToArray()) + "]";
                    }
                }
            }

            return result;
        }
    }
}
