/*
 * Lets a directory user unlock their own locked account, either at once or after answering
 * enrolled security questions. Page_Load runs on every request: it fills the scope drop-down,
 * picks a user-management connection, and on first load shows only the user-name row.
 * btnNext_Click then runs a two-stage flow, chosen by which table row is visible. In the user
 * stage it checks the licence and the user, resolves their policy, and then either unlocks the
 * account or shows the first question. In the question stage it submits each answer until the
 * service reports the account unlocked (Wait). Requests share their state only through session keys such as
 * userManagement, ScopeDN, DomainName, ResolvedPolicy, ResolvedPolicyElement, Lang and
 * SelectedScope.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.IO;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UserPasswordSelfServiceCommon;
using ElreVan;
using ElreVan.Utilities;
using UserPasswordSelfServiceInterface;

namespace UserAccountManager.User.Mobile
{
    /// <summary>
    /// Page class whose server controls are declared below. The user row, the question row and the
    /// buttons row inside tblUnlock make up the visible state of the unlock flow.
    /// </summary>
    public class UnlockAccount : MobileBase
    {
        protected HtmlHead Head1;
        protected HtmlLink Link3;
        protected HtmlForm form1;
        protected ScriptManager ScriptManager1;
        protected System.Web.UI.WebControls.Image imgLogo;
        protected Label lblTitle;
        protected Label lblUnlock;
        protected HyperLink hpHome;
        protected HtmlTableCell tdLanguage;
        protected DropDownList ddlLanguageQuestions;
        protected Button btnGo;
        protected HtmlTableRow trowLable;
        protected Panel pnlResult;
        protected Label lblError;
        protected HtmlTable tblUnlock;
        protected HtmlTableRow trowScope;
        protected Label lblScope;
        protected DropDownList ddlScope;
        protected Button btnScope;
        protected HtmlTableRow trowUser;
        protected Label lbluser;
        protected TextBox tbUserName;
        protected HtmlTableRow trowQuestions;
        protected Label Label3;
        protected TextBox txtQuestion;
        protected Label Label4;
        protected CustomWebControls.CustomTextBox txtAnswer;
        protected Button btnShow;
        protected HtmlTableRow trowBtns;
        protected Button btnNext;
        protected HyperLink lnkDesktop;

        /// <summary>
        /// Class key passed to GetGlobalResourceObject for every shared, localised message on this
        /// page.
        /// </summary>
        private static readonly string agent = Constants.GlobalRes;
 /// <summary>
 /// Runs on every request, postbacks included. LoadScopes must come first so that the drop-down
 /// items and the session connection exist before the session userManagement is read. First-load
 /// layout is set only when the request is not a postback.
 /// </summary>
 [MethodImpl( MethodImplOptions.NoInlining)]
        protected void Page_Load(object sender, EventArgs e)
        {
             
            if ( Constants.isDebugEnabled ) Tracer.LogEntrace( );
            this.LoadScopes();
            // Clears any message left from the previous request so each postback starts with an
            // empty error label.
            lblError.CssClass = "";
            lblError.Text = "";
            IUserManagement userManagement = (IUserManagement)Session[ "userManagement" ];
           
            InstallModeSettings installModeSettings = InstallModeSettings.GetClass(  ( Request.PhysicalApplicationPath) );

            string currentScopeDN = string.Empty; string currentDomain = string.Empty;
          
            string scopeName = userManagement.GetScopeDistinguishedName();
            // Stored on the Constants type so that InitiateRequest can read it back later to fetch
            // general settings for the same scope.
            Constants.CurrentScopeDN = scopeName;
            GeneralSettings generalSettings = GeneralSettings.GetClassFromXElement( userManagement.GetGeneralSettingsXML( scopeName ) );
            // Outside automation mode the selected drop-down value holds the serialized scope
            // details, which are parsed to open a remote connection. In automation mode the domain
            // and scope come from the local connection.
            if ( InstallationMode.EvaluationMode != installModeSettings.installMode )
            {
                RemotingScopeDetails remotingScopeDetails = RemotingScope.GetRemotingScopeDetailsFromXElement(ddlScope.SelectedValue);
                userManagement = RemotingClient.GetUserManagementInterface(remotingScopeDetails);
                currentDomain = remotingScopeDetails.domain;
                currentScopeDN = remotingScopeDetails.scopeDn;
            }
            else
            {
                currentDomain = userManagement.GetDomainName();
                currentScopeDN = userManagement.GetScopeDistinguishedName();
            }
            

            if ( !this.Page.IsPostBack )
            {
                this.SetTitle();
                // ResetContentTableRows hides every row in tblUnlock, so the rows that must show
                // are switched on only after it runs.
                this.ResetContentTableRows();
                trowUser.Visible = true;
                btnNext.Visible = true;
                trowLable.Visible = true;
                this.LoadLanguagesToDropDownList( generalSettings );
                // The language cell and the scope row appear only when there is a real choice. For
                // example, a single configured scope leaves the scope row hidden.
                tdLanguage.Visible = ddlLanguageQuestions.Items.Count > 1;
                this.trowScope.Visible = 1 < this.ddlScope.Items.Count;

            }

            if ( Constants.isDebugEnabled ) Tracer.LogExit( );
        }
 /// <summary>
 /// Sets the page heading and logo. Outside automation mode they come from the web settings file
 /// and the per-page alignment settings. In automation mode the text set in the markup is kept, and
 /// a constant is used only where that text is empty.
 /// </summary>
 [MethodImpl( MethodImplOptions.NoInlining)]
        private void SetTitle()
        {
            InstallModeSettings installModeSettings = InstallModeSettings.GetClass(  ( this.Request.PhysicalApplicationPath) );
          
            if ( InstallationMode.EvaluationMode != installModeSettings.installMode )
            { 
                // The web settings are read from the folder two levels above the application path,
                // found with GetParent and then Parent.
                WebCommonSettings webSettings = WebCommonSettings.GetClass( Directory.GetParent( this.Request.PhysicalApplicationPath ).Parent.FullName );
                if ( webSettings != null )
                {
                    lblTitle.Text = webSettings.title;
                    // A configured image path is made site-relative by adding a leading slash. An
                    // empty path hides the logo instead of showing a broken image.
                    if ( !String.IsNullOrEmpty( webSettings.imagePath ) ) this.imgLogo.ImageUrl = "/" + webSettings.imagePath; else this.imgLogo.Visible = false;
                }

                AllEndUserPagesAlignmentSettings alignmentSettings = AllEndUserPagesAlignmentSettings.GetClass( this.Request.PhysicalApplicationPath );
                // Without alignment settings the section title keeps its markup text. When they do
                // exist, the dictionary indexer below needs an entry for the unlock page, or it
                // throws KeyNotFoundException.
                if ( alignmentSettings == null ) { return; }
                SelfServiceEndUserPageAlignSettings settings = alignmentSettings.dicPageSettings[ AvailablePages.UnlockAccount ];
                lblUnlock.Text = settings.title;

            }
            else
            {
                this.lblTitle.Text = string.IsNullOrEmpty(lblTitle.Text)? Constants.ElreVanPasswordResetSuite : lblTitle.Text;
                this.lblUnlock.Text = string.IsNullOrEmpty(lblUnlock.Text)? Constants.ElreVanPasswordResetSuite : lblUnlock.Text;
            }

        }
 /// <summary>
 /// Fills the scope drop-down and, once per session, stores the connection, scope and domain for
 /// the selected scope. It runs on every request, so the checks on existing items stop postbacks
 /// from adding the same entries again.
 /// </summary>
 [MethodImpl( MethodImplOptions.NoInlining)]
        private void LoadScopes()
        {
             
            if ( Constants.isDebugEnabled ) Tracer.LogEntrace( );
            InstallModeSettings installModeSettings = InstallModeSettings.GetClass( this.Request.PhysicalApplicationPath );

            IUserManagement userManagement;
            // In automation mode there is a single local connection. Its scope DN becomes both the
            // value and the look-up key of the only drop-down item, and its domain name is the
            // item text.
            if ( installModeSettings.installMode == InstallationMode.EvaluationMode )
            {
                userManagement = RemotingClient.GetUserManagementInterface();
                Session[ "userManagement" ] = userManagement;
                Session[ "ScopeDN" ] = userManagement.GetScopeDistinguishedName();
                Session[ "currentdomain" ] = userManagement.GetDomainName() ;
                if ( this.ddlScope.Items.FindByValue( this.Session[ "ScopeDN" ].ToString() ) == null ) this.ddlScope.Items.Add( new ListItem( this.Session[ "currentdomain" ].ToString(), this.Session[ "ScopeDN" ].ToString()) );

            }
            else
            {
                // Otherwise every configured remote scope adds one item, with its display name as
                // text and its serialized details as value. A second scope with the same display
                // name is skipped.
                foreach ( RemotingScopeDetails details in RemotingScope.GetRemotingScope().remotingScopeDetails )
                {
                    if ( this.ddlScope.Items.FindByText( details.scopeDisplayName ) == null ) this.ddlScope.Items.Add( new ListItem( details.scopeDisplayName, RemotingScope.GetRemotingScopeStringFromClass( details ) ) );
                    if ( Constants.isDebugEnabled ) Tracer.Log( details.scopeDn );
                }
            }

            // Without a scope in session (the local service above sets one), the selected item,
            // which is the first item on a fresh page, sets the session domain and connection.
            // Later requests keep whatever the scope drop-down handler stored.
            if ( this.Session[ "ScopeDN" ] == null )
            {
                RemotingScopeDetails remotingScope = RemotingScope.GetRemotingScopeDetailsFromXElement(ddlScope.SelectedValue);
                Session[ "SelectedScope" ] = remotingScope.scopeDn;
                this.Session[ "currentdomain" ] = remotingScope.domain;
                Session[ "userManagement" ] = RemotingClient.GetUserManagementInterface( remotingScope );

            }
            if ( Constants.isDebugEnabled ) Tracer.LogExit( );
        }
 /// <summary>
 /// Hides all rows of the unlock table and then shows the buttons row again, so the Next button
 /// stays reachable.
 /// </summary>
 [MethodImpl( MethodImplOptions.NoInlining)]
        private void ResetContentTableRows()
        {
            foreach ( HtmlTableRow row in this.tblUnlock.Rows ) row.Visible = false;
            this.trowBtns.Visible = true;
        }
 /// <summary>
 /// Rebuilds the language list from the semicolon-separated supportedLanguages setting. Only codes
 /// found in GeneralSettings.AllLanguages are kept, each with its display name as text and its code
 /// as value. For example, with "en;xx;fr" where xx is unknown, two items are added.
 /// </summary>
 [MethodImpl( MethodImplOptions.NoInlining)]
        private void LoadLanguagesToDropDownList(GeneralSettings generalSettings )
        {
             
            if ( Constants.isDebugEnabled ) Tracer.LogEntrace( );
            // Clearing first keeps items from doubling when the list is reloaded after a scope
            // change.
            ddlLanguageQuestions.Items.Clear();
            if ( generalSettings.installationMode == InstallationMode.EvaluationMode )
            {
                string[] languages = generalSettings.supportedLanguages.Split(';');

                foreach ( string lng in languages )
                {
                    if ( GeneralSettings.AllLanguages.ContainsKey( lng ) )
                    {
                        ListItem itm = new ListItem();
                        itm.Text = GeneralSettings.AllLanguages[ lng ];
                        itm.Value = lng;
                        ddlLanguageQuestions.Items.Add( itm );
                    }
                }
            }
            else
            {
                string[] languages = generalSettings.supportedLanguages.Split(';');

                foreach ( string lng in languages )
                {
                    if ( GeneralSettings.AllLanguages.ContainsKey( lng ) )
                    {
                        ListItem itm = new ListItem();
                        itm.Text = GeneralSettings.AllLanguages[ lng ];
                        itm.Value = lng;
                        ddlLanguageQuestions.Items.Add( itm );
                    }
                }
            }

            // Restores the language chosen earlier in the session, so the selection survives the
            // Server.Transfer done by the language handler.
            if ( this.Session[ Constants.USER_LANGUAGE ] != null && ddlLanguageQuestions.Items.FindByValue( this.Session[ Constants.USER_LANGUAGE ].ToString() ) != null ) ddlLanguageQuestions.SelectedValue = this.Session[ Constants.USER_LANGUAGE ].ToString();
            tdLanguage.Visible = ddlLanguageQuestions.Items.Count > 1;

            
            if ( Constants.isDebugEnabled ) Tracer.LogExit( );
        }

        

 /// <summary>
 /// Returns true only when the unlock feature is switched on and licensed for the session scope.
 /// Every failing case hides the unlock table and shows a localised message instead. The checks run
 /// in a fixed order: first the general settings switch, then the licence status dictionary, and
 /// when that is null a fallback on the installed feature codes.
 /// </summary>
 [MethodImpl( MethodImplOptions.NoInlining)]
        private bool ValidateLicense()
        {
             
            if ( Constants.isDebugEnabled ) Tracer.LogEntrace( );
            bool result = false;

            IUserManagement userManagement = (IUserManagement)Session[ "userManagement"];
            // Reads Session ScopeDN, so btnNext_Click must store the scope before calling this
            // method.
            GeneralSettings generalSettings = GeneralSettings.GetClassFromXElement(userManagement.GetGeneralSettingsXML(Session["ScopeDN"].ToString()));

            if ( !generalSettings.UnlockAccountFeature )
            {
                this.lblError.Visible = true; this.tblUnlock.Visible = false;
                this.lblError.CssClass = Constants.CC_Information;
                this.lblError.Text = GetGlobalResourceObject( agent, "accountRecoveryFeature" ).ToString();
                return false;
            }
            int InstalledServiceId = generalSettings.InstalledFeaturesCode;
            Dictionary<LicenseFeatureTypes, LicenseStatus> status = userManagement.CheckLicense(out ServiceCodes code);

            // A null status dictionary means no licence data was returned. The feature modes
            // decoded from InstalledFeaturesCode then decide which check applies: without the
            // self-service feature the trial-expiry message is shown.
            if ( status == null )
            {
                List<FunctionalMode> modes = GeneralSettings.GetLicenseFeatureType( InstalledServiceId );
                if ( !modes.Contains( FunctionalMode.SelfService ) )
                {
                    this.lblError.Visible = true; this.lblError.CssClass = Constants.CC_Information;
                    this.tblUnlock.Visible = false;
                    this.lblError.Text = GetGlobalResourceObject( agent, "ExpiryMsgFortrial" ).ToString();

                }
                else
                {
                    Basic basic = new Basic();
                    // With the self-service feature installed, Basic.CheckLicense checks the trial
                    // through the service object. Any non-empty string it returns is treated as an
                    // expired or corrupted licence, and only an empty result lets the request continue.
                    string license = basic.CheckLicense(userManagement);
                    
                    if ( !string.IsNullOrEmpty( license ) )
                    {
                        this.lblError.Visible = true; this.lblError.CssClass = Constants.CC_Attention;
                        this.tblUnlock.Visible = false;
                        this.lblError.Text = GetGlobalResourceObject( agent, "expiredOrCorruptedLicenseError" ).ToString();
                    }
                    else result = true;
                }
            }

            else if ( !status.ContainsKey( LicenseFeatureTypes.AccountUnlockFeature ) )
            {
                this.lblError.Visible = true;
                this.lblError.CssClass = Constants.CC_Information;
                this.tblUnlock.Visible = false;
                this.lblError.Text = GetGlobalResourceObject( agent, "accountRecoveryFeature" ).ToString();

            }

            else if ( status[ LicenseFeatureTypes.AccountUnlockFeature ] == LicenseStatus.active ) result = true;
            else
            {
                this.lblError.Visible = true;
                this.lblError.CssClass = Constants.CC_Information;
                this.tblUnlock.Visible = false;
                this.lblError.Text = GetGlobalResourceObject( agent, "ExpiryMsg" ).ToString();

            }


            
            if ( Constants.isDebugEnabled ) Tracer.LogExit( result );
            return result;
        }

 /// <summary>
 /// Handles Next for both stages, telling them apart by which row is visible. In the user stage
 /// trowUser is shown; in the question stage trowQuestions is shown.
 /// </summary>
 [MethodImpl( MethodImplOptions.NoInlining)]
        protected void btnNext_Click(object sender, EventArgs e)
        {
            IUserManagement userManagement = (IUserManagement)this.Session["userManagement"]; ServiceCodes code; object message;
            // The lower-cased, trimmed name is used for unlocking and question calls. The licence
            // and policy calls below receive the trimmed name in its original case.
            string textUserName = this.tbUserName.Text.ToLowerInvariant().Trim();
            bool isSingleQuestion = false;
            this.lblError.CssClass = "";
            tdLanguage.Visible = false;
            // User stage: the connection is re-created for the chosen scope. The session ScopeDN,
            // DomainName and userManagement are overwritten before any check reads them.
            if ( this.trowUser.Visible )
            {
                if ( InstallationMode.EvaluationMode != InstallModeSettings.GetClass( this.Request.PhysicalApplicationPath).installMode )
                {
                    RemotingScopeDetails remotingScope = RemotingScope.GetRemotingScopeDetailsFromXElement(ddlScope.SelectedValue);

                    userManagement = RemotingClient.GetUserManagementInterface( remotingScope );

                    this.Session[ "DomainName" ] = remotingScope.domain;
                    this.Session[ "ScopeDN" ] = remotingScope.scopeDn;
                }
                else
                {
                    userManagement = RemotingClient.GetUserManagementInterface();
                    this.Session[ "ScopeDN" ] = userManagement.GetScopeDistinguishedName();
                    this.Session["DomainName"] = userManagement.GetDomainName();

                }

                this.Session[ "userManagement" ] = userManagement;


                // On a licence failure the scope row is shown again when there is more than one
                // scope, so the user can try another scope.
                if ( !this.ValidateLicense() ) { trowScope.Visible = 1 < this.ddlScope.Items.Count; return; }


                // An empty user name skips straight to the prompt message at the end of this
                // stage.
                if ( !string.IsNullOrEmpty( this.tbUserName.Text) )
                {
                    if ( !userManagement.IsLicensedUser( this.tbUserName.Text.Trim(), this.Session[ "ScopeDN" ].ToString(), this.Session[ "DomainName" ].ToString(), LicenseFeatureTypes.AccountUnlockFeature, out code ) )
                    {
                        // When the limit is exceeded, Next is disabled so the user cannot retry.
                        // Any other refusal code leaves Next enabled and shows the message whose
                        // resource key is the code name.
                        this.btnNext.Enabled = code != ServiceCodes.LimitExceeds;
                        this.lblError.CssClass = Constants.CC_Information;
                        this.lblError.Text = GetGlobalResourceObject( agent, code.ToString() ).ToString();
                        this.lblError.Visible = true; trowScope.Visible = 1 < this.ddlScope.Items.Count;
                        return;
                    }
                    // InitiateRequest stores the connection, domain and scope in session once
                    // more, using the settings fetched for Constants.CurrentScopeDN.
                    this.InitiateRequest();
                    string policyElt = userManagement.ResolvePolicyForUser( this.tbUserName.Text.Trim(), this.Session[ "ScopeDN" ].ToString(), this.Session[ "DomainName" ].ToString(), out code );

                    // An empty policy string means no policy applies to the user. The message is
                    // then taken from the resource named after the returned code, after this
                    // block.
                    if ( !string.IsNullOrEmpty( policyElt ) )
                    {
                        trowScope.Visible = false;
                        SelfServicePolicySettings selfServicePolicySettings = SelfServicePolicySettings.GetClassFromXElement( policyElt );
                        // The resolved policy is kept both as an object and as its XML element.
                        // The question stage rebuilds the policy string from the object, and
                        // UnlockAccouunt compares the object against the XML.
                        this.Session[ "ResolvedPolicy" ] = selfServicePolicySettings;
                        var settingsString = SelfServicePolicySettings.GetXElementFromClass( selfServicePolicySettings );
                        this.Session[ "ResolvedPolicyElement" ] = settingsString;
                         
                        var generalSettings = GeneralSettings.GetClassFromXElement( userManagement.GetGeneralSettingsXML( this.Session[ "ScopeDN" ].ToString() ) );

                        // A policy that allows unlocking without questions unlocks the account
                        // immediately. Both the user row and the buttons row are hidden, so the
                        // flow ends on this request with the result message.
                        if ( selfServicePolicySettings.UnlockWithoutQuestions )
                        {
                            
                            userManagement.UnlockAccount( this.Session[ "ScopeDN" ].ToString(), textUserName, Request.UserHostAddress, Session.SessionID, this.Session[ "DomainName" ].ToString(), true, policyElt, out code, out message );
                            this.trowUser.Visible = false;
                            this.trowBtns.Visible = false;
                            this.lblError.CssClass = Constants.CC_Information;
                            this.lblError.Text = GetErrorMessages( message, code ); ;
                            return;

                        }

                        else
                        {
                            // CheckEnrolledUser asks for the first question to learn the user's
                            // enrolment state. Answering leads to the question stage; License
                            // together with UnEnrolled leads to the re-enrolment branch; any other
                            // result shows an error.
                            UserState enrolled = this.CheckEnrolledUser( textUserName, settingsString, out code, out message );
                            if ( UserState.Answering == enrolled )
                            {
                                this.lblError.Text = "";
                                if ( !string.IsNullOrEmpty( this.tbUserName.Text) )
                                {
                                    userManagement.GetFirstQuestion( false, textUserName, this.Session[ "ScopeDN" ].ToString(), Request.UserHostAddress, Session.SessionID, this.Session[ "DomainName" ].ToString(), settingsString, out string question, out code, out message, out isSingleQuestion );
                                    this.trowUser.Visible = false;
                                    this.trowQuestions.Visible = true;
                                    this.txtQuestion.Text = question;
                                    // The question box is sized at 7 pixels per character, so a
                                    // 40-character question gives a 280-pixel box.
                                    this.txtQuestion.Width = Unit.Pixel( 7 * question.Length );
                                    this.txtAnswer.Text = "";
                                    return;
                                }
                                else
                                {
                                    this.lblError.CssClass = Constants.CC_Attention;
                                    this.lblError.Text = this.GetLocalResourceObject( "UserName.Text" ).ToString();
                                    if ( Constants.isDebugEnabled ) Tracer.LogExit( "has not text" );
                                    return;
                                }
                            }
                            else if ( UserState.License == enrolled && ServiceCodes.UnEnrolled == code)
                            {
                                // When EnableReenroll is true, the unenrolled message is shown and
                                // the flow stops. When it is false, a re-enrolment question is
                                // requested with the raw policy string.
                                if ( generalSettings.EnableReenroll )
                                {
                                    this.lblError.Text = this.GetErrorMessages( message, code );
                                    this.lblError.CssClass = Constants.CC_Attention;
                                    return;
                                }
                                else
                                {
                                    var state = userManagement.GetFirstQuestionForReenroll( false, textUserName, this.Session[ "ScopeDN" ].ToString(), Request.UserHostAddress, Session.SessionID, this.Session[ "DomainName" ].ToString(), policyElt, out string outQuestion, out code, out message, out isSingleQuestion );

                                    // Unrecognized means the user cannot go on. Any other state
                                    // switches to the question row with the returned question.
                                    if ( state == UserState.Unrecognized )
                                    {
                                        if ( Constants.isDebugEnabled ) Tracer.Log( "User can not re-enroll " );  
                                        this.lblError.CssClass = Constants.CC_Attention;
                                        this.lblError.Text = this.GetErrorMessages( message, code );
                                        if ( Constants.isDebugEnabled && Constants.isDebugEnabled ) Tracer.LogExit( lblError.Text );
                                        return;
                                    }


                                    else
                                    {
                                        this.lblError.Text = "";
                                        this.trowQuestions.Visible = true;
                                        this.trowUser.Visible = false;
                                        this.txtQuestion.Text = outQuestion;
                                        this.txtQuestion.Width = Unit.Pixel( 7 * outQuestion.Length );

                                        return;

                                    }
                                }
                            }
                            else
                            {

                                this.lblError.CssClass = Constants.CC_Attention;
                                this.lblError.Text = this.GetErrorMessages( message, code ); 
                                return;
                            }
                            
                        }
                        
                    }
                    // Reached only when policy resolution returned nothing. The message comes from
                    // the resource key named after the returned service code.
                    trowScope.Visible = 1 < this.ddlScope.Items.Count;
                    this.lblError.CssClass = Constants.CC_Attention;
                    this.lblError.Text = GetGlobalResourceObject( agent, code.ToString() ).ToString();
                    return;
                    
                }
                trowScope.Visible = 1 < this.ddlScope.Items.Count;
                this.lblError.CssClass = Constants.CC_Attention;
                this.lblError.Text = this.GetLocalResourceObject( "UserName.Text" ).ToString();
               
            }
            else if ( this.trowQuestions.Visible )
            {
                this.lblError.CssClass = "";
                SelfServicePolicySettings selfServicePolicySettings = ( SelfServicePolicySettings)this.Session[ "ResolvedPolicy" ];
                string policyElt = SelfServicePolicySettings.GetXElementFromClass( selfServicePolicySettings );
                // The show/hide toggle appears only when the policy allows showing the answer.
                if (selfServicePolicySettings.showPassword) this.btnShow.Visible = true;

                if ( !string.IsNullOrEmpty(txtAnswer.Text) )
                {
                    // The current question text and the answer are sent together. The service
                    // returns the next question in outQuestion and a state that tells whether more
                    // questions follow.
                    QuestionAndAnswerState state = userManagement.GetQuestionAndAnswer( this.tbUserName.Text.Trim(), this.Session[ "DomainName" ].ToString(), this.txtQuestion.Text, this.txtAnswer.Text, this.Request.UserHostAddress, this.Session.SessionID, this.Session[ "ScopeDN" ].ToString(), policyElt, out string outQuestion, out code, out message, true );

                    // For DisplayQuestion or LastQuestion the next question is shown and the answer
                    // box cleared. On the last question the button label changes from Next to OK.
                    if ( state == QuestionAndAnswerState.DisplayQuestion || state == QuestionAndAnswerState.LastQuestion )
                    {
                        this.trowQuestions.Visible = true;
                        this.txtQuestion.Text = outQuestion;
                        this.txtQuestion.Width = Unit.Pixel( 7 * outQuestion.Length );
                        this.txtAnswer.Text = "";
                        this.trowBtns.Visible = true;
                        this.btnNext.Text = state == QuestionAndAnswerState.LastQuestion ? GetGlobalResourceObject( agent, "buttonOK" ).ToString() : GetGlobalResourceObject( agent, "buttonNext" ).ToString();

                    }
                    else if(state == QuestionAndAnswerState.Wait)
                    {
                        this.trowBtns.Visible = false;
                        this.trowQuestions.Visible = false;
                        this.lblError.CssClass = Constants.CC_Information;
                        

                    }
                    else
                    {
                        this.lblError.CssClass = Constants.CC_Attention;
                    }
                    // Every submitted answer ends with the message that GetErrorMessages builds
                    // from the returned message and code.
                    this.lblError.Text = this.GetErrorMessages( message, code ); 
                    if ( Constants.isDebugEnabled ) Tracer.LogExit( "new state", state );

                }
                else
                {
                    // An empty answer is not sent. An information message asks for input instead.
                    this.lblError.Visible = true;
                    this.lblError.CssClass = Constants.CC_Information;
                    this.lblError.Text = this.GetLocalResourceObject("strUnlockMsg").ToString();

                }
            }
        }
 /// <summary>
 /// Refreshes the session connection, DomainName and ScopeDN. The branch is chosen by the
 /// installationMode stored in general settings, which are read for Constants.CurrentScopeDN set in
 /// Page_Load. Outside automation mode the connection is rebuilt from the selected scope.
 /// </summary>
 [MethodImpl( MethodImplOptions.NoInlining)]
        private void InitiateRequest()
        {
            IUserManagement userManagement = (IUserManagement)Session[ "userManagement" ];
            string domainName = string.Empty; string scope = string.Empty;
            GeneralSettings generalSettings = GeneralSettings.GetClassFromXElement( userManagement.GetGeneralSettingsXML( Constants.CurrentScopeDN ) );
            if ( InstallationMode.EvaluationMode != generalSettings.installationMode )
            {
                RemotingScopeDetails remotingScopeDetails = RemotingScope.GetRemotingScopeDetailsFromXElement(ddlScope.SelectedValue);
                userManagement = RemotingClient.GetUserManagementInterface(remotingScopeDetails);
                domainName = remotingScopeDetails.domain;
                scope = remotingScopeDetails.scopeDn;
            }
            else
            {
                domainName = userManagement.GetDomainName();
                scope = userManagement.GetScopeDistinguishedName();
            }

            this.Session["userManagement"] = userManagement;
            string textUserName = this.tbUserName.Text.ToLowerInvariant().Trim();

            this.Session[ "DomainName" ] = domainName;
            this.Session[ "ScopeDN" ] = scope;

        }
 /// <summary>
 /// Unlocks the account only if the session policy object still matches the policy rebuilt from the
 /// session XML. If they differ, it shows the policy-changed message, hides the table and the
 /// language cell, and sets the code to PolicyChanged. The final message line runs in both cases
 /// and rewrites the label text from the final code.
 /// </summary>
 [MethodImpl( MethodImplOptions.NoInlining)]
        private void UnlockAccouunt( string userName,  string scope,  string outQuestion, ServiceCodes code, object message, bool isSingleQuestion )
        {
            IUserManagement userManagement = (IUserManagement)Session[ "userManagement" ];
            SelfServicePolicySettings oldSettings = (SelfServicePolicySettings)Session[ "ResolvedPolicy" ];
            SelfServicePolicySettings recentSettings = SelfServicePolicySettings.GetClassFromXElement( Session[ "ResolvedPolicyElement" ].ToString() );
            // ComparePolicies treats the two policies as equal when their serialized forms match,
            // ignoring case.
            if ( ComparePolicies( recentSettings, oldSettings ) )
            {
                // Only a successful unlock hides the question row and switches to information
                // styling. A failure keeps the row, and the message comes from the out code.
                if ( userManagement.UnlockAccount( Session[ "ScopeDN" ].ToString(), this.tbUserName.Text.Trim(), Request.UserHostAddress, this.Session.SessionID, scope, recentSettings.UnlockWithoutQuestions, this.Session[ "DomainName" ].ToString(), out code, out message ) )
                {
                    this.trowQuestions.Visible = false;
                    this.lblError.CssClass = Constants.CC_Information;
                }
            }
            else
            {
                if ( Constants.isDebugEnabled ) Tracer.LogExit( "Policy Changed" );
                this.lblError.CssClass = Constants.CC_Attention;
                this.lblError.Text = this.GetLocalResourceObject( "policyChanged" ).ToString();
                this.tblUnlock.Visible = false;
                this.tdLanguage.Visible = false;
                code = ServiceCodes.PolicyChanged;
                this.lblError.CssClass = Constants.CC_Attention;
            }
            this.lblError.Text = this.GetErrorMessages( message, code );
        }
 /// <summary>
 /// Shows or hides the question row, the user row and the error label together, all set to the same
 /// flag.
 /// </summary>
 [MethodImpl( MethodImplOptions.NoInlining)]
        private void Initialize(bool enabled)
        {
             
            if ( Constants.isDebugEnabled ) Tracer.LogEntrace( enabled );
            this.trowQuestions.Visible = enabled;
            this.trowUser.Visible = enabled;
            this.lblError.Visible = enabled;
            if ( Constants.isDebugEnabled ) Tracer.LogExit( );
        }
 /// <summary>
 /// Asks the service for the user's first question and returns the user's enrolment state. The
 /// question text and a width of 7 pixels per character are written into txtQuestion.
 /// </summary>
 [MethodImpl( MethodImplOptions.NoInlining)]
        private UserState CheckEnrolledUser(string userName, string policyElt, out ServiceCodes code, out object message )
        {
             
            if ( Constants.isDebugEnabled ) Tracer.LogEntrace( userName );
            IUserManagement userManagement = (IUserManagement)this.Session[ "userManagement" ];
            string question;
            bool isSingleQuestion = false;
            UserState state = userManagement.GetFirstQuestion( false, userName, this.Session[ "ScopeDN" ].ToString(), Request.UserHostAddress, Session.SessionID, this.Session[ "DomainName" ].ToString(), policyElt, out question, out code, out message, out isSingleQuestion );
            this.txtQuestion.Text = question;
            this.txtQuestion.Width = Unit.Pixel( 7 * question.Length );
            
            if ( Constants.isDebugEnabled ) Tracer.LogExit( state );
            return state;
        }
 /// <summary>
 /// Reads the unlock feature switch for the session scope. It shows or hides the unlock table and
 /// the language cell to match, and returns the switch.
 /// </summary>
 [MethodImpl( MethodImplOptions.NoInlining)]
        private bool CheckFeatureAvailability()
        {
             
            IUserManagement userManagement = (IUserManagement)Session[ "userManagement" ];
            GeneralSettings generalSettings = GeneralSettings.GetClassFromXElement( userManagement.GetGeneralSettingsXML( Session[ "ScopeDN" ].ToString() ) );

            this.tblUnlock.Visible = generalSettings.UnlockAccountFeature;
            tdLanguage.Visible = generalSettings.UnlockAccountFeature;
            return generalSettings.UnlockAccountFeature;
        }
 /// <summary>
 /// Compares two policies by serializing each to its XML string and comparing case-insensitively.
 /// Policies that differ only in letter case therefore count as equal.
 /// </summary>
 [MethodImpl( MethodImplOptions.NoInlining)]
        private bool ComparePolicies(SelfServicePolicySettings recentSettings, SelfServicePolicySettings oldSettings )
        {
             
            if ( Constants.isDebugEnabled ) Tracer.LogEntrace( );
            bool result = false;
            string currentPolicy = SelfServicePolicySettings.GetXElementFromClass( recentSettings).ToString();
            string recievedPolicy = SelfServicePolicySettings.GetXElementFromClass( oldSettings ).ToString();
            if ( string.Equals( currentPolicy, recievedPolicy, StringComparison.InvariantCultureIgnoreCase ) )
                result = true;
            if ( Constants.isDebugEnabled ) Tracer.LogExit( result );
            return result;

        }

        #region UI Events Handlers

        /// <summary>
        /// Handles language selection
        /// </summary>
        [MethodImpl( MethodImplOptions.NoInlining)]
        protected void ddlLanguageQuestions_SelectedIndexChanged(object sender, EventArgs e)
        {
             
            // Stores the chosen language in session and runs the same page path again with
            // Server.Transfer. LoadLanguagesToDropDownList then selects it from Session Lang.
            if ( Constants.isDebugEnabled ) Tracer.LogEntrace( this.ddlLanguageQuestions.SelectedValue );
            this.Session[ Constants.USER_LANGUAGE ] = this.ddlLanguageQuestions.SelectedValue;
            if ( Constants.isDebugEnabled )Tracer.LogExit( this.Context.Request.Path );
            this.Context.Server.Transfer( this.Context.Request.Path );
            
            
        }

 /// <summary>
 /// Scope change: parses the selected scope details and updates SelectedScope, ScopeDN,
 /// currentdomain and userManagement in session, so later requests use the new scope. The language
 /// list is rebuilt from that scope's general settings.
 /// </summary>
 [MethodImpl( MethodImplOptions.NoInlining)]
        protected void DropDownList3_SelectedIndexChanged(object sender, EventArgs e)
        {
            RemotingScopeDetails remotingScope = RemotingScope.GetRemotingScopeDetailsFromXElement(ddlScope.SelectedValue);
            this.Session[ "SelectedScope" ] = remotingScope.scopeDn;
            IUserManagement userManagement = RemotingClient.GetUserManagementInterface( remotingScope ); ;
            this.Session[ "userManagement" ] = userManagement;
            Session[ "currentdomain" ] = remotingScope.domain;
            this.Session[ "ScopeDN" ] = remotingScope.scopeDn;
            GeneralSettings generalSettings = GeneralSettings.GetClassFromXElement( userManagement.GetGeneralSettingsXML( remotingScope.scopeDn ) );
            
            this.LoadLanguagesToDropDownList( generalSettings );



            // The scope row stays visible after a change so the user can pick again.
            this.trowScope.Visible = true;
        }

 /// <summary>
 /// Switches the answer box between password and plain text and swaps the button label to match.
 /// The label always names the action that the next click will take.
 /// </summary>
 [MethodImpl( MethodImplOptions.NoInlining)]
        protected void btnShow_Click(object sender, EventArgs e)
        {
             
            if ( Constants.isDebugEnabled ) Tracer.LogEntrace( );
            if ( this.txtAnswer.TextMode == TextBoxMode.Password )
            {
                this.txtAnswer.TextMode = TextBoxMode.SingleLine;
                this.btnShow.Text = this.GetLocalResourceObject( "buttonHideMessage.Text" ).ToString();
            }

            else
            {
                this.txtAnswer.TextMode = TextBoxMode.Password;
                this.btnShow.Text = this.GetLocalResourceObject( "buttonShowMessage.Text" ).ToString();
            }
            if ( Constants.isDebugEnabled ) Tracer.LogExit( );

        }

 /// <summary>
 /// Ends the self-service session by clearing all session state, including the stored connection
 /// and policy, and then sends the user to the start page.
 /// </summary>
 [MethodImpl( MethodImplOptions.NoInlining)]
        protected void lnkLogout_Click(object sender, EventArgs e)
        {
            Session.Clear();
            Response.Redirect(MobileBase.loginPageURLMobile);
        }

        #endregion

    }
}
