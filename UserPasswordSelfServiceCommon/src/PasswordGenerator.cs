/*
 * Builds random passwords from a RandomGeneratorSettings object and stores those settings as XML.
 * GetGeneratedPassword calls GeneratePassword, which picks a total length and chooses an optional
 * leading character by the start flags. It then draws each character class's required count
 * through the Pick helpers, fills the rest through GenerateRemainingPasswordString, shuffles that
 * pool and puts the leading character in front. Every draw goes through the shared static random,
 * a Random whose samples come from RNGCryptoServiceProvider. The static fields holding the working
 * pool, the last password and alphabetIndexPosition are shared by all calls.
 */
namespace UserPasswordSelfServiceCommon
{
    using System;
    using System.Collections.Generic;
    using System.Security.Cryptography;
    using System.Text;
    using System.Xml.Linq;
    using ElreVan.Utilities;

    /// <summary>
    /// The defaults ask for 6 to 8 characters, at least one of each class and an uppercase first
    /// character.
    /// </summary>
    public class RandomGeneratorSettings
    {
        public int passwordMaxLength = 8;
        public int passwordMinLength = 6;
        public int noOfNumerals = 1;
        public int noOfLowerCaseAlphabets = 1;
        public int noOfUpperCaseAlphabets = 1;
        public int noOfSpecialCharacters = 1;

        public bool startUpperCase = true;
        public bool startNumeral;
        public bool startLowerCase;
        public bool startSpecialCharacter;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string GetXElementfromClass()
        {
            // Each field becomes a child element named after it, and XElement writes the bools as
            // true or false, which Convert.ToBoolean reads back.
            XElement passwordgeneratorsettings = new XElement("RandomGeneratorSettings");
            passwordgeneratorsettings.Add(new XElement("passwordMaxLength", this.passwordMaxLength));
            passwordgeneratorsettings.Add(new XElement("passwordMinLength", this.passwordMinLength));
            passwordgeneratorsettings.Add(new XElement("noOfNumerals", this.noOfNumerals));
            passwordgeneratorsettings.Add(new XElement("noOfLowerCaseAlphabets", this.noOfLowerCaseAlphabets));
            passwordgeneratorsettings.Add(new XElement("noOfUpperCaseAlphabets", this.noOfUpperCaseAlphabets));
            passwordgeneratorsettings.Add(new XElement("noOfSpecialCharacters", this.noOfSpecialCharacters));
            passwordgeneratorsettings.Add(new XElement("startUpperCase", this.startUpperCase));
            passwordgeneratorsettings.Add(new XElement("startNumeral", this.startNumeral));
            passwordgeneratorsettings.Add(new XElement("startLowerCase", this.startLowerCase));
            passwordgeneratorsettings.Add(new XElement("startSpecialCharacter", this.startSpecialCharacter));
            return passwordgeneratorsettings.ToString();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static RandomGeneratorSettings GetClassFromXElementString(string xEltString)
        {
            // A null or empty string returns these defaults untouched.
            RandomGeneratorSettings settings = new RandomGeneratorSettings();
            if (!string.IsNullOrEmpty(xEltString))
            {
                XElement xElt = XElement.Parse(xEltString);
                // Elements are found by name, so their order does not matter, but all ten must be
                // present. For a missing one, Element returns null and reading Value throws to the
                // caller, as does a value Convert cannot parse.
                settings.passwordMaxLength = Convert.ToInt32(xElt.Element("passwordMaxLength").Value);
                settings.passwordMinLength = Convert.ToInt32(xElt.Element("passwordMinLength").Value);
                settings.noOfLowerCaseAlphabets = Convert.ToInt32(xElt.Element("noOfLowerCaseAlphabets").Value);
                settings.noOfUpperCaseAlphabets = Convert.ToInt32(xElt.Element("noOfUpperCaseAlphabets").Value);
                settings.noOfNumerals = Convert.ToInt32(xElt.Element("noOfNumerals").Value);
                settings.noOfSpecialCharacters = Convert.ToInt32(xElt.Element("noOfSpecialCharacters").Value);
                settings.startUpperCase = Convert.ToBoolean(xElt.Element("startUpperCase").Value);
                settings.startLowerCase = Convert.ToBoolean(xElt.Element("startLowerCase").Value);
                settings.startNumeral = Convert.ToBoolean(xElt.Element("startNumeral").Value);
                settings.startSpecialCharacter = Convert.ToBoolean(xElt.Element("startSpecialCharacter").Value);
            }
            return settings;
        }

    }

    public class PasswordGenerator
    {

        /// <summary>
        /// Every draw below uses this instance, and in .NET Framework Next(min, max) draws through
        /// the virtual Sample, so overriding Sample routes all picks through the cryptographic
        /// generator.
        /// </summary>
        public static Random random = new CryptoRandom();
        static string lowerCaseAlphabetSet = "abcdefghijklmnopqrstuvwxyz";
        static string upperCaseAlphabetsSet = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
        static string numericalValueSet = "0123456789";
        static string specialCharSet = "!@#$%&*_";
        /// <summary>
        /// Working pool for GeneratePassword's shuffle; it is emptied one character at a time and
        /// ends each call empty.
        /// </summary>
        static string subPasswordStringLength = string.Empty;
        static string generatedPassword;
        static int alphabetIndexPosition;

        private sealed class CryptoRandom : Random
        {
            private static readonly RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider();

            protected override double Sample()
            {
                // Takes 64 random bits, keeps the top 53 by shifting out 11 and scales by 2 to the
                // -53. The result is a double in [0, 1) on an even grid; all bits set gives (2^53
                // - 1) / 2^53, just under 1.
                byte[] bytes = new byte[8];
                rng.GetBytes(bytes);
                return (BitConverter.ToUInt64(bytes, 0) >> 11) * (1.0 / (1UL << 53));
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string GetGeneratedPassword(RandomGeneratorSettings randomGeneratorSettings)
        {
            // The result is kept in the static generatedPassword as well as returned.
            generatedPassword = GeneratePassword(randomGeneratorSettings);
            return generatedPassword;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string PickRandomLowerCaseAlphabets(int lowercaselength)
        {
            string lowerCaseAlphabet = string.Empty;

            // Characters are drawn independently and may repeat. A count of zero or less skips the
            // loop and returns an empty string, which absorbs the count - 1 calls in
            // GeneratePassword when a count is 0.
            for (int i = 0; i < lowercaselength; i++)
            {
                int index = random.Next(0, lowerCaseAlphabetSet.Length);
                lowerCaseAlphabet = lowerCaseAlphabet + lowerCaseAlphabetSet[index];
            }
            return lowerCaseAlphabet;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string PickRandomUpperCaseAlphabets(int uppercaselength)
        {
            string uppercaseAlphabetString = string.Empty;
            for (int i = 0; i < uppercaselength; i++)
            {
                int index = random.Next(0, upperCaseAlphabetsSet.Length);
                uppercaseAlphabetString = uppercaseAlphabetString + upperCaseAlphabetsSet[index];
            }
            return uppercaseAlphabetString;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string PickRandomNumericals(int numericallength)
        {
            string numericals = string.Empty;
            for (int i = 0; i < numericallength; i++)
            {
                int index = random.Next(0, numericalValueSet.Length);
                numericals = numericals + numericalValueSet[index];
            }
            return numericals;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string PickRandomSpecialChars(int specialcharlength)
        {
            string specialchars = string.Empty;
            for (int i = 0; i < specialcharlength; i++)
            {
                int index = random.Next(0, specialCharSet.Length);
                specialchars = specialchars + specialCharSet[index];
            }
            return specialchars;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static char StartWithAlphabet(bool pickCapsChar)
        {
            // The same flag picks both the set whose length bounds the index and the set that is
            // read, so the index is always in range.
            int index;
            if (pickCapsChar)
                index = random.Next(0, upperCaseAlphabetsSet.Length);
            else
                index = random.Next(0, lowerCaseAlphabetSet.Length);
            if (pickCapsChar)
                return upperCaseAlphabetsSet[index];
            else
                return lowerCaseAlphabetSet[index];
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static char StartWithNumerical()
        {
            int index = random.Next(0, numericalValueSet.Length);
            return numericalValueSet[index];
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static char StartWithSpecialChar()
        {
            int index = random.Next(0, specialCharSet.Length);
            return specialCharSet[index];
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string GenerateRemainingPasswordString(RandomGeneratorSettings randomGeneratorSettings, int length)
        {
            string passwordStr = string.Empty;
            string[] setPassword = { upperCaseAlphabetsSet, lowerCaseAlphabetSet, numericalValueSet, specialCharSet };
            // While length allows, each class whose configured count is 0 first gets one character
            // here, in the order digit, special, lowercase, uppercase, so it still appears.
            // Example: length 3 with noOfNumerals 0 and the other counts 1 gives one digit, then
            // two free characters.
            if (randomGeneratorSettings.noOfNumerals == 0 && length > 0)
            {
                passwordStr = passwordStr + numericalValueSet[random.Next(0, numericalValueSet.Length)];
                length--;
            }
            if (randomGeneratorSettings.noOfSpecialCharacters == 0 && length > 0)
            {
                passwordStr = passwordStr + specialCharSet[random.Next(0, specialCharSet.Length)]; ;
                length--;
            }
            if (randomGeneratorSettings.noOfLowerCaseAlphabets == 0 && length > 0)
            {
                passwordStr = passwordStr + lowerCaseAlphabetSet[random.Next(0, lowerCaseAlphabetSet.Length)]; ;
                length--;
            }
            if (randomGeneratorSettings.noOfUpperCaseAlphabets == 0 && length > 0)
            {
                passwordStr = passwordStr + upperCaseAlphabetsSet[random.Next(0, upperCaseAlphabetsSet.Length)]; ;
                length--;
            }

            // Each free character first picks one of the four sets evenly, then a character within
            // it, so each class is equally likely whatever its size. A zero or negative length
            // adds nothing.
            for (int i = 0; i < length; i++)
            {
                int indexForSet = random.Next(0, setPassword.Length);
                int indexForAlphabet = random.Next(0, setPassword[indexForSet].Length);
                passwordStr = passwordStr + setPassword[indexForSet][indexForAlphabet];
            }
            return passwordStr;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string GeneratePassword(RandomGeneratorSettings randomGeneratorSettings)
        {
            string password = string.Empty;
            // Next's upper bound is exclusive, hence the + 1: min 6 and max 8 give 6, 7 or 8. Next
            // throws if passwordMinLength exceeds passwordMaxLength + 1.
            int passwordlength = random.Next(randomGeneratorSettings.passwordMinLength, randomGeneratorSettings.passwordMaxLength + 1);
            // Only the first true flag in the order uppercase, lowercase, special, numeral sets
            // the leading character; with none set there is no leading character.
            if (randomGeneratorSettings.startUpperCase)
                password = password + StartWithAlphabet(true);
            else if (randomGeneratorSettings.startLowerCase)
                password = password + StartWithAlphabet(false);
            else if (randomGeneratorSettings.startSpecialCharacter)
                password = password + StartWithSpecialChar();
            else if (randomGeneratorSettings.startNumeral)
                password = password + StartWithNumerical();
            string uppercase = string.Empty;
            string lowercase = string.Empty;
            string numericals = string.Empty;
            string specialchars = string.Empty;
            string remainingChar = string.Empty;
            // With startUpperCase, alphabetIndexPosition 0 cuts the uppercase count by one and 1
            // cuts the lowercase count, so the leading capital counts toward the total. Any other
            // value leaves both classes empty.
            if (randomGeneratorSettings.startUpperCase)
            {
                if (alphabetIndexPosition == 1)
                {
                    lowercase = PickRandomLowerCaseAlphabets(randomGeneratorSettings.noOfLowerCaseAlphabets - 1);
                    uppercase = PickRandomUpperCaseAlphabets(randomGeneratorSettings.noOfUpperCaseAlphabets);
                }
                else if (alphabetIndexPosition == 0)
                {
                    lowercase = PickRandomLowerCaseAlphabets(randomGeneratorSettings.noOfLowerCaseAlphabets);
                    uppercase = PickRandomUpperCaseAlphabets(randomGeneratorSettings.noOfUpperCaseAlphabets - 1);
                }
            }
            else
            {
                lowercase = PickRandomLowerCaseAlphabets(randomGeneratorSettings.noOfLowerCaseAlphabets - (randomGeneratorSettings.startLowerCase ? 1 : 0));
                uppercase = PickRandomUpperCaseAlphabets(randomGeneratorSettings.noOfUpperCaseAlphabets);
            }
            // Likewise, startLowerCase, startSpecialCharacter and startNumeral each take one from
            // their own class's count when they set the leading character.
            if (randomGeneratorSettings.startSpecialCharacter && !randomGeneratorSettings.startUpperCase && !randomGeneratorSettings.startLowerCase)
                specialchars = PickRandomSpecialChars(randomGeneratorSettings.noOfSpecialCharacters - 1);
            else
                specialchars = PickRandomSpecialChars(randomGeneratorSettings.noOfSpecialCharacters);
            if (randomGeneratorSettings.startNumeral && !randomGeneratorSettings.startUpperCase && !randomGeneratorSettings.startLowerCase && !randomGeneratorSettings.startSpecialCharacter)
                numericals = PickRandomNumericals(randomGeneratorSettings.noOfNumerals - 1);
            else
                numericals = PickRandomNumericals(randomGeneratorSettings.noOfNumerals);
            // The free characters fill what the leading character and the class picks leave of the
            // length, since a leading character does not always come out of a class count.
            remainingChar = GenerateRemainingPasswordString(randomGeneratorSettings, passwordlength - password.Length - (lowercase + numericals + specialchars + uppercase).Length);
            // Pool order does not matter because the loop below shuffles it. With the defaults and
            // length 7, the pool holds 3 free characters, 1 lowercase, 1 numeral, 1 special and 0
            // uppercase, which is 6; the leading capital makes 7.
            subPasswordStringLength = remainingChar + lowercase + numericals + specialchars + uppercase;

            string finalPassword = string.Empty;
            int len = subPasswordStringLength.Length;
            // Each step takes a random remaining character and removes it, so the pool comes out
            // in a uniformly random order and is empty at the end. len is read before the loop
            // because the pool shrinks.
            for (int i = 0; i < len; i++)
            {
                int index = random.Next(0, subPasswordStringLength.Length);
                finalPassword = finalPassword + subPasswordStringLength[index];
                subPasswordStringLength = subPasswordStringLength.Remove(index, 1);
            }
            // The leading character was placed before the shuffle, so it stays first.
            password += finalPassword;
            return password;
        }
    }
}
