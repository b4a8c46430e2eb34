/*
 * Strings for a parents area with four tabs: objective text, follow actions, app information, and
 * a list of eight apps.
 */
using System;

namespace Entity {

    [Serializable]
    public class ParentsAreaView {

        public string keyTitle;
        public string keyObjText;

        /// <summary>
        /// Labels for the follow section, one per action.
        /// </summary>
        public string keyFollowTitle;
        public string keyFollowSend;
        public string keyFollowReview;
        public string keyFollowFacebook;
        public string keyFollowShare;
        public string keyFollowTwitter;
        public string keyFollowWeb;


        public string keyAppTitle;
        public string keyInfoFirstText;
        public string keyInfoSecondText;
        public string keyInfoPrivacyPolicy;


        /// <summary>
        /// Labels of the four tabs.
        /// </summary>
        public string keyTabObjective;
        public string keyTabFollow;
        public string keyTabInfo;
        public string keyTabApps;


        /// <summary>
        /// Eight numbered slots, each pairing a key string with a link.
        /// </summary>
        public string keyApp1;
        public string app1Link;

        public string keyApp2;
        public string app2Link;

        public string keyApp3;
        public string app3Link;

        public string keyApp4;
        public string app4Link;

        public string keyApp5;
        public string app5Link;

        public string keyApp6;
        public string app6Link;

        public string keyApp7;
        public string app7Link;

        public string keyApp8;
        public string app8Link;

    }
}
