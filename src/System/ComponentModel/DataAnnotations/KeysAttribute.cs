/*
 * An attribute that records an ordered list of property names for a class. The first name is
 * required and must not be empty, and more names may follow.
 */
namespace System.ComponentModel.DataAnnotations
{
    /// <summary>
    /// 使用索引标识特性
    /// <para>例如:IdCardNum,Name</para>
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public class KeysAttribute : Attribute
    {
        /// <summary>
        /// The names keep the order given: the first argument, then the params values.
        /// </summary>
        public string[] PropertyNames { get; }

        public KeysAttribute(string propertyName, params string[] propertyNames)
        {
            // An empty string throws ArgumentNullException, just as null does.
            if (string.IsNullOrEmpty(propertyName))
            {
                throw new ArgumentNullException(nameof(propertyName));
            }

            List<string> list = new List<string>(1 + propertyNames?.Length ?? 0);
            list.Add(propertyName);

            // A null params array is skipped rather than added.
            if (propertyNames is { Length: > 0  })
            {
                list.AddRange(propertyNames);
            }

            PropertyNames = list.ToArray();
        }
    }
}
