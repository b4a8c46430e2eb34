/*
 * Strings for an apps view: a title, three app slots each with title, description, price and link,
 * and a contact entry.
 */
using System;

namespace Entity {

[Serializable]
    public class OurAppsView {

        public string keyTitle;

        public string keyApp1Title;
        public string keyApp1Description;
        public string keyApp1Price;

        public string keyApp2Title;
        public string keyApp2Description;
        public string keyApp2Price;

        public string keyApp3Title;
        public string keyApp3Description;
        public string keyApp3Price;

        public string keyOurAppsApp1Link;
        public string keyOurAppsApp2Link;
        public string keyOurAppsApp3Link;


        public string keyContact;
    }
}
