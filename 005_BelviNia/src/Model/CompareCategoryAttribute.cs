using System;

namespace BelviNia.Model
{
    /// <summary>
    /// Names the group under which the problem comparer lists the differences of a model class.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class CompareCategoryAttribute : Attribute
    {
        public string Name { get; set; }
    }
}
