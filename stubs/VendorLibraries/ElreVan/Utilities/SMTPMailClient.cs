/*
 * The vendor's SMTP test client, written for this project from its callers: sends one test mail
 * through the given server with System.Net.Mail, logging on with the given account when it has a
 * password. The callers pass, as the fifth and sixth arguments, either (to address, from address)
 * or (application name, exchange type); the sender is the first of the sixth argument, the fifth
 * argument and the user name that is a mail address. A failure throws, with the server's message.
 */
using System;
using System.Net;
using System.Net.Mail;

namespace ElreVan.Utilities
{
    public class SMTPMailClient
    {
        private readonly string userName;
        private readonly string password;
        private readonly string server;
        private readonly int port;
        private readonly string sender;
        private readonly bool ssl;

        public SMTPMailClient(string userName, string password, string server, int port, string fifth, string sixth, bool ssl)
        {
            this.userName = userName;
            this.password = password;
            this.server = server;
            this.port = port;
            this.ssl = ssl;
            foreach (string candidate in new string[] { sixth, fifth, userName })
                if (IsAddress(candidate))
                {
                    sender = candidate;
                    break;
                }
        }

        public void SendMail(string to)
        {
            using (MailMessage message = new MailMessage(sender ?? to, to))
            using (SmtpClient client = new SmtpClient(server, port))
            {
                message.Subject = "Mail server settings test";
                message.Body = "This test mail was sent to verify the mail server settings.";
                client.EnableSsl = ssl;
                if (!string.IsNullOrEmpty(password))
                    client.Credentials = new NetworkCredential(userName, password);
                client.Send(message);
            }
        }

        private static bool IsAddress(string text)
        {
            if (string.IsNullOrEmpty(text) || text.IndexOf('@') < 0)
                return false;
            try
            {
                new MailAddress(text);
                return true;
            }
            catch (FormatException)
            {
                return false;
            }
        }
    }
}
