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

        public Dictionary<string, Dictionary<AnswerType, string>> questionsAndAnswers = new Dictionary<string, Dictionary<AnswerType, string>>();

        public string language = string.Empty;

        public QuestionsAndAnswers(string userSid)
        {
            this.userSid = userSid;
        }

        public QuestionsAndAnswers()
        {
        }

        public bool IsCorrectAnswer(string question, string answer, bool isCaseInSensitive, string userGuid)
        {
            if (Constants.isDebugEnabled)
                ElreVan.Utilities.Tracer.LogEntrace(new object[] { question, isCaseInSensitive });
            bool result = false;
            if (this.questionsAndAnswers.ContainsKey(question))
            {
                string text=string.Empty;
                byte[] bytes = null;
                Dictionary<AnswerType, string> dictionary = new Dictionary<AnswerType, string>();
                dictionary = this.questionsAndAnswers[question];
                if (dictionary[AnswerType.LowerCaseAnswer].Trim().StartsWith(Constants.EnrollmentAnswerAttirbuteEncloseStart) && dictionary[AnswerType.LowerCaseAnswer].Trim().EndsWith(Constants.EnrollmentAnswerAttirbuteEncloseEnd))
                {
                    using (System.DirectoryServices.DirectoryEntry directoryEntry = new System.DirectoryServices.DirectoryEntry(string.Format("LDAP://<GUID={0}>", userGuid)))
                    {
                    string text2 = dictionary[AnswerType.LowerCaseAnswer].Trim().Replace(Constants.EnrollmentAnswerAttirbuteEncloseStart, string.Empty);
                    text2 = text2.Replace(Constants.EnrollmentAnswerAttirbuteEncloseEnd, string.Empty);
                    string text3 = directoryEntry.Properties.Contains(text2) ? directoryEntry.Properties[text2][0].ToString() : string.Empty;
                    result = (isCaseInSensitive ? text3.Equals(answer, System.StringComparison.InvariantCultureIgnoreCase) : text3.Equals(answer));
                    }
                }
                else
                {
                    if (!isCaseInSensitive)
                    {
                        text = dictionary[AnswerType.CaseSensitive];
                        bytes = System.Text.Encoding.Unicode.GetBytes(answer);
                    }
                    else
                    {
                        text = dictionary[AnswerType.LowerCaseAnswer];
                        bytes = System.Text.Encoding.Unicode.GetBytes(answer.ToLower());
                    }
                    System.Security.Cryptography.SHA256 sHA = new System.Security.Cryptography.SHA256Managed();
                    byte[] array = sHA.ComputeHash(bytes);
                    System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
                    byte[] array2 = array;
                    for (int i = 0; i < array2.Length; i++)
                    {
                        byte b = array2[i];
                        stringBuilder.Append(b.ToString("x2"));
                    }
                    if (text.Equals(stringBuilder.ToString(), System.StringComparison.InvariantCulture))
                        result = true;
                }
            }
            if (Constants.isDebugEnabled)
                ElreVan.Utilities.Tracer.LogExit(new object[] { result });
            return result;
        }

        public void ClearQuestionsAndAnswers()
        {
            this.questionsAndAnswers = new Dictionary<string, Dictionary<AnswerType, string>>();
        }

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

        private void AddQuestionAndAnswer(string question, string answer)
        {
            if (Constants.isDebugEnabled)
                ElreVan.Utilities.Tracer.LogEntrace(new object[] { question });
            byte[] bytes = System.Text.Encoding.Unicode.GetBytes(answer);
            byte[] bytes2 = System.Text.Encoding.Unicode.GetBytes(answer.ToLower());
            System.Security.Cryptography.SHA256 sHA = new System.Security.Cryptography.SHA256Managed();
            byte[] array = sHA.ComputeHash(bytes2);
            byte[] array2 = sHA.ComputeHash(bytes);
            Dictionary<AnswerType, string> dictionary = new Dictionary<AnswerType, string>();
            System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
            byte[] array3 = array2;
            for (int i = 0; i < array3.Length; i++)
            {
                byte b = array3[i];
                stringBuilder.Append(b.ToString("x2"));
            }
            dictionary.Add(AnswerType.CaseSensitive, stringBuilder.ToString());
            System.Text.StringBuilder stringBuilder2 = new System.Text.StringBuilder();
            byte[] array4 = array;
            for (int j = 0; j < array4.Length; j++)
            {
                byte b2 = array4[j];
                stringBuilder2.Append(b2.ToString("x2"));
            }
            dictionary.Add(AnswerType.LowerCaseAnswer, stringBuilder2.ToString());
            if (this.questionsAndAnswers.ContainsKey(question))
                this.questionsAndAnswers[question] = dictionary;
            else
                this.questionsAndAnswers.Add(question, dictionary);
            if (Constants.isDebugEnabled)
                ElreVan.Utilities.Tracer.LogExit(new object[0]);
        }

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
                foreach (System.Xml.Linq.XElement current in xElement.Elements())
                {
                    Dictionary<AnswerType, string> dictionary = new Dictionary<AnswerType, string>();
                    dictionary.Add(AnswerType.CaseSensitive, current.Attribute(QuestionsAndAnswers.answerAttribute).Value);
                    dictionary.Add(AnswerType.LowerCaseAnswer, current.Attribute(QuestionsAndAnswers.lowerCaseAnswerAttribute).Value);
                    questionsAndAnswers.questionsAndAnswers.Add(current.Attribute(QuestionsAndAnswers.questionattribute).Value, dictionary);
                    questionsAndAnswers.language = current.Attribute(QuestionsAndAnswers.langAttribute).Value;
                }
            }
            if (Constants.isDebugEnabled)
                ElreVan.Utilities.Tracer.LogExit(new object[0]);
            return questionsAndAnswers;
        }

        public XElement GetXElement()
        {
            if (Constants.isDebugEnabled)
                ElreVan.Utilities.Tracer.LogEntrace(new object[0]);
            System.Xml.Linq.XElement xElement = new System.Xml.Linq.XElement(QuestionsAndAnswers.quesAnsTitleElt);
            foreach (KeyValuePair<string, Dictionary<AnswerType, string>> current in this.questionsAndAnswers)
            {
                System.Xml.Linq.XElement xElement2 = new System.Xml.Linq.XElement(QuestionsAndAnswers.quesAnsAttribute);
                xElement2.Add(new System.Xml.Linq.XAttribute(QuestionsAndAnswers.questionattribute, current.Key));
                foreach (KeyValuePair<AnswerType, string> current2 in current.Value)
                {
                    if (current2.Key == AnswerType.CaseSensitive)
                        xElement2.Add(new System.Xml.Linq.XAttribute(QuestionsAndAnswers.answerAttribute, current2.Value));
                    else
                        xElement2.Add(new System.Xml.Linq.XAttribute(QuestionsAndAnswers.lowerCaseAnswerAttribute, current2.Value));
                }
                xElement2.Add(new System.Xml.Linq.XAttribute(QuestionsAndAnswers.langAttribute, this.language));
                xElement.Add(xElement2);
            }
            if (Constants.isDebugEnabled)
                ElreVan.Utilities.Tracer.LogExit(new object[0]);
            return xElement;
        }
    }
}
