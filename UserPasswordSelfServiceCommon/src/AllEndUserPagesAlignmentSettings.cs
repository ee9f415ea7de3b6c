/*
 * Reads, writes and builds the per-page layout settings for the end-user pages, each page being a
 * grid of rows and columns with sections placed at cell ranges. GetClass turns each child element
 * of an XML file in a given directory into a SelfServiceEndUserPageAlignSettings object and stores
 * it in dicPageSettings under its pageName. SavePageAligmentSettings does the reverse, writing one
 * child element per dictionary entry under a root named by titleName. GetDefaultSettings builds
 * six page layouts in code and saves them next to the executing assembly before returning them.
 * The static section-name lists are built once, on first read, and then shared by every caller.
 */
namespace UserPasswordSelfServiceCommon
{
    using ElreVan.Utilities;
    using System.Collections.Generic;
    using System.IO;
    using System.Reflection;
    using System.Resources;
    using System.Runtime.CompilerServices;
    using System.Xml.Linq;

    /// <summary>
    /// Holds the layouts of all end-user pages in one dictionary, with static helpers that load,
    /// save and create defaults for it.
    /// </summary>
    public class AllEndUserPagesAlignmentSettings
    {
        /// <summary>
        /// One layout per page, keyed by AvailablePages. Both GetClass and GetDefaultSettings use
        /// the layout's own pageName as the key, so key and value agree. Save writes only the
        /// values, and the key is rebuilt from pageName on the next load.
        /// </summary>
        public Dictionary<AvailablePages, SelfServiceEndUserPageAlignSettings> dicPageSettings;
        /// <summary>
        /// These four caches stay null until their property getter first runs. After that the
        /// getter returns the same list instance every time, so a change a caller makes to it is
        /// seen by all later callers.
        /// </summary>
        private static List<string> logInPageSections = null;
        private static List<string> masterPageSections = null;
        private static List<string> resetPasswordSections = null;
        private static List<string> unlockAccountSections = null;
        /// <summary>
        /// Name of the root element written by SavePageAligmentSettings. It is computed once when
        /// the type is first used. The XElement constructor turns it into an XName, which throws if
        /// the value is not a valid XML name.
        /// </summary>
        private static readonly string titleName = aQSS7fFi4R2sm6MPls.rmoCFk73NInM98RqPB.HBd7lfG1g(33986);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public AllEndUserPagesAlignmentSettings()
        {
            // Starts with an empty dictionary, so a new instance holds no pages until entries are
            // added.
            this.dicPageSettings = new Dictionary<AvailablePages, SelfServiceEndUserPageAlignSettings>();
        }

        /// <summary>
        /// Loads the layouts from the settings file in webServiceInstallPath. It returns null when
        /// the directory does not exist. When the directory exists but the file does not, it
        /// returns an instance with an empty dictionary. Otherwise every child of the file's root
        /// becomes one entry.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static AllEndUserPagesAlignmentSettings GetClass(string webServiceInstallPath)
        {
            // Every Tracer call in this class is guarded by Constants.isDebugEnabled, so none of
            // them run when it is off.
            if (Constants.isDebugEnabled)
            {
                Tracer.LogEntrace(new object[] { webServiceInstallPath });
            }
            // Stays null unless the directory check below passes, which is what lets callers tell
            // a missing directory apart from a missing file.
            AllEndUserPagesAlignmentSettings settings = null;
            if (Directory.Exists(webServiceInstallPath))
            {
                // Created before the file check so that a missing file still gives a usable, empty
                // instance rather than null.
                settings = new AllEndUserPagesAlignmentSettings();
                // The file name comes from Constants.PageAlignmentSettingsXml, the same name
                // SavePageAligmentSettings writes to, so a save followed by a load with the same
                // directory reads the file just written.
                string path = Path.Combine(webServiceInstallPath, Constants.PageAlignmentSettingsXml);
                if (Constants.isDebugEnabled)
                {
                    Tracer.Log(path, new object[0]);
                }
                if (File.Exists(path))
                {
                    // XElement.Load throws on unreadable or malformed XML, and nothing here
                    // catches it, so the exception reaches the caller and no partial result is
                    // returned.
                    XElement source = XElement.Load(path);
                    if (Constants.isDebugEnabled)
                    {
                        Tracer.Log(source.ToString(), new object[0]);
                    }
                    // Only direct children of the root are read, one per page. For example, a root
                    // with a LogIn element and an Enroll element gives a dictionary with those two
                    // keys. Deeper elements are left for GetClassFromXElement to handle.
                    foreach (XElement pageElement in source.Elements())
                    {
                        // Each child is passed on as its XML text rather than as an XElement,
                        // because GetClassFromXElement takes a string. This mirrors the save side,
                        // where GetXElementFromClass returns a string that is parsed back.
                        SelfServiceEndUserPageAlignSettings classFromXElement = SelfServiceEndUserPageAlignSettings.GetClassFromXElement(pageElement.ToString());
                        // Dictionary.Add throws ArgumentException if two children yield the same
                        // pageName, so such a file makes the whole load fail rather than keeping
                        // one of them.
                        settings.dicPageSettings.Add(classFromXElement.pageName, classFromXElement);
                    }
                }
                else if (Constants.isDebugEnabled)
                {
                    // Reached only when the directory exists but the file does not. The caller
                    // still receives the empty instance created above.
                    Tracer.Log(aQSS7fFi4R2sm6MPls.rmoCFk73NInM98RqPB.HBd7lfG1g(32424), new object[] { path });
                }
            }
            if (Constants.isDebugEnabled)
            {
                Tracer.LogExit(new object[0]);
            }
            return settings;
        }

        /// <summary>
        /// Writes every page layout in pagesAlignmentSettings to the settings file in
        /// webServiceInstallPath, replacing its contents. A null settings object or a missing
        /// directory writes nothing and raises no error. The XML is built before the directory is
        /// checked, so serialisation errors surface even when the directory is absent.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SavePageAligmentSettings(AllEndUserPagesAlignmentSettings pagesAlignmentSettings, string webServiceInstallPath)
        {
            if (Constants.isDebugEnabled)
            {
                Tracer.LogEntrace(new object[] { webServiceInstallPath });
            }
            // A null argument skips both building and writing, leaving any existing file
            // untouched.
            if (pagesAlignmentSettings != null)
            {
                // The root gets the same name on every save. GetClass never checks the root's name
                // and reads only its children, so the name does not affect loading.
                XElement root = new XElement(titleName);
                foreach (KeyValuePair<AvailablePages, SelfServiceEndUserPageAlignSettings> pair in pagesAlignmentSettings.dicPageSettings)
                {
                    // Only the value is serialised, and the dictionary key is dropped.
                    // XElement.Parse throws if GetXElementFromClass returns text that is not a
                    // single well-formed element, and that stops the save before anything is
                    // written.
                    root.Add(XElement.Parse(SelfServiceEndUserPageAlignSettings.GetXElementFromClass(pair.Value)));
                }
                if (Constants.isDebugEnabled)
                {
                    Tracer.Log(root.ToString(), new object[0]);
                }
                // Without this check Save would throw for a missing directory. With it, the call
                // silently writes nothing, so callers get no signal that the file was not created.
                if (Directory.Exists(webServiceInstallPath))
                {
                    string path = Path.Combine(webServiceInstallPath, Constants.PageAlignmentSettingsXml);
                    if (Constants.isDebugEnabled)
                    {
                        Tracer.Log(path, new object[0]);
                    }
                    // XElement.Save creates the file or overwrites an existing one completely, so
                    // pages absent from the dictionary disappear from the file.
                    root.Save(path);
                }
            }
            else if (Constants.isDebugEnabled)
            {
                // Reached only when pagesAlignmentSettings is null. Nothing is written in that
                // case.
                Tracer.Log(aQSS7fFi4R2sm6MPls.rmoCFk73NInM98RqPB.HBd7lfG1g(32468), new object[0]);
            }
            if (Constants.isDebugEnabled)
            {
                Tracer.LogExit(new object[0]);
            }
        }

        /// <summary>
        /// Builds the built-in layouts for six pages and returns them. As a side effect it saves
        /// them to the settings file in the directory of the executing assembly, replacing whatever
        /// file is there. Every grid is 3 columns wide. Row and column values start at 1, and a
        /// section covers the cells from its starting to its end row and column inclusive.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static AllEndUserPagesAlignmentSettings GetDefaultSettings()
        {
            AllEndUserPagesAlignmentSettings all = new AllEndUserPagesAlignmentSettings();
            SelfServiceEndUserPageAlignSettings logInPage = new SelfServiceEndUserPageAlignSettings();
            // The title and alignment values come from calls to
            // aQSS7fFi4R2sm6MPls.rmoCFk73NInM98RqPB.HBd7lfG1g, each with its own argument, and are
            // used as returned.
            logInPage.title = aQSS7fFi4R2sm6MPls.rmoCFk73NInM98RqPB.HBd7lfG1g(32498);
            logInPage.pageName = AvailablePages.LogIn;
            // LogIn is the only page with 4 rows rather than 6. Its sections use only rows 2 and
            // 3, so rows 1 and 4 hold nothing.
            logInPage.totalColumns = 3;
            logInPage.totalRows = 4;
            // A single-cell section: row 3 to 3 and column 2 to 2 is the middle cell of the
            // 3-column grid, just below the logo.
            PageSectionPositionSettings logInContent = new PageSectionPositionSettings();
            logInContent.pageSection = PageSections.Content;
            logInContent.startingRow = 3;
            logInContent.endRow = 3;
            logInContent.startingColumn = 2;
            logInContent.endColumn = 2;
            logInContent.verticalAlign = aQSS7fFi4R2sm6MPls.rmoCFk73NInM98RqPB.HBd7lfG1g(32578);
            logInContent.horizontalAlign = aQSS7fFi4R2sm6MPls.rmoCFk73NInM98RqPB.HBd7lfG1g(32594);
            logInPage.avilableSections.Add(logInContent);
            // The logo sits at row 2, column 2, directly above the content cell.
            PageSectionPositionSettings logInLogo = new PageSectionPositionSettings();
            logInLogo.pageSection = PageSections.Logo;
            logInLogo.startingRow = 2;
            logInLogo.endRow = 2;
            logInLogo.startingColumn = 2;
            logInLogo.endColumn = 2;
            logInLogo.verticalAlign = aQSS7fFi4R2sm6MPls.rmoCFk73NInM98RqPB.HBd7lfG1g(32606);
            logInLogo.horizontalAlign = aQSS7fFi4R2sm6MPls.rmoCFk73NInM98RqPB.HBd7lfG1g(32622);
            logInPage.avilableSections.Add(logInLogo);
            // The title is set on row 2, column 3, to the right of the logo. Its endColumn is
            // assigned after the alignments, which changes nothing, since each field is set
            // independently.
            PageSectionPositionSettings logInTitle = new PageSectionPositionSettings();
            logInTitle.pageSection = PageSections.Title;
            logInTitle.startingRow = 2;
            logInTitle.endRow = 2;
            logInTitle.startingColumn = 3;
            logInTitle.verticalAlign = aQSS7fFi4R2sm6MPls.rmoCFk73NInM98RqPB.HBd7lfG1g(32634);
            logInTitle.horizontalAlign = aQSS7fFi4R2sm6MPls.rmoCFk73NInM98RqPB.HBd7lfG1g(32650);
            logInTitle.endColumn = 3;
            logInPage.avilableSections.Add(logInTitle);
            // Enroll uses a 6-row by 3-column grid. The rows run: row 1 with a top-right LogOut
            // cell, row 2 with LogOut, logo and title across columns 1 to 3, row 3 with a
            // navigation strip, and content at row 5. Rows 4 and 6 hold nothing.
            SelfServiceEndUserPageAlignSettings enrollPage = new SelfServiceEndUserPageAlignSettings();
            enrollPage.title = aQSS7fFi4R2sm6MPls.rmoCFk73NInM98RqPB.HBd7lfG1g(32662);
            enrollPage.pageName = AvailablePages.Enroll;
            enrollPage.totalColumns = 3;
            enrollPage.totalRows = 6;
            // This LogOut cell is at row 1, column 3, the top-right corner. Another LogOut section
            // for the same page follows at row 2, column 1.
            PageSectionPositionSettings enrollTopLogOut = new PageSectionPositionSettings();
            enrollTopLogOut.pageSection = PageSections.LogOut;
            enrollTopLogOut.startingRow = 1;
            enrollTopLogOut.endRow = 1;
            enrollTopLogOut.startingColumn = 3;
            enrollTopLogOut.verticalAlign = aQSS7fFi4R2sm6MPls.rmoCFk73NInM98RqPB.HBd7lfG1g(32744);
            enrollTopLogOut.horizontalAlign = aQSS7fFi4R2sm6MPls.rmoCFk73NInM98RqPB.HBd7lfG1g(32760);
            enrollTopLogOut.endColumn = 3;
            enrollPage.avilableSections.Add(enrollTopLogOut);
            PageSectionPositionSettings enrollLogo = new PageSectionPositionSettings();
            enrollLogo.pageSection = PageSections.Logo;
            enrollLogo.startingRow = 2;
            enrollLogo.endRow = 2;
            enrollLogo.startingColumn = 2;
            enrollLogo.endColumn = 2;
            enrollLogo.verticalAlign = aQSS7fFi4R2sm6MPls.rmoCFk73NInM98RqPB.HBd7lfG1g(32774);
            enrollLogo.horizontalAlign = aQSS7fFi4R2sm6MPls.rmoCFk73NInM98RqPB.HBd7lfG1g(32790);
            enrollPage.avilableSections.Add(enrollLogo);
            PageSectionPositionSettings enrollTitle = new PageSectionPositionSettings();
            enrollTitle.pageSection = PageSections.Title;
            enrollTitle.startingRow = 2;
            enrollTitle.endRow = 2;
            enrollTitle.startingColumn = 3;
            enrollTitle.verticalAlign = aQSS7fFi4R2sm6MPls.rmoCFk73NInM98RqPB.HBd7lfG1g(32802);
            enrollTitle.horizontalAlign = aQSS7fFi4R2sm6MPls.rmoCFk73NInM98RqPB.HBd7lfG1g(32818);
            enrollTitle.endColumn = 3;
            enrollPage.avilableSections.Add(enrollTitle);
            // The second LogOut section of Enroll sits at row 2, column 1, so row 2 is filled left
            // to right by LogOut, Logo and Title.
            PageSectionPositionSettings enrollLogOut = new PageSectionPositionSettings();
            enrollLogOut.pageSection = PageSections.LogOut;
            enrollLogOut.startingRow = 2;
            enrollLogOut.endRow = 2;
            enrollLogOut.startingColumn = 1;
            enrollLogOut.verticalAlign = aQSS7fFi4R2sm6MPls.rmoCFk73NInM98RqPB.HBd7lfG1g(32830);
            enrollLogOut.horizontalAlign = aQSS7fFi4R2sm6MPls.rmoCFk73NInM98RqPB.HBd7lfG1g(32846);
            enrollLogOut.endColumn = 1;
            enrollPage.avilableSections.Add(enrollLogOut);
            // The navigation strip spans columns 1 to 3, the full width of the grid, on row 3
            // only.
            PageSectionPositionSettings enrollNavigation = new PageSectionPositionSettings();
            enrollNavigation.pageSection = PageSections.NavigationStrip;
            enrollNavigation.startingRow = 3;
            enrollNavigation.endRow = 3;
            enrollNavigation.startingColumn = 1;
            enrollNavigation.verticalAlign = aQSS7fFi4R2sm6MPls.rmoCFk73NInM98RqPB.HBd7lfG1g(32858);
            enrollNavigation.horizontalAlign = aQSS7fFi4R2sm6MPls.rmoCFk73NInM98RqPB.HBd7lfG1g(32874);
            enrollNavigation.endColumn = 3;
            enrollPage.avilableSections.Add(enrollNavigation);
            // Content occupies the single middle cell of row 5, leaving row 4 empty between it and
            // the navigation strip.
            PageSectionPositionSettings enrollContent = new PageSectionPositionSettings();
            enrollContent.pageSection = PageSections.Content;
            enrollContent.startingRow = 5;
            enrollContent.endRow = 5;
            enrollContent.startingColumn = 2;
            enrollContent.endColumn = 2;
            enrollContent.verticalAlign = aQSS7fFi4R2sm6MPls.rmoCFk73NInM98RqPB.HBd7lfG1g(32886);
            enrollContent.horizontalAlign = aQSS7fFi4R2sm6MPls.rmoCFk73NInM98RqPB.HBd7lfG1g(32902);
            enrollPage.avilableSections.Add(enrollContent);
            // SelfUpdate repeats the Enroll grid cell for cell, except that row 1, column 3 holds
            // a Search section instead of LogOut.
            SelfServiceEndUserPageAlignSettings selfUpdatePage = new SelfServiceEndUserPageAlignSettings();
            selfUpdatePage.title = aQSS7fFi4R2sm6MPls.rmoCFk73NInM98RqPB.HBd7lfG1g(32918);
            selfUpdatePage.pageName = AvailablePages.SelfUpdate;
            selfUpdatePage.totalColumns = 3;
            selfUpdatePage.totalRows = 6;
            // The Search section takes the top-right cell, row 1 and column 3, that LogOut takes
            // on Enroll.
            PageSectionPositionSettings selfUpdateSearch = new PageSectionPositionSettings();
            selfUpdateSearch.pageSection = PageSections.Search;
            selfUpdateSearch.startingRow = 1;
            selfUpdateSearch.endRow = 1;
            selfUpdateSearch.startingColumn = 3;
            selfUpdateSearch.verticalAlign = aQSS7fFi4R2sm6MPls.rmoCFk73NInM98RqPB.HBd7lfG1g(33000);
            selfUpdateSearch.horizontalAlign = aQSS7fFi4R2sm6MPls.rmoCFk73NInM98RqPB.HBd7lfG1g(33016);
            selfUpdateSearch.endColumn = 3;
            selfUpdatePage.avilableSections.Add(selfUpdateSearch);
            PageSectionPositionSettings selfUpdateLogo = new PageSectionPositionSettings();
            selfUpdateLogo.pageSection = PageSections.Logo;
            selfUpdateLogo.startingRow = 2;
            selfUpdateLogo.endRow = 2;
            selfUpdateLogo.startingColumn = 2;
            selfUpdateLogo.endColumn = 2;
            selfUpdateLogo.verticalAlign = aQSS7fFi4R2sm6MPls.rmoCFk73NInM98RqPB.HBd7lfG1g(33030);
            selfUpdateLogo.horizontalAlign = aQSS7fFi4R2sm6MPls.rmoCFk73NInM98RqPB.HBd7lfG1g(33046);
            selfUpdatePage.avilableSections.Add(selfUpdateLogo);
            PageSectionPositionSettings selfUpdateTitle = new PageSectionPositionSettings();
            selfUpdateTitle.pageSection = PageSections.Title;
            selfUpdateTitle.startingRow = 2;
            selfUpdateTitle.endRow = 2;
            selfUpdateTitle.startingColumn = 3;
            selfUpdateTitle.verticalAlign = aQSS7fFi4R2sm6MPls.rmoCFk73NInM98RqPB.HBd7lfG1g(33058);
            selfUpdateTitle.horizontalAlign = aQSS7fFi4R2sm6MPls.rmoCFk73NInM98RqPB.HBd7lfG1g(33074);
            selfUpdateTitle.endColumn = 3;
            selfUpdatePage.avilableSections.Add(selfUpdateTitle);
            PageSectionPositionSettings selfUpdateLogOut = new PageSectionPositionSettings();
            selfUpdateLogOut.pageSection = PageSections.LogOut;
            selfUpdateLogOut.startingRow = 2;
            selfUpdateLogOut.endRow = 2;
            selfUpdateLogOut.startingColumn = 1;
            selfUpdateLogOut.verticalAlign = aQSS7fFi4R2sm6MPls.rmoCFk73NInM98RqPB.HBd7lfG1g(33086);
            selfUpdateLogOut.horizontalAlign = aQSS7fFi4R2sm6MPls.rmoCFk73NInM98RqPB.HBd7lfG1g(33102);
            selfUpdateLogOut.endColumn = 1;
            selfUpdatePage.avilableSections.Add(selfUpdateLogOut);
            PageSectionPositionSettings selfUpdateNavigation = new PageSectionPositionSettings();
            selfUpdateNavigation.pageSection = PageSections.NavigationStrip;
            selfUpdateNavigation.startingRow = 3;
            selfUpdateNavigation.endRow = 3;
            selfUpdateNavigation.startingColumn = 1;
            selfUpdateNavigation.verticalAlign = aQSS7fFi4R2sm6MPls.rmoCFk73NInM98RqPB.HBd7lfG1g(33114);
            selfUpdateNavigation.horizontalAlign = aQSS7fFi4R2sm6MPls.rmoCFk73NInM98RqPB.HBd7lfG1g(33130);
            selfUpdateNavigation.endColumn = 3;
            selfUpdatePage.avilableSections.Add(selfUpdateNavigation);
            PageSectionPositionSettings selfUpdateContent = new PageSectionPositionSettings();
            selfUpdateContent.pageSection = PageSections.Content;
            selfUpdateContent.startingRow = 5;
            selfUpdateContent.endRow = 5;
            selfUpdateContent.startingColumn = 2;
            selfUpdateContent.endColumn = 2;
            selfUpdateContent.verticalAlign = aQSS7fFi4R2sm6MPls.rmoCFk73NInM98RqPB.HBd7lfG1g(33142);
            selfUpdateContent.horizontalAlign = aQSS7fFi4R2sm6MPls.rmoCFk73NInM98RqPB.HBd7lfG1g(33158);
            selfUpdatePage.avilableSections.Add(selfUpdateContent);
            // ChangePassword uses the same placement as SelfUpdate: Search at (1,3), LogOut, Logo
            // and Title on row 2, a full-width navigation strip on row 3, and Content at (5,2).
            SelfServiceEndUserPageAlignSettings changePasswordPage = new SelfServiceEndUserPageAlignSettings();
            changePasswordPage.title = aQSS7fFi4R2sm6MPls.rmoCFk73NInM98RqPB.HBd7lfG1g(33174);
            changePasswordPage.pageName = AvailablePages.ChangePassword;
            changePasswordPage.totalColumns = 3;
            changePasswordPage.totalRows = 6;
            PageSectionPositionSettings changePasswordSearch = new PageSectionPositionSettings();
            changePasswordSearch.pageSection = PageSections.Search;
            changePasswordSearch.startingRow = 1;
            changePasswordSearch.endRow = 1;
            changePasswordSearch.startingColumn = 3;
            changePasswordSearch.verticalAlign = aQSS7fFi4R2sm6MPls.rmoCFk73NInM98RqPB.HBd7lfG1g(33256);
            changePasswordSearch.horizontalAlign = aQSS7fFi4R2sm6MPls.rmoCFk73NInM98RqPB.HBd7lfG1g(33272);
            changePasswordSearch.endColumn = 3;
            changePasswordPage.avilableSections.Add(changePasswordSearch);
            PageSectionPositionSettings changePasswordLogo = new PageSectionPositionSettings();
            changePasswordLogo.pageSection = PageSections.Logo;
            changePasswordLogo.startingRow = 2;
            changePasswordLogo.endRow = 2;
            changePasswordLogo.startingColumn = 2;
            changePasswordLogo.endColumn = 2;
            changePasswordLogo.verticalAlign = aQSS7fFi4R2sm6MPls.rmoCFk73NInM98RqPB.HBd7lfG1g(33286);
            changePasswordLogo.horizontalAlign = aQSS7fFi4R2sm6MPls.rmoCFk73NInM98RqPB.HBd7lfG1g(33302);
            changePasswordPage.avilableSections.Add(changePasswordLogo);
            PageSectionPositionSettings changePasswordTitle = new PageSectionPositionSettings();
            changePasswordTitle.pageSection = PageSections.Title;
            changePasswordTitle.startingRow = 2;
            changePasswordTitle.endRow = 2;
            changePasswordTitle.startingColumn = 3;
            changePasswordTitle.verticalAlign = aQSS7fFi4R2sm6MPls.rmoCFk73NInM98RqPB.HBd7lfG1g(33314);
            changePasswordTitle.horizontalAlign = aQSS7fFi4R2sm6MPls.rmoCFk73NInM98RqPB.HBd7lfG1g(33330);
            changePasswordTitle.endColumn = 3;
            changePasswordPage.avilableSections.Add(changePasswordTitle);
            PageSectionPositionSettings changePasswordLogOut = new PageSectionPositionSettings();
            changePasswordLogOut.pageSection = PageSections.LogOut;
            changePasswordLogOut.startingRow = 2;
            changePasswordLogOut.endRow = 2;
            changePasswordLogOut.startingColumn = 1;
            changePasswordLogOut.verticalAlign = aQSS7fFi4R2sm6MPls.rmoCFk73NInM98RqPB.HBd7lfG1g(33342);
            changePasswordLogOut.horizontalAlign = aQSS7fFi4R2sm6MPls.rmoCFk73NInM98RqPB.HBd7lfG1g(33358);
            changePasswordLogOut.endColumn = 1;
            changePasswordPage.avilableSections.Add(changePasswordLogOut);
            PageSectionPositionSettings changePasswordNavigation = new PageSectionPositionSettings();
            changePasswordNavigation.pageSection = PageSections.NavigationStrip;
            changePasswordNavigation.startingRow = 3;
            changePasswordNavigation.endRow = 3;
            changePasswordNavigation.startingColumn = 1;
            changePasswordNavigation.verticalAlign = aQSS7fFi4R2sm6MPls.rmoCFk73NInM98RqPB.HBd7lfG1g(33370);
            changePasswordNavigation.horizontalAlign = aQSS7fFi4R2sm6MPls.rmoCFk73NInM98RqPB.HBd7lfG1g(33386);
            changePasswordNavigation.endColumn = 3;
            changePasswordPage.avilableSections.Add(changePasswordNavigation);
            PageSectionPositionSettings changePasswordContent = new PageSectionPositionSettings();
            changePasswordContent.pageSection = PageSections.Content;
            changePasswordContent.startingRow = 5;
            changePasswordContent.endRow = 5;
            changePasswordContent.startingColumn = 2;
            changePasswordContent.endColumn = 2;
            changePasswordContent.verticalAlign = aQSS7fFi4R2sm6MPls.rmoCFk73NInM98RqPB.HBd7lfG1g(33398);
            changePasswordContent.horizontalAlign = aQSS7fFi4R2sm6MPls.rmoCFk73NInM98RqPB.HBd7lfG1g(33414);
            changePasswordPage.avilableSections.Add(changePasswordContent);
            // ResetPassword keeps the SelfUpdate placement but puts a LanguageBar on row 3 where
            // the other pages have a navigation strip.
            SelfServiceEndUserPageAlignSettings resetPasswordPage = new SelfServiceEndUserPageAlignSettings();
            resetPasswordPage.title = aQSS7fFi4R2sm6MPls.rmoCFk73NInM98RqPB.HBd7lfG1g(33430);
            resetPasswordPage.pageName = AvailablePages.ResetPassword;
            resetPasswordPage.totalColumns = 3;
            resetPasswordPage.totalRows = 6;
            PageSectionPositionSettings resetPasswordSearch = new PageSectionPositionSettings();
            resetPasswordSearch.pageSection = PageSections.Search;
            resetPasswordSearch.startingRow = 1;
            resetPasswordSearch.endRow = 1;
            resetPasswordSearch.startingColumn = 3;
            resetPasswordSearch.verticalAlign = aQSS7fFi4R2sm6MPls.rmoCFk73NInM98RqPB.HBd7lfG1g(33534);
            resetPasswordSearch.horizontalAlign = aQSS7fFi4R2sm6MPls.rmoCFk73NInM98RqPB.HBd7lfG1g(33550);
            resetPasswordSearch.endColumn = 3;
            resetPasswordPage.avilableSections.Add(resetPasswordSearch);
            PageSectionPositionSettings resetPasswordLogo = new PageSectionPositionSettings();
            resetPasswordLogo.pageSection = PageSections.Logo;
            resetPasswordLogo.startingRow = 2;
            resetPasswordLogo.endRow = 2;
            resetPasswordLogo.startingColumn = 2;
            resetPasswordLogo.endColumn = 2;
            resetPasswordLogo.verticalAlign = aQSS7fFi4R2sm6MPls.rmoCFk73NInM98RqPB.HBd7lfG1g(33564);
            resetPasswordLogo.horizontalAlign = aQSS7fFi4R2sm6MPls.rmoCFk73NInM98RqPB.HBd7lfG1g(33580);
            resetPasswordPage.avilableSections.Add(resetPasswordLogo);
            PageSectionPositionSettings resetPasswordTitle = new PageSectionPositionSettings();
            resetPasswordTitle.pageSection = PageSections.Title;
            resetPasswordTitle.startingRow = 2;
            resetPasswordTitle.endRow = 2;
            resetPasswordTitle.startingColumn = 3;
            resetPasswordTitle.verticalAlign = aQSS7fFi4R2sm6MPls.rmoCFk73NInM98RqPB.HBd7lfG1g(33592);
            resetPasswordTitle.horizontalAlign = aQSS7fFi4R2sm6MPls.rmoCFk73NInM98RqPB.HBd7lfG1g(33608);
            resetPasswordTitle.endColumn = 3;
            resetPasswordPage.avilableSections.Add(resetPasswordTitle);
            PageSectionPositionSettings resetPasswordLogOut = new PageSectionPositionSettings();
            resetPasswordLogOut.pageSection = PageSections.LogOut;
            resetPasswordLogOut.startingRow = 2;
            resetPasswordLogOut.endRow = 2;
            resetPasswordLogOut.startingColumn = 1;
            resetPasswordLogOut.verticalAlign = aQSS7fFi4R2sm6MPls.rmoCFk73NInM98RqPB.HBd7lfG1g(33620);
            resetPasswordLogOut.horizontalAlign = aQSS7fFi4R2sm6MPls.rmoCFk73NInM98RqPB.HBd7lfG1g(33636);
            resetPasswordLogOut.endColumn = 1;
            resetPasswordPage.avilableSections.Add(resetPasswordLogOut);
            // The LanguageBar spans columns 1 to 3 on row 3, the same cells the navigation strip
            // covers on the Enroll, SelfUpdate and ChangePassword pages.
            PageSectionPositionSettings resetPasswordLanguageBar = new PageSectionPositionSettings();
            resetPasswordLanguageBar.pageSection = PageSections.LanguageBar;
            resetPasswordLanguageBar.startingRow = 3;
            resetPasswordLanguageBar.endRow = 3;
            resetPasswordLanguageBar.startingColumn = 1;
            resetPasswordLanguageBar.verticalAlign = aQSS7fFi4R2sm6MPls.rmoCFk73NInM98RqPB.HBd7lfG1g(33648);
            resetPasswordLanguageBar.horizontalAlign = aQSS7fFi4R2sm6MPls.rmoCFk73NInM98RqPB.HBd7lfG1g(33664);
            resetPasswordLanguageBar.endColumn = 3;
            resetPasswordPage.avilableSections.Add(resetPasswordLanguageBar);
            PageSectionPositionSettings resetPasswordContent = new PageSectionPositionSettings();
            resetPasswordContent.pageSection = PageSections.Content;
            resetPasswordContent.startingRow = 5;
            resetPasswordContent.endRow = 5;
            resetPasswordContent.startingColumn = 2;
            resetPasswordContent.endColumn = 2;
            resetPasswordContent.verticalAlign = aQSS7fFi4R2sm6MPls.rmoCFk73NInM98RqPB.HBd7lfG1g(33676);
            resetPasswordContent.horizontalAlign = aQSS7fFi4R2sm6MPls.rmoCFk73NInM98RqPB.HBd7lfG1g(33692);
            resetPasswordPage.avilableSections.Add(resetPasswordContent);
            // UnlockAccount has the same six sections in the same cells as ResetPassword, with its
            // own title and alignment values.
            SelfServiceEndUserPageAlignSettings unlockAccountPage = new SelfServiceEndUserPageAlignSettings();
            unlockAccountPage.title = aQSS7fFi4R2sm6MPls.rmoCFk73NInM98RqPB.HBd7lfG1g(33708);
            unlockAccountPage.pageName = AvailablePages.UnlockAccount;
            unlockAccountPage.totalColumns = 3;
            unlockAccountPage.totalRows = 6;
            PageSectionPositionSettings unlockAccountSearch = new PageSectionPositionSettings();
            unlockAccountSearch.pageSection = PageSections.Search;
            unlockAccountSearch.startingRow = 1;
            unlockAccountSearch.endRow = 1;
            unlockAccountSearch.startingColumn = 3;
            unlockAccountSearch.verticalAlign = aQSS7fFi4R2sm6MPls.rmoCFk73NInM98RqPB.HBd7lfG1g(33812);
            unlockAccountSearch.horizontalAlign = aQSS7fFi4R2sm6MPls.rmoCFk73NInM98RqPB.HBd7lfG1g(33828);
            unlockAccountSearch.endColumn = 3;
            unlockAccountPage.avilableSections.Add(unlockAccountSearch);
            PageSectionPositionSettings unlockAccountLogo = new PageSectionPositionSettings();
            unlockAccountLogo.pageSection = PageSections.Logo;
            unlockAccountLogo.startingRow = 2;
            unlockAccountLogo.endRow = 2;
            unlockAccountLogo.startingColumn = 2;
            unlockAccountLogo.endColumn = 2;
            unlockAccountLogo.verticalAlign = aQSS7fFi4R2sm6MPls.rmoCFk73NInM98RqPB.HBd7lfG1g(33842);
            unlockAccountLogo.horizontalAlign = aQSS7fFi4R2sm6MPls.rmoCFk73NInM98RqPB.HBd7lfG1g(33858);
            unlockAccountPage.avilableSections.Add(unlockAccountLogo);
            PageSectionPositionSettings unlockAccountTitle = new PageSectionPositionSettings();
            unlockAccountTitle.pageSection = PageSections.Title;
            unlockAccountTitle.startingRow = 2;
            unlockAccountTitle.endRow = 2;
            unlockAccountTitle.startingColumn = 3;
            unlockAccountTitle.verticalAlign = aQSS7fFi4R2sm6MPls.rmoCFk73NInM98RqPB.HBd7lfG1g(33870);
            unlockAccountTitle.horizontalAlign = aQSS7fFi4R2sm6MPls.rmoCFk73NInM98RqPB.HBd7lfG1g(33886);
            unlockAccountTitle.endColumn = 3;
            unlockAccountPage.avilableSections.Add(unlockAccountTitle);
            PageSectionPositionSettings unlockAccountLogOut = new PageSectionPositionSettings();
            unlockAccountLogOut.pageSection = PageSections.LogOut;
            unlockAccountLogOut.startingRow = 2;
            unlockAccountLogOut.endRow = 2;
            unlockAccountLogOut.startingColumn = 1;
            unlockAccountLogOut.verticalAlign = aQSS7fFi4R2sm6MPls.rmoCFk73NInM98RqPB.HBd7lfG1g(33898);
            unlockAccountLogOut.horizontalAlign = aQSS7fFi4R2sm6MPls.rmoCFk73NInM98RqPB.HBd7lfG1g(33914);
            unlockAccountLogOut.endColumn = 1;
            unlockAccountPage.avilableSections.Add(unlockAccountLogOut);
            PageSectionPositionSettings unlockAccountLanguageBar = new PageSectionPositionSettings();
            unlockAccountLanguageBar.pageSection = PageSections.LanguageBar;
            unlockAccountLanguageBar.startingRow = 3;
            unlockAccountLanguageBar.endRow = 3;
            unlockAccountLanguageBar.startingColumn = 1;
            unlockAccountLanguageBar.verticalAlign = aQSS7fFi4R2sm6MPls.rmoCFk73NInM98RqPB.HBd7lfG1g(33926);
            unlockAccountLanguageBar.horizontalAlign = aQSS7fFi4R2sm6MPls.rmoCFk73NInM98RqPB.HBd7lfG1g(33942);
            unlockAccountLanguageBar.endColumn = 3;
            unlockAccountPage.avilableSections.Add(unlockAccountLanguageBar);
            // As on the other 6-row pages, content takes only cell (5,2), so row 4 and row 6 hold
            // nothing.
            PageSectionPositionSettings unlockAccountContent = new PageSectionPositionSettings();
            unlockAccountContent.pageSection = PageSections.Content;
            unlockAccountContent.startingRow = 5;
            unlockAccountContent.endRow = 5;
            unlockAccountContent.startingColumn = 2;
            unlockAccountContent.endColumn = 2;
            unlockAccountContent.verticalAlign = aQSS7fFi4R2sm6MPls.rmoCFk73NInM98RqPB.HBd7lfG1g(33954);
            unlockAccountContent.horizontalAlign = aQSS7fFi4R2sm6MPls.rmoCFk73NInM98RqPB.HBd7lfG1g(33970);
            unlockAccountPage.avilableSections.Add(unlockAccountContent);
            // Each key equals the pageName set on its layout, matching how GetClass keys entries.
            // These six Add calls use distinct keys, so none of them throws.
            all.dicPageSettings.Add(AvailablePages.LogIn, logInPage);
            all.dicPageSettings.Add(AvailablePages.Enroll, enrollPage);
            all.dicPageSettings.Add(AvailablePages.SelfUpdate, selfUpdatePage);
            all.dicPageSettings.Add(AvailablePages.ChangePassword, changePasswordPage);
            all.dicPageSettings.Add(AvailablePages.ResetPassword, resetPasswordPage);
            all.dicPageSettings.Add(AvailablePages.UnlockAccount, unlockAccountPage);
            // The defaults are written to the directory of the executing assembly, not to any path
            // a caller passed in. Save's directory check always passes there, so calling this
            // method replaces any settings file in that directory with the defaults.
            SavePageAligmentSettings(all, Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location));
            return all;
        }

        /// <summary>
        /// The section names for the LogIn layout, as enum names from ToString: Content, Logo,
        /// Title. These are the same three sections GetDefaultSettings places on LogIn.
        /// </summary>
        public static List<string> LogInPageSections
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // The list is built on first read and cached in the static field, so later reads
                // skip this block and return the same list.
                if (logInPageSections == null)
                {
                    logInPageSections = new List<string>();
                    logInPageSections.Add(PageSections.Content.ToString());
                    logInPageSections.Add(PageSections.Logo.ToString());
                    logInPageSections.Add(PageSections.Title.ToString());
                }
                return logInPageSections;
            }
        }

        /// <summary>
        /// The names LogOut, NavigationStrip and Content, built once and then shared. These three
        /// appear together on the Enroll, SelfUpdate and ChangePassword defaults.
        /// </summary>
        public static List<string> MasterPageSections
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // The list is created lazily in the same way as LogInPageSections. Once the field
                // is set it is never rebuilt.
                if (masterPageSections == null)
                {
                    masterPageSections = new List<string>();
                    masterPageSections.Add(PageSections.LogOut.ToString());
                    masterPageSections.Add(PageSections.NavigationStrip.ToString());
                    masterPageSections.Add(PageSections.Content.ToString());
                }
                return masterPageSections;
            }
        }

        /// <summary>
        /// The names Content, LogOut and LanguageBar. LanguageBar stands in for NavigationStrip
        /// here, as in the ResetPassword defaults.
        /// </summary>
        public static List<string> ResetPasswordSections
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // The list is built only on the first read. Every later read returns that same
                // instance.
                if (resetPasswordSections == null)
                {
                    resetPasswordSections = new List<string>();
                    resetPasswordSections.Add(PageSections.Content.ToString());
                    resetPasswordSections.Add(PageSections.LogOut.ToString());
                    resetPasswordSections.Add(PageSections.LanguageBar.ToString());
                }
                return resetPasswordSections;
            }
        }

        /// <summary>
        /// UnlockAccount lists the same three names as ResetPassword, in the same order. It is kept
        /// as a separate list, so changing one does not change the other.
        /// </summary>
        public static List<string> UnlockAccountSections
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Lazy creation, as in the other section getters. The list's contents are fixed at
                // first use.
                if (unlockAccountSections == null)
                {
                    unlockAccountSections = new List<string>();
                    unlockAccountSections.Add(PageSections.Content.ToString());
                    unlockAccountSections.Add(PageSections.LogOut.ToString());
                    unlockAccountSections.Add(PageSections.LanguageBar.ToString());
                }
                return unlockAccountSections;
            }
        }
    }
}
