using System.Globalization;
using System.Text.RegularExpressions;
using UnityEngine;

namespace Welrinor {
    public static class WelrinorStringLib {
        /// <summary>
        /// The number as text; with separator, thousands are grouped: 12345 gives "12,345".
        /// </summary>
        public static string getNumberString(long number, bool separator = false) {
            return number.ToString(separator ? "N0" : "D", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// "Root/Parent/Name" of a transform; without fromRoot only its name.
        /// </summary>
        public static string GetPath(Transform t, bool fromRoot) {
            string path = t.name;
            for (Transform p = t.parent; fromRoot && p != null; p = p.parent) {
                path = p.name + "/" + path;
            }
            return path;
        }

        /// <summary>
        /// The price text with its amount multiplied by factor, keeping the currency text around it:
        /// ("$4.99", 2) gives "$9.98". Text without a readable amount comes back unchanged.
        /// </summary>
        public static string GetNewPrice(string price, float factor) {
            if (string.IsNullOrEmpty(price)) {
                return price;
            }
            Match m = Regex.Match(price, @"\d+([.,]\d+)*");
            if (!m.Success) {
                return price;
            }
            string amount = m.Value;
            // The last separator followed by 1-2 digits is the decimal point; the others group thousands.
            int sep = amount.LastIndexOfAny(new[] { '.', ',' });
            int decimals = sep >= 0 && amount.Length - sep - 1 <= 2 ? amount.Length - sep - 1 : 0;
            string digits = Regex.Replace(amount, "[.,]", "");
            double value;
            if (!double.TryParse(digits, NumberStyles.Integer, CultureInfo.InvariantCulture, out value)) {
                return price;
            }
            value = value / System.Math.Pow(10, decimals) * factor;
            string text = value.ToString("F" + decimals, CultureInfo.InvariantCulture);
            if (decimals > 0 && amount[sep] == ',') {
                text = text.Replace('.', ',');
            }
            return price.Substring(0, m.Index) + text + price.Substring(m.Index + m.Length);
        }
    }
}
