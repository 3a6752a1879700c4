/*
 * Parses cookie header text into System.Net.Cookie and System.Web.HttpCookie objects using two
 * regexes whose patterns come from the string table. Before any split, ReplaceComma turns commas
 * inside expiresRegex matches into spaces, so the split does not cut through those matched spans.
 * TryGetCookies splits a collection value on commas and feeds each piece to ParseHttpCookie.
 * TryParseCookies splits text on semicolons and feeds each piece to ParseCookie. Both parsers take
 * the first cookiePartRegex match as the name and value and treat every later match as an
 * attribute.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Net;
using System.Text.RegularExpressions;


namespace PdfSigning
{
    internal static class CookieExtensions
    {
        /// <summary>
        /// Both regexes are compiled once and shared by all calls; the parsers read the named
        /// groups given by entries 1116 and 1125, so cookiePartRegex's pattern must define them.
        /// </summary>
        private static Regex cookiePartRegex = new Regex(StringTable.ReadString(1203), RegexOptions.Compiled | RegexOptions.Singleline | RegexOptions.IgnoreCase);
        private static Regex expiresRegex = new Regex(StringTable.ReadString(1328), RegexOptions.Compiled | RegexOptions.Multiline | RegexOptions.Singleline);
        public static bool TryGetCookies(this NameValueCollection @this, int index, out List<System.Web.HttpCookie> cookies)
        {
            cookies = new List<System.Web.HttpCookie>();
            // Only an entry whose lowercased key equals the table entry is parsed; any other key
            // returns false with an empty list. An out-of-range index throws here, outside the
            // try.
            if (@this.AllKeys[index].ToLower() != StringTable.ReadString(1092))
                return false;
            try
            {
                foreach (var vCookie in expiresRegex.Replace(@this[index], ReplaceComma)
                   .Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                    cookies.Add(vCookie.ParseHttpCookie());
                return true;
            }
            catch (Exception)
            {
                // A parse failure returns false, but cookies keeps every cookie added before the
                // failing piece.
                return false;
            }
        }
        public static bool TryParseCookies(this string @this, out CookieCollection cookieCollection)
        {
            cookieCollection = new CookieCollection();
            try
            {
                var vCookiesText = expiresRegex.Replace(@this, ReplaceComma);
                var vCookies = vCookiesText.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                // Splitting yields no pieces only for empty or all-semicolon text, and the whole
                // text is then passed to ParseCookie.
                if (vCookies.Length == 0)
                    cookieCollection.Add(vCookiesText.ParseCookie());
                else foreach (var cookie in vCookies) cookieCollection.Add(cookie.ParseCookie());
                return true;
            }
            catch (Exception)
            {
                // The exception is rethrown, so this method never returns false and callers must
                // catch parse errors.
                throw;
            }
        }
        public static Cookie ParseCookie(this string @this)
        {
            // ParseCookie appends this entry when it is missing before matching; ParseHttpCookie
            // does not, so the two parsers can split the same text differently.
            if (!@this.EndsWith(StringTable.ReadString(1113)))
                @this += StringTable.ReadString(1113);
            var vMatches = cookiePartRegex.Matches(@this);
            // Text with no match throws when reading vMatches[0].
            var vCookie = new Cookie(vMatches[0].Groups[StringTable.ReadString(1116)].Value.Trim(), vMatches[0].Groups[StringTable.ReadString(1125)].Value.Trim());
            for (var i = 1; i < vMatches.Count; i++)
            {
                // Attribute names are lowercased and trimmed, so they match regardless of case.
                // Unknown names are ignored, and a repeated attribute overwrites the earlier one.
                var vName = vMatches[i].Groups[StringTable.ReadString(1116)].Value.ToLower().Trim();
                if (vName == StringTable.ReadString(1136))
                    vCookie.Domain = vMatches[i].Groups[StringTable.ReadString(1125)].Value;
                else if (vName == StringTable.ReadString(1149))
                {
                    // When the date cannot be parsed, expiry falls back to two days after the
                    // local current time.
                    if (DateTime.TryParse(vMatches[i].Groups[StringTable.ReadString(1125)].Value, out DateTime vDate))
                        vCookie.Expires = vDate;
                    else vCookie.Expires = DateTime.Now.AddDays(2);
                }
                else if (vName == StringTable.ReadString(1164))
                    vCookie.Path = vMatches[i].Groups[StringTable.ReadString(1125)].Value;
                else if (vName == StringTable.ReadString(1173))
                    vCookie.Secure = true;
                else if (vName == StringTable.ReadString(1186))
                    vCookie.HttpOnly = true;
            }

            return vCookie;
        }
        public static System.Web.HttpCookie ParseHttpCookie(this string @this)
        {
            var vMatches = cookiePartRegex.Matches(@this);
            // Unlike ParseCookie, this method trims neither the name nor the value.
            var vCookie = new System.Web.HttpCookie(vMatches[0].Groups[StringTable.ReadString(1116)].Value, vMatches[0].Groups[StringTable.ReadString(1125)].Value);
            for (var i = 1; i < vMatches.Count; i++)
            {
                var vName = vMatches[i].Groups[StringTable.ReadString(1116)].Value.ToLower().Trim();
                if (vName == StringTable.ReadString(1136))
                    vCookie.Domain = vMatches[i].Groups[StringTable.ReadString(1125)].Value;
                else if (vName == StringTable.ReadString(1149))
                {
                    if (DateTime.TryParse(vMatches[i].Groups[StringTable.ReadString(1125)].Value, out DateTime vDate))
                        vCookie.Expires = vDate;
                    else vCookie.Expires = DateTime.Now.AddDays(2);
                }
                else if (vName == StringTable.ReadString(1164))
                    vCookie.Path = vMatches[i].Groups[StringTable.ReadString(1125)].Value;
                else if (vName == StringTable.ReadString(1173))
                    vCookie.Secure = true;
                else if (vName == StringTable.ReadString(1186))
                    vCookie.HttpOnly = true;
            }

            return vCookie;
        }

        /// <summary>
        /// A match such as "x,y" becomes "x y", so the later comma split leaves it in one piece.
        /// </summary>
        private static string ReplaceComma(Match match)
        {
            return match.Value.Replace(',', ' ');
        }
    }
}
