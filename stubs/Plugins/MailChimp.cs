// Stand-in for the MailChimp sign-up plug-in: no request is sent. An address that looks like an
// e-mail is kept as subscribed and the callback gets error=false; any other gets error=true.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

namespace MailChimp
{
    public class MailchimpPlugin : MonoBehaviour
    {
        // Record for tests: the addresses subscribed.
        public static readonly List<string> Subscribed = new List<string>();

        public void SubscribeEmail(string email, Action<bool> callback)
        {
            bool ok = email != null && Regex.IsMatch(email, @"^[^@\s]+@[^@\s]+\.[^@\s]+$");
            if (ok) Subscribed.Add(email);
            Engine.Print("[MailChimp] subscribe " + email + (ok ? ": ok" : ": not an e-mail address"));
            callback?.Invoke(!ok);
        }
    }
}
