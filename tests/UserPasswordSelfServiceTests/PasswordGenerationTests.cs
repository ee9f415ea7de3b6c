using System;
using System.Linq;
using UserPasswordSelfServiceCommon;
using Xunit;

namespace UserPasswordSelfServiceTests
{
    public class PasswordGenerationTests
    {
        private const int Runs = 300;

        private static int Count(string s, string set) { return s.Count(c => set.IndexOf(c) >= 0); }
        private const string Lower = "abcdefghijklmnopqrstuvwxyz", Upper = "ABCDEFGHIJKLMNOPQRSTUVWXYZ", Digits = "0123456789";

        // Checks a password against what the settings promise: the length range (or the sum of the
        // required counts when that is larger), each count as a minimum, only characters of the four
        // sets, and the leading character's class.
        private static void AssertMeets(RandomGeneratorSettings s, string pwd, string specials)
        {
            int required = s.noOfLowerCaseAlphabets + s.noOfUpperCaseAlphabets + s.noOfNumerals + s.noOfSpecialCharacters;
            Assert.InRange(pwd.Length, s.passwordMinLength, Math.Max(s.passwordMaxLength, required));
            Assert.True(Count(pwd, Lower) >= s.noOfLowerCaseAlphabets, pwd);
            Assert.True(Count(pwd, Upper) >= s.noOfUpperCaseAlphabets, pwd);
            Assert.True(Count(pwd, Digits) >= s.noOfNumerals, pwd);
            Assert.True(Count(pwd, specials) >= s.noOfSpecialCharacters, pwd);
            Assert.Equal(pwd.Length, Count(pwd, Lower + Upper + Digits + specials));
            string lead = s.startUpperCase ? Upper : s.startLowerCase ? Lower : s.startSpecialCharacter ? specials : s.startNumeral ? Digits : null;
            if (lead != null)
                Assert.True(lead.IndexOf(pwd[0]) >= 0, pwd);
        }

        // The help-desk job: the admin page saves the settings as XML, the service reads them back
        // and generates a password from them.
        [Fact]
        public void GeneratedPassword_FromStoredSettings_MeetsThem()
        {
            RandomGeneratorSettings stored = RandomGeneratorSettings.GetClassFromXElementString(new RandomGeneratorSettings().GetXElementfromClass());
            for (int i = 0; i < Runs; i++)
                AssertMeets(stored, PasswordGenerator.GetGeneratedPassword(stored), "!@#$%&*_");
        }

        // Each leading-character option takes its own branch (and takes one from its class's
        // count); the last row has counts above the length, so no free characters are added.
        [Theory]
        [InlineData(10, 10, 2, 2, 2, 2, "numeral")]
        [InlineData(9, 12, 1, 3, 2, 2, "special")]
        [InlineData(8, 8, 2, 1, 1, 1, "none")]
        [InlineData(8, 8, 2, 1, 1, 1, "lower")]
        [InlineData(8, 8, 1, 1, 0, 1, "numeral")]
        [InlineData(3, 3, 2, 2, 2, 2, "upper")]
        [InlineData(5, 5, 2, 1, 1, 1, "lower")]
        public void GeneratedPassword_EachLeadingOption_MeetsSettings(int min, int max, int lower, int upper, int digits, int specials, string start)
        {
            var s = new RandomGeneratorSettings
            {
                passwordMinLength = min, passwordMaxLength = max,
                noOfLowerCaseAlphabets = lower, noOfUpperCaseAlphabets = upper, noOfNumerals = digits, noOfSpecialCharacters = specials,
                startUpperCase = start == "upper", startLowerCase = start == "lower", startNumeral = start == "numeral", startSpecialCharacter = start == "special",
            };
            for (int i = 0; i < Runs; i++)
                AssertMeets(s, PasswordGenerator.GetGeneratedPassword(s), "!@#$%&*_");
        }

        // A class whose count is 0 still gets one character while the length allows.
        [Fact]
        public void GeneratedPassword_ZeroCounts_StillHoldsEveryClass()
        {
            var s = new RandomGeneratorSettings
            {
                passwordMinLength = 4, passwordMaxLength = 4, startUpperCase = false,
                noOfLowerCaseAlphabets = 0, noOfUpperCaseAlphabets = 0, noOfNumerals = 0, noOfSpecialCharacters = 0,
            };
            for (int i = 0; i < Runs; i++)
            {
                string pwd = PasswordGenerator.GetGeneratedPassword(s);
                Assert.Equal(4, pwd.Length);
                Assert.True(Count(pwd, Lower) == 1 && Count(pwd, Upper) == 1 && Count(pwd, Digits) == 1 && Count(pwd, "!@#$%&*_") == 1, pwd);
            }
        }

        // The older static generator: its own settings fields, its own special set, and a leading
        // letter whose case is chosen at random and counted toward that case.
        [Fact]
        public void StaticGenerator_StartWithAlphabet_MeetsSettings()
        {
            PasswordGeneration.passwordMinLength = 7;
            PasswordGeneration.passwordMaxLength = 9;
            PasswordGeneration.startWithAlphabet = true;
            PasswordGeneration.startWithNumearical = PasswordGeneration.startWithSpecialChar = false;
            PasswordGeneration.noOfLowerCaseAlphabets = 2;
            PasswordGeneration.noOfUpperCaseAlphabets = 2;
            PasswordGeneration.noOfNumerals = 1;
            PasswordGeneration.noOfSpecialChars = 1;
            var expected = new RandomGeneratorSettings
            {
                passwordMinLength = 7, passwordMaxLength = 9, noOfLowerCaseAlphabets = 2, noOfUpperCaseAlphabets = 2,
                noOfNumerals = 1, noOfSpecialCharacters = 1, startUpperCase = false,
            };
            for (int i = 0; i < Runs; i++)
            {
                string pwd = PasswordGeneration.GeneratePassword();
                Assert.Equal(pwd, PasswordGeneration.GetGeneratedPassword());
                AssertMeets(expected, pwd, "$%&#*+-_!^");
                Assert.True(char.IsLetter(pwd[0]), pwd);
            }
        }

        // Settings stored with two leading-character flags (the default uppercase plus special or
        // numeral): only the first flag sets the leading character, and every count is still met.
        [Theory]
        [InlineData(true, false, true, false)]
        [InlineData(true, false, false, true)]
        [InlineData(false, true, false, true)]
        [InlineData(false, false, true, true)]
        [InlineData(true, true, true, true)]
        public void StoredSettings_SeveralLeadingFlags_MeetThem(bool upper, bool lower, bool special, bool numeral)
        {
            var s = new RandomGeneratorSettings { startUpperCase = upper, startLowerCase = lower, startSpecialCharacter = special, startNumeral = numeral };
            RandomGeneratorSettings stored = RandomGeneratorSettings.GetClassFromXElementString(s.GetXElementfromClass());
            for (int i = 0; i < Runs; i++)
                AssertMeets(stored, PasswordGenerator.GetGeneratedPassword(stored), "!@#$%&*_");
        }

        // The older static generator with its own defaults (no counts, lengths 6 to 8) and each
        // combination of leading flags: the length stays in range and every count is met.
        [Theory]
        [InlineData(0, 0, 0, 0)]
        [InlineData(1, 1, 1, 1)]
        public void StaticGenerator_EveryLeadingFlagCombination_MeetsSettings(int lower, int upper, int digits, int specials)
        {
            for (int flags = 1; flags < 8; flags++)
            {
                PasswordGeneration.passwordMinLength = PasswordGeneration.passwordMaxLength = 0;
                PasswordGeneration.startWithAlphabet = (flags & 1) != 0;
                PasswordGeneration.startWithSpecialChar = (flags & 2) != 0;
                PasswordGeneration.startWithNumearical = (flags & 4) != 0;
                PasswordGeneration.noOfLowerCaseAlphabets = lower;
                PasswordGeneration.noOfUpperCaseAlphabets = upper;
                PasswordGeneration.noOfNumerals = digits;
                PasswordGeneration.noOfSpecialChars = specials;
                var expected = new RandomGeneratorSettings
                {
                    passwordMinLength = 6, passwordMaxLength = 8, noOfLowerCaseAlphabets = lower, noOfUpperCaseAlphabets = upper,
                    noOfNumerals = digits, noOfSpecialCharacters = specials, startUpperCase = false,
                    startSpecialCharacter = !PasswordGeneration.startWithAlphabet && PasswordGeneration.startWithSpecialChar,
                    startNumeral = !PasswordGeneration.startWithAlphabet && !PasswordGeneration.startWithSpecialChar,
                };
                for (int i = 0; i < Runs; i++)
                {
                    string pwd = PasswordGeneration.GeneratePassword();
                    AssertMeets(expected, pwd, "$%&#*+-_!^");
                    if (PasswordGeneration.startWithAlphabet)
                        Assert.True(char.IsLetter(pwd[0]), pwd);
                }
            }
        }
    }
}
