using System.Reflection;

namespace Enterprise.PayrollApp.Models.Enum
{
    /// <summary>
    /// Base of the smart enums: each value is a public static field of the subclass, with an id
    /// (char and byte ids widen to int) and a name.
    /// </summary>
    public abstract class Enumeration
    {
        public int Id { get; }
        public string Name { get; }
        public char GetCharId => (char)Id;

        protected Enumeration(int id, string name)
        {
            Id = id;
            Name = name;
        }

        public override string ToString() => Name;

        public override bool Equals(object obj) => obj is Enumeration other && GetType() == obj.GetType() && Id == other.Id;

        public override int GetHashCode() => Id.GetHashCode();

        /// <summary>
        /// The value of T whose id matches; an id that no value of T has throws.
        /// </summary>
        public static T FromValue<T>(int value) where T : Enumeration
        {
            return typeof(T).GetFields(BindingFlags.Public | BindingFlags.Static | BindingFlags.DeclaredOnly)
                .Select(f => f.GetValue(null)).OfType<T>().FirstOrDefault(x => x.Id == value)
                ?? throw new InvalidOperationException($"'{value}' is not a valid id in {typeof(T)}");
        }
    }
}
