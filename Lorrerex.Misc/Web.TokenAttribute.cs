using System;

namespace Lorrerex.Misc.Attributes
{
    /// <summary>
    /// A module setting a token property is read from: the CFG_PARAM row whose CODE is Code, its
    /// value column VALUE&lt;Index&gt; ([Token("pwd_mtd", 1)] reads VALUE1).
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class TokenAttribute : Attribute
    {
        public TokenAttribute(string code, int index)
        {
            Code = code;
            Index = index;
        }

        public string Code { get; private set; }

        public int Index { get; private set; }
    }
}
