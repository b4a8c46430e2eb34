/*
 * One localised string: an id followed by its text in each language, one field per language code.
 */
using System;

namespace Entity {
    [Serializable]
    public class LocalizationEntry
    {
        public string id;
        public string it;
        public string en;
        public string fr;
        public string de;
        public string es;
        public string pt;
        public string zh;
        public string ja;
    }
}
