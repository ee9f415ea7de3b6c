/*
 * Saves three lists of excluded directory names as one XML element. Its OUs, Groups and Users
 * attributes each hold one list joined with semicolons, and the lists are rebuilt by splitting
 * those attributes. Both methods log entry and exit through Tracer only when
 * Constants.isDebugEnabled is set.
 */
#define TRACE
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using ElreVan.Utilities;

namespace UserPasswordSelfServiceCommon
{
  public class ExcludedObjects
  {
    #region Static Methods
    private static readonly string excludedObjectsTitle = @"ExcludedObjects";
    private static readonly string ou = @"OUs";
    private static readonly string group = @"Groups";
    private static readonly string user = @"Users";

    /// <summary>
    /// Returns an empty string, not an element, for a null argument. The three lists must be
    /// non-null, or ToArray throws.
    /// </summary>
    public static string GetXElementFromClass(ExcludedObjects excludedObjects)
    {
      if (Constants.isDebugEnabled)
        Tracer.LogEntrace();
      string xmlString = string.Empty;
      if (excludedObjects != null)
      {
        XElement eltExcludedObjects = new XElement(excludedObjectsTitle);

        eltExcludedObjects.Add(new XAttribute(ou, string.Join(@";", excludedObjects.ous.ToArray())));
        eltExcludedObjects.Add(new XAttribute(group, string.Join(@";", excludedObjects.groups.ToArray())));
        eltExcludedObjects.Add(new XAttribute(user, string.Join(@";", excludedObjects.users.ToArray())));

        xmlString = eltExcludedObjects.ToString();
      }
      if (Constants.isDebugEnabled)
        Tracer.LogExit();

      return xmlString;
    }

    /// <summary>
    /// Every failure, such as null or malformed XML or a missing attribute whose Value cannot be
    /// read, is caught and logged, and the partly filled instance is returned. For example, with
    /// Groups missing, ous is filled while groups and users stay empty.
    /// </summary>
    public static ExcludedObjects GetClassFromXElement(string xml)
    {
      if (Constants.isDebugEnabled)
        Tracer.LogEntrace();
      
      ExcludedObjects excludedObjects = new ExcludedObjects();
      try
      {
        XElement xEltRoot = XElement.Parse(xml);
        // Splitting keeps empty entries. An attribute written from an empty list reads back as a
        // list holding one empty string, and a name containing a semicolon comes back as two
        // entries.
        excludedObjects.ous = xEltRoot.Attribute(ou).Value.Split(new char[] { ';' }).ToList();
        excludedObjects.groups = xEltRoot.Attribute(group).Value.Split(new char[] { ';' }).ToList();
        excludedObjects.users = xEltRoot.Attribute(user).Value.Split(new char[] { ';' }).ToList();
      }
      catch (Exception ex)
      {
        if (Constants.isDebugEnabled)
          Tracer.LogException(ex);
      }
      if (Constants.isDebugEnabled)
        Tracer.LogExit();
      return excludedObjects;
    }
    #endregion // Static Methods

    #region Members & Constructors
    public List<string> ous = new List<string>();
    public List<string> groups = new List<string>();
    public List<string> users = new List<string>();
    #endregion  // Members & Constructors
  }
}
