/*
 * Serializable holder for a mobile code message's subject, recipient, body and SMTP settings;
 * useDefaultSMTPSettings starts true.
 */
using System;

namespace UserPasswordSelfServiceCommon
{
    [Serializable]
    public class MobileCodeVerificationSettings
    {
        public string subject;
        public string to;
        public string body;
        public bool useDefaultSMTPSettings = true;
        public MailServerSettings smtpSettings = new MailServerSettings();
        
    }
}
