/*
 * Describes one overload of a script function by name, return type and ordered argument types,
 * with value equality so a hash set of overloads keeps one entry per distinct signature.
 */
namespace CalvaVel.Tools.Visitors
{ 
    public class TypeCheckFunctionSymbol
    {
        public string Name { get; }

        public CalvaVelType Type { get; }

        public CalvaVelType[] ArgumentTypeList { get; }

        public TypeCheckFunctionSymbol(string name, CalvaVelType type, params CalvaVelType[] argumentTypes)
        {
            Name = name;
            Type = type;
            ArgumentTypeList = argumentTypes;
        }

        public override bool Equals(object obj)
        {
            // Names compare with ordinal ==, so names differing only in case are distinct symbols.
            if (obj is TypeCheckFunctionSymbol symbol &&
                Name == symbol.Name &&
                Type == symbol.Type)
            {
                // Argument lists must match in length and in each position; (Number, String)
                // differs from (String, Number).
                if (ArgumentTypeList.Length == symbol.ArgumentTypeList.Length)
                {
                    for (int i = 0; i < ArgumentTypeList.Length; i++)
                    {
                        if (ArgumentTypeList[i] != symbol.ArgumentTypeList[i])
                        {
                            return false;
                        }
                    }

                    return true;
                }
                return false;
            }
            return false;
        }

        public override int GetHashCode()
        {
            var hashCode = -260158579;
            hashCode = hashCode * -1521134295 + System.Collections.Generic.EqualityComparer<string>.Default.GetHashCode(Name);
            hashCode = hashCode * -1521134295 + Type.GetHashCode();
            
            // Argument types fold in order, matching the position-sensitive comparison in Equals
            // so equal symbols hash alike.
            foreach (var argumentType in ArgumentTypeList)
            {
                hashCode = hashCode * -1521134295 + argumentType.GetHashCode();
            }

            return hashCode;
        }
    }
}
