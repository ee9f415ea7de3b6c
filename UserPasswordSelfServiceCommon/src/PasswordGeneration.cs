/*
 * Generates random passwords from a policy held in static fields: a length range, required counts
 * per character class and an optional type for the first character. The public GeneratePassword
 * picks configured or default bounds and calls the private overload. That overload chooses a
 * length, places the first character, draws each required count, pads the rest through
 * GenerateRemainingPasswordString and shuffles everything after the first character. The policy
 * must be set before generating, and all state is static and shared by every caller. Every random
 * choice goes through the SecureRandom held in random.
 */
using ElreVan.Utilities;
using System;
using System.Security.Cryptography;

namespace UserPasswordSelfServiceCommon
{
    /// <summary>
    /// Auto generates password string given user input
    /// </summary>
    public class PasswordGeneration
    {
        /// <summary>
        /// Generate password
        /// </summary>
        /// <returns>Generated password</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string GetGeneratedPassword()
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace("");
            if (Constants.isDebugEnabled)
                Tracer.LogExit();
            // Returns the value stored by the last call to the public GeneratePassword, without
            // generating a new one, and is null before any generation.
            return generatedPassword;
        }

        // Default password length
        private static int defaultMaxPasswordLength = 8;
        /// <summary>
        /// Used together with the maximum only when passwordMinLength and passwordMaxLength are
        /// both zero.
        /// </summary>
        private static int defaultMinPasswordLength = 6;

        // Alphabets, numbers and special characters allowed
        private static string lowerCaseAlphabetSet = "abcdefghijklmnopqrstuvwxyz";
        private static string upperCaseAlphabetsSet = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
        private static string numericalValueSet = "0123456789";
        /// <summary>
        /// Every set is indexed with Next(0, Length), so adding or removing characters here needs
        /// no other change.
        /// </summary>
        private static string specialCharSet = "$%&#*+-_!^";

        // password generated after shuffling
        private static string subPasswordStringLength = string.Empty; // remaining

        /// <summary>
        /// Password settings object to which the password settings from xml is mapped
        /// @see PasswordSettings
        /// </summary>
        public static int passwordMaxLength = 0;
        /// <summary>
        /// Only both bounds at zero select the defaults. If just one is zero, the configured pair
        /// is used as is, so a minimum of 0 and a maximum of 10 allow a chosen length of 0 through
        /// 10.
        /// </summary>
        public static int passwordMinLength = 0;
        public static Boolean startWithSpecialChar { get; set; }
        public static Boolean startWithNumearical { get; set; }
        public static Boolean startWithAlphabet { get; set; }
        /// <summary>
        /// These counts are minimums, and their sum is subtracted from the chosen length, with the
        /// difference filled from any set.
        /// </summary>
        public static int noOfLowerCaseAlphabets { get; set; }
        public static int noOfUpperCaseAlphabets { get; set; }
        public static int noOfNumerals { get; set; }
        public static int noOfSpecialChars { get; set; }
        /// <summary>
        /// Holds only results of the public GeneratePassword, because the private overload builds
        /// its result in a local of the same name.
        /// </summary>
        private static string generatedPassword;
        /// <summary>
        /// Public and replaceable, and every pick in this class goes through it, so a replacement
        /// changes the source of all randomness.
        /// </summary>
        public static Random random = new SecureRandom(); // Randomizer
        /// <summary>
        /// Set by StartWithAlphabet to 0 for uppercase or 1 for lowercase. The private
        /// GeneratePassword then reads it to decide which alphabet count already has its first
        /// character.
        /// </summary>
        private static int alphabetIndexPosition = 0;

        /// <summary>
        /// Randomizer backed by a cryptographic random number generator
        /// </summary>
        private class SecureRandom : Random
        {
            /// <summary>
            /// Each SecureRandom owns one generator, and the class shares a single SecureRandom
            /// through random.
            /// </summary>
            private readonly RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider();

            /// <summary>
            /// In .NET Framework, Next(min, max) scales the value from Sample by the range, so
            /// overriding it makes every pick here come from the cryptographic generator instead of
            /// the seeded built-in sequence.
            /// </summary>
            protected override double Sample()
            {
                byte[] bytes = new byte[8];
                rng.GetBytes(bytes);
                // Shifting the 64 random bits right by 11 keeps 53, which is the precision of a
                // double. Dividing by 2^53 maps them into [0, 1): all ones gives (2^53 - 1) /
                // 2^53, just under 1, and all zeros gives 0.
                return (BitConverter.ToUInt64(bytes, 0) >> 11) / (double)(1UL << 53);
            }
        }

        /// <summary>
        /// Wrapper function for generating password. 
        /// </summary>
        /// <returns>secure password as string</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string GeneratePassword()
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace("");
            // With the defaults, a length of 6, 7 or 8 is chosen.
            if (passwordMinLength == 0 && passwordMaxLength == 0)
                generatedPassword = GeneratePassword(defaultMaxPasswordLength, defaultMinPasswordLength);
            else
                generatedPassword = GeneratePassword(passwordMaxLength, passwordMinLength);
            if (Constants.isDebugEnabled)
                Tracer.LogExit();
            return generatedPassword;
        }

        /// <summary>
        /// Picks random alphabets from lower case alphabet set
        /// </summary>
        /// <param name="lowercaselength">number of alphabets to pick</param>
        /// <returns>selected lower case alphabets</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string PickRandomLowerCaseAlphabets(int lowercaselength)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace(lowercaselength);
            string generatedLowerCaseString = string.Empty;
            for (int loopCounter = 0; loopCounter < lowercaselength; loopCounter++)
            {
                // The upper bound of Next is exclusive, so 0 to 25 covers the whole set. A zero or
                // negative count skips the loop and returns an empty string.
                int randomInt = random.Next(0, lowerCaseAlphabetSet.Length);
                generatedLowerCaseString += lowerCaseAlphabetSet[randomInt];
            }
            if (Constants.isDebugEnabled)
                Tracer.LogExit(generatedLowerCaseString.Length);
            return generatedLowerCaseString;
        }

        /// <summary>
        /// Picks random alphabets from upper case alphabet set
        /// </summary>
        /// <param name="uppercaselength">number of alphabets to pick</param>
        /// <returns>selected upper case alphabets</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string PickRandomUpperCaseAlphabets(int uppercaselength)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace(uppercaselength);
            string generatedUppercaseString = string.Empty;
            for (int loopCounter = 0; loopCounter < uppercaselength; loopCounter++)
            {
                int randomInt = random.Next(0, upperCaseAlphabetsSet.Length);
                generatedUppercaseString += upperCaseAlphabetsSet[randomInt];
            }
            if (Constants.isDebugEnabled)
                Tracer.LogExit(generatedUppercaseString.Length);
            return generatedUppercaseString;
        }

        /// <summary>
        /// Picks random numbers 'x' from numerical set. Where 'x' passed as parameter
        /// </summary>
        /// <param name="numericallength">Length of numbers to generate string as string</param>
        /// <returns>Selected numbers </returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string PickRandomNumericals(int numericallength)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace(numericallength);
            string generatedNumericalString = string.Empty;
            for (int loopCounter = 0; loopCounter < numericallength; loopCounter++)
            {
                int randomInt = random.Next(0, numericalValueSet.Length);
                generatedNumericalString += numericalValueSet[randomInt];
            }
            if (Constants.isDebugEnabled)
                Tracer.LogExit(generatedNumericalString.Length);
            return generatedNumericalString;
        }

        /// <summary>
        /// Picks random characters from special character set
        /// </summary>
        /// <param name="specialcharlength">Number of special characters to pick</param>
        /// <returns>Selected special characters</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string PickRandomSpecialChars(int specialcharlength)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace(specialcharlength);
            string generatedSpecialCharString = string.Empty;
            for (int loopCounter = 0; loopCounter < specialcharlength; loopCounter++)
            {
                int randomInt = random.Next(0, specialCharSet.Length);
                generatedSpecialCharString += specialCharSet[randomInt];
            }
            if (Constants.isDebugEnabled)
                Tracer.LogExit(generatedSpecialCharString.Length);
            return generatedSpecialCharString;
        }

        /// <summary>
        /// Picks random alphabets from upper/lower case alphabet set
        /// </summary>
        /// <returns>Selected alphabet</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static char StartWithAlphabet()
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace("");
            // Generate array with all alphabets
            char[][] allAlphabetsSet = new char[][] { upperCaseAlphabetsSet.ToCharArray(), lowerCaseAlphabetSet.ToCharArray() };
            // When lowercase is not required, the first letter is uppercase. This test comes
            // first, so uppercase is also chosen when neither case is required.
            if (noOfLowerCaseAlphabets == 0)
            {
                if (Constants.isDebugEnabled)
                    Tracer.Log("noOfLowerCaseAlphabets is 0 so taking 1st which is uppercase alphabet");
                alphabetIndexPosition = 0;
            }
            else if (noOfUpperCaseAlphabets == 0)
            {
                if (Constants.isDebugEnabled)
                    Tracer.Log("noOfUpperCaseAlphabets is 0 so taking 2nd which is lowercase alphabet");
                alphabetIndexPosition = 1;
            }
            else
            {
                if (Constants.isDebugEnabled)
                    Tracer.Log("both noOfLowerCaseAlphabets and  noOfUpperCaseAlphabets are not 0 so selecting array randomly");
                // Both cases are required here, so the case is picked with equal odds.
                alphabetIndexPosition = random.Next(0, allAlphabetsSet.Length);
            }

            // The index range is taken from the lowercase set, which serves both rows because each
            // set has 26 letters.
            int arrayIndex = random.Next(0, lowerCaseAlphabetSet.Length);
            char generatedAlphabet = allAlphabetsSet[alphabetIndexPosition][arrayIndex];

            if (Constants.isDebugEnabled)
                Tracer.LogExit();
            return generatedAlphabet;
        }

        /// <summary>
        /// Picks random numeral from numeral value set
        /// </summary>
        /// <returns>Selected numeral</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static char StartWithNumerical()
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();
            int randomInt = random.Next(0, numericalValueSet.Length);
            char generatedNumerical = numericalValueSet[randomInt];
            if (Constants.isDebugEnabled)
                Tracer.LogExit();
            return generatedNumerical;
        }

        /// <summary>
        /// Picks random special character from special character set
        /// </summary> 
        /// <returns>Selected special character</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static char StartWithSpecialChar()
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace();
            int randomInt = random.Next(0, specialCharSet.Length);
            char generatedSpecialChar = specialCharSet[randomInt];
            if (Constants.isDebugEnabled)
                Tracer.LogExit();
            return generatedSpecialChar;
        }

        /// <summary>
        /// Generates alaphabets which are remaining from the length of the password
        /// </summary> 
        /// <param name="length">length of the alphabets</param>
        /// <returns>remaining generated alphabets</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string GenerateRemainingPasswordString(int length)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace(length);
            string randomAlphabetString = string.Empty;
            string[] allAlphabetsSet = new string[4];
            //Initiate all alphabet sets
            allAlphabetsSet[0] = upperCaseAlphabetsSet;
            allAlphabetsSet[1] = lowerCaseAlphabetSet;
            allAlphabetsSet[2] = numericalValueSet;
            allAlphabetsSet[3] = specialCharSet;

            // Each class whose required count is zero gets one character here, in the order
            // numeral, special, lowercase, uppercase, while length remains. For a length of 2 with
            // every count zero, only a numeral and a special character are added.
            if (noOfNumerals == 0 && 0 < length)
            {
                randomAlphabetString += numericalValueSet[random.Next(0, numericalValueSet.Length)];
                --length;
                if (Constants.isDebugEnabled)
                    Tracer.Log("noOfNumerals is 0,appeding a numeric");
            }
            if (noOfSpecialChars == 0 && 0 < length)
            {
                randomAlphabetString += specialCharSet[random.Next(0, specialCharSet.Length)];
                --length;
                if (Constants.isDebugEnabled)
                    Tracer.Log("noOfupperCaseAlphabets is 0,appeding a specialChar");
            }
            if (noOfLowerCaseAlphabets == 0 && 0 < length)
            {
                randomAlphabetString += lowerCaseAlphabetSet[random.Next(0, lowerCaseAlphabetSet.Length)];
                --length;
                if (Constants.isDebugEnabled)
                    Tracer.Log("noOfLowerCaseAlphabets 0,Appending LowerCaseAlphabet");
            }
            if (noOfUpperCaseAlphabets == 0 && 0 < length)
            {
                randomAlphabetString += upperCaseAlphabetsSet[random.Next(0, upperCaseAlphabetsSet.Length)];
                --length;
                if (Constants.isDebugEnabled)
                    Tracer.Log("noOfupperCaseAlphabets 0,Appending randomAlphabet");
            }
            // Each remaining character first picks one of the four sets with equal odds, then a
            // character within it. A given digit or special character therefore has a 1 in 40
            // chance, and a given letter has 1 in 104.
            for (int loopCounter = 0; loopCounter < length; loopCounter++)
            {
                // Select random alphabet set to pick the alphabet from 
                int randomAlphabetSetInt = random.Next(0, allAlphabetsSet.Length);
                // Select alphabet from the above selected alphabet set
                int randomAlphabetInt = random.Next(0, allAlphabetsSet[randomAlphabetSetInt].Length);
                randomAlphabetString += allAlphabetsSet[randomAlphabetSetInt][randomAlphabetInt];
            }

            if (Constants.isDebugEnabled)
                Tracer.LogExit(randomAlphabetString.Length);
            // A zero or negative length returns an empty string, because every step above requires
            // length to be positive.
            return randomAlphabetString;
        }

        /// <summary>
        /// Generates a password whose length is picked randomly between the
        /// minimum and the maximum length.
        /// </summary>
        /// <param name="maxPasswordLength">Maximum length of the password</param>
        /// <param name="minPasswordLength">Minimum length of the password</param>
        /// <returns>Generated password</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string GeneratePassword(int maxPasswordLength, int minPasswordLength)
        {
            if (Constants.isDebugEnabled)
                Tracer.LogEntrace(maxPasswordLength, minPasswordLength);
            string generatedPassword = string.Empty;
            // Next excludes its upper bound, hence the +1, so a minimum of 6 and a maximum of 8
            // choose 6, 7 or 8. It throws ArgumentOutOfRangeException when the minimum exceeds the
            // maximum plus one.
            int randomPasswordLength = random.Next(minPasswordLength, maxPasswordLength + 1);
            int selectedAlphabetsLength = noOfLowerCaseAlphabets + noOfNumerals + noOfSpecialChars + noOfUpperCaseAlphabets;
            // For example, length 7 with 2 lowercase, 1 uppercase, 1 numeral and 1 special gives 5
            // required and 2 to fill. A negative result fills nothing, and the password then
            // exceeds the chosen length.
            int remainingAlphabetStringLength = randomPasswordLength - selectedAlphabetsLength;
            string generatedUpperCaseAlphabetString = string.Empty;
            string generatedLowerCaseAlphabetString = string.Empty;
            string generatedSpecialCharString = string.Empty;
            string generatedNumeralString = string.Empty;
            string remainingAlphabetString = string.Empty;
            // Start with alphabet
            // alphabets remain 1 in count
            if (startWithAlphabet)
            {
                // The first character is placed before anything else, and only one flag takes
                // effect: alphabet over special, and special over numeral. With no flag set, the
                // password has no fixed first character.
                generatedPassword += StartWithAlphabet();
                if (noOfLowerCaseAlphabets == 0 && noOfUpperCaseAlphabets == 0)
                    remainingAlphabetStringLength--;
                if (Constants.isDebugEnabled)
                    Tracer.Log("generatedPassword");
            }
            else if (startWithSpecialChar)
            {
                generatedPassword += StartWithSpecialChar();
                if (noOfSpecialChars == 0)
                    remainingAlphabetStringLength--;
                if (Constants.isDebugEnabled)
                    Tracer.Log("generatedPassword");
            }
            else if (startWithNumearical)
            {
                generatedPassword += StartWithNumerical();
                if (noOfNumerals == 0)
                    remainingAlphabetStringLength--;
                if (Constants.isDebugEnabled)
                    Tracer.Log("generatedPassword");
            }
            // This runs after StartWithAlphabet, so alphabetIndexPosition names the case just
            // used, and that count is reduced by one. For the example above with a lowercase first
            // letter: 1 first + 1 lowercase + 1 uppercase + 1 numeral + 1 special + 2 fill = 7.
            if (startWithAlphabet)
            {
                if (Constants.isDebugEnabled)
                    Tracer.Log("start with alphabet");
                if (1 == alphabetIndexPosition)
                {
                    // 1 - lower case alphabet
                    generatedLowerCaseAlphabetString = PickRandomLowerCaseAlphabets(noOfLowerCaseAlphabets - 1);
                    generatedUpperCaseAlphabetString = PickRandomUpperCaseAlphabets(noOfUpperCaseAlphabets);
                    if (Constants.isDebugEnabled)
                        Tracer.Log("lowercase alphabet has removed 1 and Generating both in while loop");
                }
                else if (alphabetIndexPosition == 0)
                {
                    // 0 - upper csse
                    generatedLowerCaseAlphabetString = PickRandomLowerCaseAlphabets(noOfLowerCaseAlphabets);
                    generatedUpperCaseAlphabetString = PickRandomUpperCaseAlphabets(noOfUpperCaseAlphabets - 1);
                    if (Constants.isDebugEnabled)
                        Tracer.Log("uppercasealphabests has removed 1 and Generating both in while loop");
                }
            }
            else
            {
                if (Constants.isDebugEnabled)
                    Tracer.Log("start with alphabet is false");
                generatedLowerCaseAlphabetString = PickRandomLowerCaseAlphabets(noOfLowerCaseAlphabets);
                generatedUpperCaseAlphabetString = PickRandomUpperCaseAlphabets(noOfUpperCaseAlphabets);
            }

            if (startWithSpecialChar && !startWithAlphabet)
            {
                // The first special character already counts toward noOfSpecialChars, so one fewer
                // is drawn here.
                generatedSpecialCharString = PickRandomSpecialChars(noOfSpecialChars - 1);
                if (Constants.isDebugEnabled)
                    Tracer.Log("speciacharhas removed 1");
            }
            else
            {
                generatedSpecialCharString = PickRandomSpecialChars(noOfSpecialChars);
                if (Constants.isDebugEnabled)
                    Tracer.Log("startWithSpliChar is false,generatedSpecialChar");
            }
            if (startWithNumearical && !startWithAlphabet && !startWithSpecialChar)
            {
                // The same reduction for a numeric first character, so the leading digit counts
                // toward noOfNumerals.
                generatedNumeralString = PickRandomNumericals(noOfNumerals - 1);
                if (Constants.isDebugEnabled)
                    Tracer.Log("Numercal has removed 1");
            }
            else
            {
                generatedNumeralString = PickRandomNumericals(noOfNumerals);
                if (Constants.isDebugEnabled)
                    Tracer.Log("generate normaly,numercals");
            }
            // This receives the difference computed before the first character was placed. The
            // count reduced by one, or the difference reduced above, accounts for that character.
            remainingAlphabetString = GenerateRemainingPasswordString(remainingAlphabetStringLength);
            // The fill comes first in this concatenation, so its guaranteed characters would
            // cluster at the front without the shuffle below.
            subPasswordStringLength = remainingAlphabetString + generatedLowerCaseAlphabetString + generatedNumeralString + generatedSpecialCharString + generatedUpperCaseAlphabetString;
            //Now shuffle this string 
            string shuffledSubString = string.Empty;
            int subPasswordStringLengthInt = subPasswordStringLength.Length;
            // Each pass moves one randomly chosen character out of the remaining string, so the
            // loop runs once per character and every order is equally likely. The first character
            // lies outside this string and keeps its place.
            for (int loopCounter = 0; loopCounter < subPasswordStringLengthInt; loopCounter++)
            {
                int randLength = random.Next(0, subPasswordStringLength.Length);
                shuffledSubString = shuffledSubString + subPasswordStringLength[randLength];
                subPasswordStringLength = subPasswordStringLength.Remove(randLength, 1);
            }
            generatedPassword += shuffledSubString;

            if (Constants.isDebugEnabled)
                Tracer.LogExit(generatedPassword.Length);
            return generatedPassword;
        }
    }
}
