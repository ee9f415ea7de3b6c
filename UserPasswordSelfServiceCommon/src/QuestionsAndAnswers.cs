/*
 * Stores a user's security-question answers and checks given answers against them. Each question
 * maps to two stored strings: one for the answer as given and one for its lower-cased form.
 * AddQuestionAndAnswer fills them either with SHA-256 hex digests or with the text wrapped in the
 * enrollment markers. IsCorrectAnswer picks a directory lookup or a hash comparison depending on
 * which kind is stored. LoadQuestionsAndAnswers and GetXElement move the map to and from XML, one
 * QuestionAndAnswer element per question, with the single language value repeated on each element.
 */
using MelveTix;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;

namespace UserPasswordSelfServiceCommon
{
    public class QuestionsAndAnswers
    {
        private static readonly string quesAnsTitleElt = "QuestionsAndAnswers";

        private static readonly string quesAnsAttribute = "QuestionAndAnswer";

        private static readonly string questionattribute = "Question";

        private static readonly string answerAttribute = "Answer";

        private static readonly string lowerCaseAnswerAttribute = "LowerCaseAnswer";

        private static readonly string langAttribute = "Language";

        private string userSid = string.Empty;

        /// <summary>
        /// Maps question text to its two stored forms, keyed by AnswerType.
        /// </summary>
        public Dictionary<string, Dictionary<AnswerType, string>> questionsAndAnswers = new Dictionary<string, Dictionary<AnswerType, string>>();

        /// <summary>
        /// One language serves the whole set. It is written onto every element and, on load, taken
        /// from the last element read.
        /// </summary>
        public string language = string.Empty;

        public QuestionsAndAnswers(string userSid)
        {
            this.userSid = userSid;
        }

        public QuestionsAndAnswers()
        {
        }

        /// <summary>
        /// Returns false for a question that is not stored. Otherwise the LowerCaseAnswer entry
        /// decides the path: text wrapped in markers names a directory attribute holding the
        /// answer, and anything else is a digest to compare against.
        /// </summary>
        public bool IsCorrectAnswer(string question, string answer, bool isCaseInSensitive, string userGuid)
        {
            if (Constants.isDebugEnabled)
                ElreVan.Utilities.Tracer.LogEntrace(new object[] { question, isCaseInSensitive });
            bool result = false;
            if (this.questionsAndAnswers.ContainsKey(question))
            {
                string storedHash=string.Empty;
                byte[] bytes = null;
                Dictionary<AnswerType, string> dictionary = this.questionsAndAnswers[question];
                // Only the lower-case entry is tested for the markers, and that test alone chooses
                // between the directory lookup and the hash comparison.
                if (dictionary[AnswerType.LowerCaseAnswer].Trim().StartsWith(Constants.EnrollmentAnswerAttirbuteEncloseStart) && dictionary[AnswerType.LowerCaseAnswer].Trim().EndsWith(Constants.EnrollmentAnswerAttirbuteEncloseEnd))
                {
                    // Binds to the user's directory object by GUID through an LDAP path. The text
                    // between the markers is the name of the attribute to read; if the object has
                    // no such attribute, the value is empty and matches only an empty answer.
                    using (System.DirectoryServices.DirectoryEntry directoryEntry = new System.DirectoryServices.DirectoryEntry(string.Format("LDAP://<GUID={0}>", userGuid)))
                    {
                    string answerAttributeName = dictionary[AnswerType.LowerCaseAnswer].Trim().Replace(Constants.EnrollmentAnswerAttirbuteEncloseStart, string.Empty);
                    answerAttributeName = answerAttributeName.Replace(Constants.EnrollmentAnswerAttirbuteEncloseEnd, string.Empty);
                    string attributeValue = directoryEntry.Properties.Contains(answerAttributeName) ? directoryEntry.Properties[answerAttributeName][0].ToString() : string.Empty;
                    // This path compares plain text, ignoring case under invariant rules when
                    // asked, and does not hash anything.
                    result = (isCaseInSensitive ? attributeValue.Equals(answer, System.StringComparison.InvariantCultureIgnoreCase) : attributeValue.Equals(answer));
                    }
                }
                else
                {
                    // A case-sensitive check hashes the answer as given and compares it with the
                    // CaseSensitive digest. A case-insensitive check lower-cases the answer first
                    // and uses the LowerCaseAnswer digest, matching how AddQuestionAndAnswer built
                    // each one.
                    if (!isCaseInSensitive)
                    {
                        storedHash = dictionary[AnswerType.CaseSensitive];
                        bytes = System.Text.Encoding.Unicode.GetBytes(answer);
                    }
                    else
                    {
                        storedHash = dictionary[AnswerType.LowerCaseAnswer];
                        bytes = System.Text.Encoding.Unicode.GetBytes(answer.ToLower());
                    }
                    // Hashes the UTF-16 bytes, the same encoding the enrollment side uses, so both
                    // sides must keep that encoding for answers to match.
                    System.Security.Cryptography.SHA256 sha256 = new System.Security.Cryptography.SHA256Managed();
                    byte[] hash = sha256.ComputeHash(bytes);
                    System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
                    for (int i = 0; i < hash.Length; i++)
                    {
                        byte b = hash[i];
                        // Two lower-case hex digits per byte give a 64-character string; for
                        // example, byte 10 becomes 0a. This matches the format of the stored
                        // digests.
                        stringBuilder.Append(b.ToString("x2"));
                    }
                    if (storedHash.Equals(stringBuilder.ToString(), System.StringComparison.InvariantCulture))
                        result = true;
                }
            }
            if (Constants.isDebugEnabled)
                ElreVan.Utilities.Tracer.LogExit(new object[] { result });
            return result;
        }

        /// <summary>
        /// Assigns a new map instead of clearing the old one, so a dictionary read earlier from the
        /// field keeps its entries.
        /// </summary>
        public void ClearQuestionsAndAnswers()
        {
            this.questionsAndAnswers = new Dictionary<string, Dictionary<AnswerType, string>>();
        }

        /// <summary>
        /// With encryptOrNot true, the answer is stored as two digests. With false, it is stored
        /// wrapped in the enrollment markers, and IsCorrectAnswer then reads it as a directory
        /// attribute name. In both cases an existing entry for the question is overwritten.
        /// </summary>
        public void AddQuestionAndAnswer(string question, string answer, bool encryptOrNot)
        {
            if (Constants.isDebugEnabled)
                ElreVan.Utilities.Tracer.LogEntrace(new object[] { question, encryptOrNot });
            if (encryptOrNot)
            {
                this.AddQuestionAndAnswer(question, answer);
            }
            else
            {
                Dictionary<AnswerType, string> dictionary = new Dictionary<AnswerType, string>();
                dictionary.Add(AnswerType.CaseSensitive, string.Format("{0}{1}{2}", Constants.EnrollmentAnswerAttirbuteEncloseStart, answer, Constants.EnrollmentAnswerAttirbuteEncloseEnd));
                dictionary.Add(AnswerType.LowerCaseAnswer, string.Format("{0}{1}{2}", Constants.EnrollmentAnswerAttirbuteEncloseStart, answer.ToLower(), Constants.EnrollmentAnswerAttirbuteEncloseEnd));
                if (!this.questionsAndAnswers.Keys.Contains(question))
                    this.questionsAndAnswers.Add(question, dictionary);
                else
                    this.questionsAndAnswers[question] = dictionary;
            }
            if (Constants.isDebugEnabled)
                ElreVan.Utilities.Tracer.LogExit(new object[0]);
        }

        /// <summary>
        /// Stores the SHA-256 hex digest of the UTF-16 answer and of its lower-cased form. For the
        /// answer Paris, the LowerCaseAnswer entry is the digest of paris.
        /// </summary>
        private void AddQuestionAndAnswer(string question, string answer)
        {
            if (Constants.isDebugEnabled)
                ElreVan.Utilities.Tracer.LogEntrace(new object[] { question });
            byte[] bytes = System.Text.Encoding.Unicode.GetBytes(answer);
            byte[] lowerCaseBytes = System.Text.Encoding.Unicode.GetBytes(answer.ToLower());
            System.Security.Cryptography.SHA256 sha256 = new System.Security.Cryptography.SHA256Managed();
            byte[] lowerCaseHash = sha256.ComputeHash(lowerCaseBytes);
            byte[] hash = sha256.ComputeHash(bytes);
            Dictionary<AnswerType, string> dictionary = new Dictionary<AnswerType, string>();
            System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
            for (int i = 0; i < hash.Length; i++)
            {
                byte b = hash[i];
                stringBuilder.Append(b.ToString("x2"));
            }
            dictionary.Add(AnswerType.CaseSensitive, stringBuilder.ToString());
            System.Text.StringBuilder lowerCaseBuilder = new System.Text.StringBuilder();
            for (int j = 0; j < lowerCaseHash.Length; j++)
            {
                byte b = lowerCaseHash[j];
                lowerCaseBuilder.Append(b.ToString("x2"));
            }
            dictionary.Add(AnswerType.LowerCaseAnswer, lowerCaseBuilder.ToString());
            if (this.questionsAndAnswers.ContainsKey(question))
                this.questionsAndAnswers[question] = dictionary;
            else
                this.questionsAndAnswers.Add(question, dictionary);
            if (Constants.isDebugEnabled)
                ElreVan.Utilities.Tracer.LogExit(new object[0]);
        }

        /// <summary>
        /// Null, empty or malformed XML is swallowed and yields an empty object. A well-formed
        /// element missing Answer, LowerCaseAnswer, Question or Language throws
        /// NullReferenceException, and a repeated question throws ArgumentException.
        /// </summary>
        public static QuestionsAndAnswers LoadQuestionsAndAnswers(string xmlString)
        {
            if (Constants.isDebugEnabled)
                ElreVan.Utilities.Tracer.LogEntrace(new object[] { xmlString });
            QuestionsAndAnswers questionsAndAnswers = new QuestionsAndAnswers();
            System.Xml.Linq.XElement xElement = null;
            try
            {
                xElement = System.Xml.Linq.XElement.Parse(xmlString);
            }
            catch
            {
            }
            if (xElement != null)
            {
                foreach (System.Xml.Linq.XElement questionElement in xElement.Elements())
                {
                    Dictionary<AnswerType, string> dictionary = new Dictionary<AnswerType, string>();
                    dictionary.Add(AnswerType.CaseSensitive, questionElement.Attribute(QuestionsAndAnswers.answerAttribute).Value);
                    dictionary.Add(AnswerType.LowerCaseAnswer, questionElement.Attribute(QuestionsAndAnswers.lowerCaseAnswerAttribute).Value);
                    questionsAndAnswers.questionsAndAnswers.Add(questionElement.Attribute(QuestionsAndAnswers.questionattribute).Value, dictionary);
                    // Overwritten on each element, so the last element's language wins.
                    questionsAndAnswers.language = questionElement.Attribute(QuestionsAndAnswers.langAttribute).Value;
                }
            }
            if (Constants.isDebugEnabled)
                ElreVan.Utilities.Tracer.LogExit(new object[0]);
            return questionsAndAnswers;
        }

        /// <summary>
        /// Attribute order follows the inner dictionary's enumeration. The reader looks attributes
        /// up by name, so that order does not matter there.
        /// </summary>
        public XElement GetXElement()
        {
            if (Constants.isDebugEnabled)
                ElreVan.Utilities.Tracer.LogEntrace(new object[0]);
            System.Xml.Linq.XElement xElement = new System.Xml.Linq.XElement(QuestionsAndAnswers.quesAnsTitleElt);
            foreach (KeyValuePair<string, Dictionary<AnswerType, string>> questionAnswers in this.questionsAndAnswers)
            {
                System.Xml.Linq.XElement questionElement = new System.Xml.Linq.XElement(QuestionsAndAnswers.quesAnsAttribute);
                questionElement.Add(new System.Xml.Linq.XAttribute(QuestionsAndAnswers.questionattribute, questionAnswers.Key));
                foreach (KeyValuePair<AnswerType, string> answer in questionAnswers.Value)
                {
                    if (answer.Key == AnswerType.CaseSensitive)
                        questionElement.Add(new System.Xml.Linq.XAttribute(QuestionsAndAnswers.answerAttribute, answer.Value));
                    else
                        questionElement.Add(new System.Xml.Linq.XAttribute(QuestionsAndAnswers.lowerCaseAnswerAttribute, answer.Value));
                }
                // The same language value is repeated on every element, because the class holds
                // only one.
                questionElement.Add(new System.Xml.Linq.XAttribute(QuestionsAndAnswers.langAttribute, this.language));
                xElement.Add(questionElement);
            }
            if (Constants.isDebugEnabled)
                ElreVan.Utilities.Tracer.LogExit(new object[0]);
            return xElement;
        }
    }
}
