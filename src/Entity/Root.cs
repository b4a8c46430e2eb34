/*
 * Top-level shape of the master JSON that Global.Init parses: concerts, app configuration,
 * localisations, and the parents-area and apps-view strings.
 */
using System;
using System.Collections.Generic;

namespace Entity {

    public class Root {

        public List<Concert> Concerts;
        public AppConfiguration config;
            public List<LocalizationEntry> Localizations;
            public ParentsAreaView ParentsAreaData;

            public OurAppsView OurAppsViewData;
        }
    [Serializable]
    public class AppConfiguration {
        /// <summary>
        /// In-app purchases plus build metadata: product name, bundle identifier, icons, version
        /// and per-platform build numbers.
        /// </summary>
        public List<InAppPurchase> purchases;
            public ApplicationInfo ApplicationInfo;

        }

        [Serializable]
        public class ApplicationInfo
        {
            public string ProductName;
            public string BundleIdentifier;
            public string appIcon_iOS;
            public string appIcon_Android;
            public string AppVersion;
            public int Android_BuildNumber;
            public string iOS_BuildNumber;
        }
    }
