/*
 * Converts a set of per-operation instruction texts, enable flags and step choices to a single XML
 * element string and back. GetXElementAsStringFromClass writes every public field as an attribute
 * of one element. GetClassFromXmlString parses such a string and fills a new instance, using a
 * fixed default for each attribute it does not find. The private name constants are the only link
 * between the two methods, so both must use the same constant for each field. Because every field
 * is written, a string produced here reads back to equal values.
 */
#define TRACE
using System;
using System.Linq;
using System.Xml.Linq;

namespace UserPasswordSelfServiceCommon
{
  public class SpecialInstructionSettings
  {
    #region Static Members
    /// <summary>
    /// Written as the element name but never checked when reading, so GetClassFromXmlString accepts
    /// any root element name.
    /// </summary>
    private static readonly string rootEltName = "SpecialInstructions";
    // special instruction xml attribute names
    private static readonly string xmlEnablePwdResetInstruction = "EnablePwdResetInstruction";
    private static readonly string xmlPasswordResetSpecialInstruction = "PasswordResetSpecialInstruction";
    private static readonly string xmlPasswordResetSpecialInstructionStep = "PasswordResetStep";
    private static readonly string xmlEnablePasswordChangeInstruction = "EnablePasswordChangeInstruction";
    private static readonly string xmlPasswordChangeSpecialInstruction = "PasswordChangeSpecialInstruction";
    private static readonly string xmlEnableEnrollInstruction = "EnableEnrollInstruction";
    private static readonly string xmlEnrollInstruction = "EnrollInstruction";
    private static readonly string xmlEnrollInstructionStep = "EnrollInstructionStep";
    private static readonly string xmlEnableUnlockInstruction = "EnableUnlockInstruction";
    private static readonly string xmlUnlockInstruction = "UnlockInstruction";
    private static readonly string xmlUnlockInstructionStep = "UnlockInstructionStep";
    private static readonly string xmlEnableUserLoginInstruction = "EnableUserLoginInstruction";
    private static readonly string xmlUserLoginInstruction = "UserLoginInstruction";
    private static readonly string xmlEnableHelpDeskLoginInstruction = "EnableHelpDeskLoginInstruction";
    private static readonly string xmlHelpDeskLoginInstruction = "HelpDeskLoginInstruction";
    /// <summary>
    /// The writer and the reader both use this constant, so its text must stay exactly as it is to
    /// match XML already saved.
    /// </summary>
    private static readonly string xmlEnableHelpDesResetInstruction = "EnableHelpDesResetInstruction";
    private static readonly string xmlHelpDeskResetInstruction = "HelpDeskResetInstruction";
    private static readonly string xmlEnableHelpDesUnlockInstruction = "EnableHelpDesUnlockInstruction";
    private static readonly string xmlHelpDeskUnlockInstruction = "HelpDeskUnlockInstruction";
    #endregion  // Static Members

    #region Static Methods
    /// <summary>
    /// A null argument is replaced by a new instance, giving all-empty texts, all-false flags and
    /// each step at a new instance's default, so callers always get a string. Each string field
    /// must be non-null, since the XAttribute constructor throws on a null value.
    /// </summary>
    public static string GetXElementAsStringFromClass(SpecialInstructionSettings settings)
    {
      if (settings == null)
        settings = new SpecialInstructionSettings();

      XElement eltSpInstrSettings = new XElement(rootEltName);
      // Attribute order differs from field order and has no effect on reading, which looks each
      // attribute up by name.
      eltSpInstrSettings.Add(new XAttribute(xmlPasswordChangeSpecialInstruction, settings.PasswordChangeSpecialInstruction));
      eltSpInstrSettings.Add(new XAttribute(xmlEnablePasswordChangeInstruction, settings.EnablePasswordChangeInstruction));
      eltSpInstrSettings.Add(new XAttribute(xmlPasswordResetSpecialInstruction, settings.PasswordResetSpecialInstruction));
      // Booleans are written as lowercase true or false, which bool.Parse accepts on read.
      eltSpInstrSettings.Add(new XAttribute(xmlEnablePwdResetInstruction, settings.EnablePasswordResetInstruction));
      // Step values are written as the enum member name, for example Last, and read back with
      // Enum.Parse.
      eltSpInstrSettings.Add(new XAttribute(xmlPasswordResetSpecialInstructionStep, settings.PasswordResetStep));
      eltSpInstrSettings.Add(new XAttribute(xmlEnableEnrollInstruction, settings.EnableEnrollInstructions));
      eltSpInstrSettings.Add(new XAttribute(xmlEnrollInstruction, settings.EnrollInstruction));
      eltSpInstrSettings.Add(new XAttribute(xmlEnrollInstructionStep, settings.EnrollStep));
      eltSpInstrSettings.Add(new XAttribute(xmlUnlockInstruction, settings.UnlockSpecialInstruction));
      eltSpInstrSettings.Add(new XAttribute(xmlEnableUnlockInstruction, settings.EnableUnlockInstruction));
      eltSpInstrSettings.Add(new XAttribute(xmlUnlockInstructionStep, settings.UnlockStep));
      eltSpInstrSettings.Add(new XAttribute(xmlUserLoginInstruction, settings.EndUserLoginEnrollInstruction));
      eltSpInstrSettings.Add(new XAttribute(xmlEnableUserLoginInstruction, settings.EnableEndUserLoginInstructions));
      eltSpInstrSettings.Add(new XAttribute(xmlHelpDeskLoginInstruction, settings.HelpDeskLoginInstruction));
      eltSpInstrSettings.Add(new XAttribute(xmlEnableHelpDeskLoginInstruction, settings.EnableHelpDeskLoginInstructions));
      eltSpInstrSettings.Add(new XAttribute(xmlEnableHelpDesResetInstruction, settings.EnableHelpDeskResetInstructions));
      eltSpInstrSettings.Add(new XAttribute(xmlHelpDeskResetInstruction, settings.HelpDeskResetInstruction));
      eltSpInstrSettings.Add(new XAttribute(xmlHelpDeskUnlockInstruction, settings.HelpDeskUnlockInstruction));
      eltSpInstrSettings.Add(new XAttribute(xmlEnableHelpDesUnlockInstruction, settings.EnableHelpDeskUnlockInstructions));
      
      // The text is a lone element with no XML declaration, the form XElement.Parse takes on read.
      return eltSpInstrSettings.ToString();
    }

    /// <summary>
    /// Parses the element and maps each attribute to its field. A missing attribute is replaced by
    /// a temporary XAttribute holding the default, so its Value yields false, an empty string or
    /// Last. Nothing is caught: null or malformed XML makes XElement.Parse throw, a flag other than
    /// true or false in any letter case makes bool.Parse throw FormatException, and an unknown step
    /// name makes Enum.Parse throw ArgumentException. For example, an element holding only
    /// EnableUnlockInstruction set to true yields that flag true, every other flag false, every
    /// text empty and all three steps Last.
    /// </summary>
    public static SpecialInstructionSettings GetClassFromXmlString(string xEltString)
    {
      XElement eltSpInstrSettings = XElement.Parse(xEltString);
      SpecialInstructionSettings settings =
        new SpecialInstructionSettings()
        {
          EnableEnrollInstructions = bool.Parse((eltSpInstrSettings.Attribute(xmlEnableEnrollInstruction) ?? new XAttribute(xmlEnableEnrollInstruction, false)).Value),
          EnrollInstruction = (eltSpInstrSettings.Attribute(xmlEnrollInstruction) ?? new XAttribute(xmlEnrollInstruction, string.Empty)).Value,
          EnrollStep =  (SpecialInstructionStep)Enum.Parse(typeof(SpecialInstructionStep),
            (eltSpInstrSettings.Attribute(xmlEnrollInstructionStep) ?? new XAttribute(xmlEnrollInstructionStep, SpecialInstructionStep.Last)).Value, true),
          PasswordChangeSpecialInstruction = (eltSpInstrSettings.Attribute(xmlPasswordChangeSpecialInstruction) ?? new XAttribute(xmlPasswordChangeSpecialInstruction, string.Empty)).Value,
          EnablePasswordChangeInstruction = bool.Parse((eltSpInstrSettings.Attribute(xmlEnablePasswordChangeInstruction) ?? new XAttribute(xmlEnablePasswordChangeInstruction, false)).Value),
          EnablePasswordResetInstruction = bool.Parse((eltSpInstrSettings.Attribute(xmlEnablePwdResetInstruction) ?? new XAttribute(xmlEnablePwdResetInstruction, false)).Value),
          PasswordResetSpecialInstruction = (eltSpInstrSettings.Attribute(xmlPasswordResetSpecialInstruction) ?? new XAttribute(xmlPasswordResetSpecialInstruction, string.Empty)).Value,
          PasswordResetStep = (SpecialInstructionStep)Enum.Parse(typeof(SpecialInstructionStep),
            (eltSpInstrSettings.Attribute(xmlPasswordResetSpecialInstructionStep) ?? new XAttribute(xmlPasswordResetSpecialInstructionStep, SpecialInstructionStep.Last)).Value, true),
          EnableUnlockInstruction = bool.Parse((eltSpInstrSettings.Attribute(xmlEnableUnlockInstruction) ?? new XAttribute(xmlEnableUnlockInstruction, false)).Value),
          UnlockSpecialInstruction = (eltSpInstrSettings.Attribute(xmlUnlockInstruction) ?? new XAttribute(xmlUnlockInstruction, string.Empty)).Value,
          UnlockStep = (SpecialInstructionStep)Enum.Parse(typeof(SpecialInstructionStep),
          (eltSpInstrSettings.Attribute(xmlUnlockInstructionStep) ?? new XAttribute(xmlUnlockInstructionStep, SpecialInstructionStep.Last)).Value, true),
          EndUserLoginEnrollInstruction = (eltSpInstrSettings.Attribute(xmlUserLoginInstruction) ?? new XAttribute(xmlUserLoginInstruction, string.Empty)).Value,
          EnableEndUserLoginInstructions = bool.Parse((eltSpInstrSettings.Attribute(xmlEnableUserLoginInstruction) ?? new XAttribute(xmlEnableUserLoginInstruction, false)).Value),
          HelpDeskLoginInstruction = (eltSpInstrSettings.Attribute(xmlHelpDeskLoginInstruction) ?? new XAttribute(xmlHelpDeskLoginInstruction, string.Empty)).Value,
          EnableHelpDeskLoginInstructions = bool.Parse((eltSpInstrSettings.Attribute(xmlEnableHelpDeskLoginInstruction) ?? new XAttribute(xmlEnableHelpDeskLoginInstruction, false)).Value),
          HelpDeskResetInstruction = (eltSpInstrSettings.Attribute(xmlHelpDeskResetInstruction) ?? new XAttribute(xmlHelpDeskResetInstruction, string.Empty)).Value,
          EnableHelpDeskResetInstructions = bool.Parse((eltSpInstrSettings.Attribute(xmlEnableHelpDesResetInstruction) ?? new XAttribute(xmlEnableHelpDesResetInstruction, false)).Value),
          HelpDeskUnlockInstruction = (eltSpInstrSettings.Attribute(xmlHelpDeskUnlockInstruction) ?? new XAttribute(xmlHelpDeskUnlockInstruction, string.Empty)).Value,
          EnableHelpDeskUnlockInstructions = bool.Parse((eltSpInstrSettings.Attribute(xmlEnableHelpDesUnlockInstruction) ?? new XAttribute(xmlEnableHelpDesUnlockInstruction, false)).Value),
        };
      return settings;
    }

    #endregion  // Static Methods

    /// <summary>
    /// The two static methods read and write these public fields directly. Every string starts as
    /// string.Empty so that a default instance serializes without error.
    /// </summary>
    public bool EnablePasswordResetInstruction;
    public string PasswordResetSpecialInstruction = string.Empty;
    /// <summary>
    /// A new instance holds the enum's zero value here, as do UnlockStep and EnrollStep. Reading
    /// XML that lacks the attribute gives Last instead, so the two agree only if Last is that zero
    /// value.
    /// </summary>
    public SpecialInstructionStep PasswordResetStep;

    public bool EnablePasswordChangeInstruction;
    public string PasswordChangeSpecialInstruction = string.Empty;

    public bool EnableUnlockInstruction;
    public string UnlockSpecialInstruction = string.Empty;
    public SpecialInstructionStep UnlockStep;
  
    public bool EnableEnrollInstructions;
    public string EnrollInstruction = string.Empty;
    public SpecialInstructionStep EnrollStep;

    public bool EnableEndUserLoginInstructions;
    /// <summary>
    /// Serialized under the UserLoginInstruction attribute, paired with
    /// EnableEndUserLoginInstructions.
    /// </summary>
    public string EndUserLoginEnrollInstruction = string.Empty;

    public bool EnableHelpDeskLoginInstructions;
    public string HelpDeskLoginInstruction = string.Empty;
    public bool EnableHelpDeskResetInstructions;
    public string HelpDeskResetInstruction = string.Empty;
    public bool EnableHelpDeskUnlockInstructions;
    public string HelpDeskUnlockInstruction = string.Empty;
  }
}
