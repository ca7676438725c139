/*
 * Saves a registration name and product key to user settings and checks whether the key matches
 * the name. A key is valid if it equals any of seven strings derived by hashing the name with the
 * assembly's major product version. The result is cached in static fields until the stored name or
 * key changes.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using BelraFen;

namespace BelraFen
{
    public static class LicenceChecker
    {
        /// <summary>
        /// The cache starts with null name and key, so the first check always computes.
        /// </summary>
        static bool lastCheckResult = false;
        static string lastCheckedProductKey;
        static string lastCheckedRegName;

        internal static void saveLicenceData(string regName, string productKey)
        {
            BelraFen.Properties.Settings.Default.RegName = regName;
            BelraFen.Properties.Settings.Default.ProductKey = productKey;
            // isLicenceValid reads the settings again on each call, so the next call sees the new
            // pair and recomputes.
            BelraFen.Properties.Settings.Default.Save();
        }
    
        internal static bool isLicenceValid() {

            // Case, spaces and dashes in the typed key are ignored; the name is only trimmed, so
            // its case counts.
            string currentProductKey = BelraFen.Properties.Settings.Default.ProductKey.ToUpper().Replace(" ", "").Replace("-", "");
            string currentRegName = BelraFen.Properties.Settings.Default.RegName.Trim();

            if ((currentRegName == lastCheckedRegName) && (currentProductKey == lastCheckedProductKey))
            { return (lastCheckResult); }

            bool isValid = false;
            // The major version is part of every seed, so a key made for one major version fails
            // under another.
            FileVersionInfo info = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
            int appMajorVersion = info.ProductMajorPart;
            string appProductString = "TelrafenAddIn";

            // There are seven candidates, with i from 0 to 6 and a two-digit prefix i*13, from 00
            // up to 78.
            for (int i=0; i<7; i++)
            {
                string seedString = String.Format("{0:d2}{1:d2}{2}{3}{4}", i * 13, appMajorVersion, appProductString, "Telrafen", currentRegName);
                string correctProductKey = Convert.ToBase64String(new SHA1CryptoServiceProvider().ComputeHash(Encoding.UTF8.GetBytes(seedString)));
                // SHA-1 gives 20 bytes, which is 28 Base64 chars; appending the last 14 gives 42,
                // taking every second char gives 21, and chars 1 to 16 become the key.
                correctProductKey = correctProductKey + correctProductKey.Substring(correctProductKey.Length / 2);
                string pKeyCutHelper = "";
                for (int j = 0; j < correctProductKey.Length; j += 2)
                { pKeyCutHelper += correctProductKey[j]; }
                correctProductKey = pKeyCutHelper.Substring(1, 16).ToUpper();

                // After these replacements a valid key contains no '0', 'I', '+' or '/', so a
                // typed key containing them never matches.
                correctProductKey = correctProductKey.Replace('0', '9');
                correctProductKey = correctProductKey.Replace('I', '2');
                correctProductKey = correctProductKey.Replace('+', '7');
                correctProductKey = correctProductKey.Replace('/', '3');

                if (currentProductKey.Equals(correctProductKey))
                {
                    isValid = true;
                    break;
                }
            }

            lastCheckedRegName = currentRegName;
            lastCheckedProductKey = currentProductKey;
            lastCheckResult = isValid;

            return (isValid);
        }
    }
}
