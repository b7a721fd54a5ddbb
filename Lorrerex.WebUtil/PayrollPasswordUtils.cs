using System.Collections.Generic;
using System.Security.Cryptography;

namespace Lorrerex.WebUtil
{
    /// <summary>
    /// Makes passwords that meet the company's password setting: at least MinLetters characters
    /// (never fewer than 8), with an upper-case letter, a lower-case letter, a digit and a symbol
    /// where the setting asks for one.
    /// </summary>
    public class PayrollPasswordUtils
    {
        private const string Upper = "ABCDEFGHJKLMNPQRSTUVWXYZ";
        private const string Lower = "abcdefghijkmnopqrstuvwxyz";
        private const string Digits = "23456789";
        private const string Symbols = "!@#$%^&*?";

        /// <summary>
        /// True once the setting has been given through the constructor.
        /// </summary>
        public bool _settingInitialize;

        protected int iMinLetters = 8;
        protected bool bHasUpper = true;
        protected bool bHasLower = true;
        protected bool bHasNumber = true;
        protected bool bHasSymbol;

        public PayrollPasswordUtils()
        {
        }

        public PayrollPasswordUtils(int minLetters, bool hasUpper, bool hasLower, bool hasNumber, bool hasSymbol)
        {
            iMinLetters = minLetters;
            bHasUpper = hasUpper;
            bHasLower = hasLower;
            bHasNumber = hasNumber;
            bHasSymbol = hasSymbol;
            _settingInitialize = true;
        }

        public string GenerateRandomPassword()
        {
            List<string> required = new List<string>();
            if (bHasUpper) required.Add(Upper);
            if (bHasLower) required.Add(Lower);
            if (bHasNumber) required.Add(Digits);
            if (bHasSymbol) required.Add(Symbols);
            string all = string.Concat(required.Count > 0 ? required : new List<string> { Upper, Lower, Digits });

            int length = iMinLetters < 8 ? 8 : iMinLetters;
            List<char> chars = new List<char>();
            using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
            {
                foreach (string set in required) chars.Add(Pick(rng, set));
                while (chars.Count < length) chars.Add(Pick(rng, all));
                for (int i = chars.Count - 1; i > 0; i--)
                {
                    int j = Next(rng, i + 1);
                    char c = chars[i]; chars[i] = chars[j]; chars[j] = c;
                }
            }
            return new string(chars.ToArray());
        }

        private static char Pick(RandomNumberGenerator rng, string set)
        {
            return set[Next(rng, set.Length)];
        }

        private static int Next(RandomNumberGenerator rng, int max)
        {
            byte[] buffer = new byte[4];
            rng.GetBytes(buffer);
            return (int)(System.BitConverter.ToUInt32(buffer, 0) % (uint)max);
        }
    }
}
