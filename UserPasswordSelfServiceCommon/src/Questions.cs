/*
 * Builds and reads the XML list of security questions. GetDefaultQuestions writes a Questions root
 * with one Question element per built-in question. Each element carries the question text under a
 * culture-named attribute, plus Mandatory and MinAnswerLength. GetClassFromXmlString reads such
 * XML into questionDic, keyed by language, with LoadLanguages taking the language names from the
 * first element's attributes. An instance also keeps availableQuestions, a separate map of
 * question text filled by AddQuestion or the AvailableQuestions setter.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using MelveTix;
namespace UserPasswordSelfServiceCommon
{
    public class Questions
    {

        private static readonly string questionTitleElt = "Questions";

        private static readonly string questionAttribute = "Question";

        private static readonly string minAnsLengthAttribute = "MinAnswerLength";

        private static readonly string mandatoryAttribute = "Mandatory";

        /// <summary>
        /// Maps question text to a one-entry map of answer length to mandatory flag when filled by
        /// AddQuestion. The AvailableQuestions setter stores null in place of that map.
        /// </summary>
        private Dictionary<string, Dictionary<int, bool>> availableQuestions = new Dictionary<string, Dictionary<int, bool>>();

        /// <summary>
        /// Maps a language name to that language's questions, kept in the order of the Question
        /// elements.
        /// </summary>
        public Dictionary<string, List<QuestionDetails>> questionDic = new Dictionary<string, List<QuestionDetails>>();

        private List<string> temp = new List<string>();

        /// <summary>
        /// Returns the live dictionary, so changes made by a caller show in this instance.
        /// </summary>
        public Dictionary<string, Dictionary<int, bool>> GetAvailableQuestions
        {
            get
            {
                return this.availableQuestions;
            }
        }

        public List<string> AvailableQuestions
        {
            get
            {
                return this.availableQuestions.Keys.ToList<string>();
            }
            // Replaces all entries and maps each question to null, so no length or flag is kept. A
            // question text that appears twice in value throws ArgumentException from
            // Dictionary.Add.
            set
            {
                this.availableQuestions = new Dictionary<string, Dictionary<int, bool>>();
                foreach (string question in value)
                {
                    this.availableQuestions.Add(question, null);
                }
            }
        }

        /// <summary>
        /// Adding a question text that is already present throws ArgumentException; this method
        /// never replaces an entry.
        /// </summary>
        public void AddQuestion(string question, int length, bool mandatory)
        {
            if (Constants.isDebugEnabled)
                ElreVan.Utilities.Tracer.LogEntrace(new object[] { question });
            Dictionary<int, bool> dictionary = new Dictionary<int, bool>();
            dictionary.Add(length, mandatory);
            this.availableQuestions.Add(question, dictionary);
            if (Constants.isDebugEnabled)
                ElreVan.Utilities.Tracer.LogExit(new object[0]);
        }

        public static string GetDefaultQuestions()
        {
            if (Constants.isDebugEnabled)
                ElreVan.Utilities.Tracer.LogEntrace(new object[0]);
            // The default questions are the English ones, stored under the culture name that the
            // readers look up.
            string cultureName = "en-US";
            System.Xml.Linq.XElement xElement = new System.Xml.Linq.XElement(Questions.questionTitleElt);
            foreach (string question in Questions.DefaultQuestions)
            {
                System.Xml.Linq.XElement questionElement = new System.Xml.Linq.XElement(Questions.questionAttribute);
                // The culture name itself is the attribute name, and that is how LoadLanguages
                // later recognises a language.
                questionElement.Add(new System.Xml.Linq.XAttribute(cultureName, question));
                // Mandatory is added after the language attribute because LoadLanguages stops at
                // Mandatory and treats every earlier attribute, other than MinAnswerLength, as a
                // language.
                questionElement.Add(new System.Xml.Linq.XAttribute(Questions.mandatoryAttribute, false));
                // Every default question is optional and asks for at least three characters.
                questionElement.Add(new System.Xml.Linq.XAttribute(Questions.minAnsLengthAttribute, "3"));
                xElement.Add(questionElement);
            }
            if (Constants.isDebugEnabled)
                ElreVan.Utilities.Tracer.LogExit(new object[0]);
            return xElement.ToString();
        }

        /// <summary>
        /// Builds a new list on each read, so a caller cannot change the defaults.
        /// </summary>
        private static List<string> DefaultQuestions
        {
            get
            {
                return new List<string>
				{
					"City of the your birth?", 
					"Age of your younger sibling?",
					"Name of your best friend in school?",
					"Name of your pet?"
				};
            }
        }

        /// <summary>
        /// Returns null for a null or empty string. Malformed XML throws from Parse, which is not
        /// caught here.
        /// </summary>
        public static Questions GetClassFromXmlString(string xmlString)
        {
            if (Constants.isDebugEnabled)
                ElreVan.Utilities.Tracer.LogEntrace(new object[0]);
            Questions questions = null;
            if (!string.IsNullOrEmpty(xmlString))
            {
                questions = new Questions();
                Dictionary<string, List<QuestionDetails>> dictionary = new Dictionary<string, List<QuestionDetails>>();
                System.Xml.Linq.XElement xElement = System.Xml.Linq.XElement.Parse(xmlString);
                List<string> languages = new List<string>();
                foreach (System.Xml.Linq.XElement questionElement in xElement.Elements())
                {
                    // Languages are read only from the first Question element and then expected on
                    // every later one. An element that lacks one of them throws on Value.
                    if (languages.Count == 0)
                    {
                        Questions.LoadLanguages(questionElement, languages);
                    }
                    foreach (string language in languages)
                    {
                        QuestionDetails questionDetails = new QuestionDetails();
                        questionDetails.question = questionElement.Attribute(language).Value;
                        // The question editor leaves out the flag and the length of questions that
                        // do not set them: not mandatory, no shortest answer.
                        questionDetails.isManadatory = bool.Parse((string)questionElement.Attribute(Questions.mandatoryAttribute) ?? "false");
                        questionDetails.minAnswerLength = int.Parse((string)questionElement.Attribute(Questions.minAnsLengthAttribute) ?? Constants.MinimumAnsLength);
                        // With two elements that each carry en-US and fr-FR, the result has two
                        // keys, each holding two QuestionDetails in element order.
                        if (dictionary.ContainsKey(language))
                        {
                            dictionary[language].Add(questionDetails);
                        }
                        else
                        {
                            List<QuestionDetails> details = new List<QuestionDetails>();
                            details.Add(questionDetails);
                            dictionary.Add(language, details);
                        }
                    }
                }
                questions.questionDic = dictionary;
            }
            if (Constants.isDebugEnabled)
                ElreVan.Utilities.Tracer.LogExit(new object[0]);
            return questions;
        }

        /// <summary>
        /// Collects language names from attribute names in document order, skipping MinAnswerLength
        /// and stopping at Mandatory. For attributes en-US, MinAnswerLength, fr-FR, Mandatory this
        /// yields en-US and fr-FR. A language placed after Mandatory is never seen.
        /// </summary>
        private static void LoadLanguages(System.Xml.Linq.XElement elt, List<string> languages)
        {
            if (Constants.isDebugEnabled)
                ElreVan.Utilities.Tracer.LogEntrace(new object[0]);
            foreach (System.Xml.Linq.XAttribute attribute in elt.Attributes())
            {
                if (Questions.mandatoryAttribute == attribute.Name.LocalName)
                {
                    break;
                }
                if (Questions.minAnsLengthAttribute == attribute.Name.LocalName)
                {
                    continue;
                }
                languages.Add(attribute.Name.LocalName);
            }
            if (Constants.isDebugEnabled)
                ElreVan.Utilities.Tracer.LogExit(new object[0]);
        }
    }
}
