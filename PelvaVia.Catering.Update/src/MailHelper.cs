using System.Configuration;
using System.Net;
using System.Net.Mail;
using System.Text;

namespace PelvaVia.Catering.Update
{
    /// <summary>
    /// Mails the result of an update to the address in the update info (AppUpdateInfo.Email).
    /// The mail server comes from App.config (MailSmtpHost, MailSmtpPort, MailUserName,
    /// MailPassword, MailFrom); callers catch and log a failed send.
    /// </summary>
    public static class MailHelper
    {
        /// <param name="subject">邮件标题</param>
        /// <param name="content">正文（含升级日志）</param>
        /// <param name="toAddress">收件人</param>
        /// <param name="message">升级信息摘要，放在正文前</param>
        /// <param name="isSuccess">升级是否成功</param>
        public static void SendMail(string subject, string content, string toAddress, string message, bool isSuccess)
        {
            string host = ConfigurationManager.AppSettings["MailSmtpHost"];
            int port;
            if (!int.TryParse(ConfigurationManager.AppSettings["MailSmtpPort"], out port))
            {
                port = 25;
            }
            string userName = ConfigurationManager.AppSettings["MailUserName"];
            string password = ConfigurationManager.AppSettings["MailPassword"];
            string from = ConfigurationManager.AppSettings["MailFrom"];

            using (MailMessage mail = new MailMessage(from, toAddress))
            using (SmtpClient client = new SmtpClient(host, port))
            {
                mail.Subject = subject;
                mail.SubjectEncoding = Encoding.UTF8;
                mail.Body = message + "\r\n\r\n" + content;
                mail.BodyEncoding = Encoding.UTF8;
                if (!string.IsNullOrEmpty(userName))
                {
                    client.Credentials = new NetworkCredential(userName, password);
                }
                client.Send(mail);
            }
        }
    }
}
