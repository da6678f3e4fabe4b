/*
 * Sends a subject and message through CommonApi.GuildAllMail, showing a connecting dialog until
 * the result arrives.
 */
using System;

public class MailGuildTransmissionManager : IMailMultiTransmissionManager
{
    public void Transmission(Action<ServerApiResult> dst, string subject, string message)
    {
        CommonApi.CreateConnectDialog();
        CommonApi.GuildAllMail((result) =>
        {
            // The dialog is removed before dst runs, so the caller's handler never sees it open.
            CommonApi.DeleteConnectDialog();
            dst(result);
        }, subject, message);
    }
}
