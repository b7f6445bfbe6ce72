/*
 * Converts a SmartPlaylistProperty to and from line-based name=value text, and turns it into a row
 * filter expression and a sort string for song rows. GenFilterString passes each enabled rule to
 * ruleFilter, which picks a column by target and hands off to textFilter, numberFilter, yearFilter
 * or dateFilter. Those builders escape values with TableUtilitiy.dbEsc and format times with
 * TableUtilitiy.DateTimeStr. JoinConditions then drops empty conditions and joins the rest. No
 * state is kept; the only outside input is DateTime.UtcNow for relative dates.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Zalnodor.Music.Database
{
    /// <summary>
    /// スマートプレイリストの定義の文字列化と、T_SONG_MASTERのビューの条件式・並び順への変換
    /// </summary>
    public static class SmartPlaylistFunction
    {
        #region 文字列化
        /// <summary>
        /// "名前=値"を改行で区切った形にします。条件は"Rule="の行に"|"区切りで並べます(値はURLエスケープ)。
        /// </summary>
        public static string ToString(SmartPlaylistProperty sp)
        {
            StringBuilder sb = new StringBuilder();
            // Bools and enums are written with their default text, True or False and member names,
            // which bool.Parse and Enum.Parse in FromString accept back. Each key here must match
            // a case label in FromString exactly, including the spelling SortOrderReverce.
            sb.AppendFormat("UseRules={0}\n", sp.UseRules);
            sb.AppendFormat("AndMatch={0}\n", sp.AndMatch);
            sb.AppendFormat("SortOrder={0}\n", sp.SortOrder);
            sb.AppendFormat("SortOrderReverce={0}\n", sp.SortOrderReverce);
            sb.AppendFormat("RandomSeed={0}\n", sp.RandomSeed);
            sb.AppendFormat("ExceedLimit={0}\n", sp.ExceedLimit);
            sb.AppendFormat("LimitType={0}\n", sp.LimitType);
            sb.AppendFormat("LimitValue={0}\n", sp.LimitValue);
            sb.AppendFormat("AutoUpdate={0}\n", sp.AutoUpdate);
            foreach (SmartPlaylistRuleRecord rule in sp.Rules)
            {
                // The rule value is URL-escaped so that a '|' or a newline inside it cannot split
                // the record; a|b is written as a%7Cb. A null Value is written as empty.
                sb.AppendFormat("Rule={0}|{1}|{2}|{3}|{4}|{5}\n", rule.UseCondition, rule.Target, rule.Operator,
                    Uri.EscapeDataString(rule.Value ?? string.Empty), rule.DateUnit, rule.RandomSeed);
            }
            return sb.ToString();
        }

        public static SmartPlaylistProperty FromString(string s)
        {
            SmartPlaylistProperty sp = new SmartPlaylistProperty();
            // Null input yields a property with only its field defaults.
            foreach (string line in (s ?? string.Empty).Split('\n'))
            {
                int eq = line.IndexOf('=');
                // Lines with no '=', such as the empty piece after the final newline, are skipped.
                // Unknown names fall through the switch and are ignored.
                if (eq < 0) continue;
                string name = line.Substring(0, eq);
                // Only the first '=' splits the line, so a value may itself contain '='.
                string value = line.Substring(eq + 1);
                switch (name)
                {
                    // Parse errors are not caught. A malformed value throws a FormatException, or
                    // an ArgumentException from Enum.Parse, and the whole call fails.
                    case "UseRules": sp.UseRules = bool.Parse(value); break;
                    case "AndMatch": sp.AndMatch = bool.Parse(value); break;
                    case "SortOrder": sp.SortOrder = (SmartPlaylistSortOrderType)Enum.Parse(typeof(SmartPlaylistSortOrderType), value); break;
                    case "SortOrderReverce": sp.SortOrderReverce = bool.Parse(value); break;
                    case "RandomSeed": sp.RandomSeed = int.Parse(value); break;
                    case "ExceedLimit": sp.ExceedLimit = bool.Parse(value); break;
                    case "LimitType": sp.LimitType = (SmartPlaylistLimitType)Enum.Parse(typeof(SmartPlaylistLimitType), value); break;
                    case "LimitValue": sp.LimitValue = int.Parse(value); break;
                    case "AutoUpdate": sp.AutoUpdate = bool.Parse(value); break;
                    case "Rule":
                        // A rule needs at least six '|' fields; fewer throws
                        // IndexOutOfRangeException, and any beyond six are ignored.
                        string[] f = value.Split('|');
                        SmartPlaylistRuleRecord rule = new SmartPlaylistRuleRecord();
                        rule.UseCondition = bool.Parse(f[0]);
                        rule.Target = (SmartPlaylistTarget)Enum.Parse(typeof(SmartPlaylistTarget), f[1]);
                        rule.Operator = (SmartPlaylistOperatorType)Enum.Parse(typeof(SmartPlaylistOperatorType), f[2]);
                        rule.Value = Uri.UnescapeDataString(f[3]);
                        rule.DateUnit = (SmartPlaylistDateUnit)Enum.Parse(typeof(SmartPlaylistDateUnit), f[4]);
                        rule.RandomSeed = int.Parse(f[5]);
                        // Rules are appended in text order, and GenFilterString joins them in that
                        // same order.
                        sp.Rules.Add(rule);
                        break;
                }
            }
            return sp;
        }
        #endregion

        #region ビュー条件
        /// <summary>
        /// 使う条件をAndMatchに従ってand/orでつないだRowFilter。条件を使わないときは""。
        /// 対応する列のない対象(キーワード、再生回数など)の条件は使いません。
        /// </summary>
        public static string GenFilterString(SmartPlaylistProperty sp)
        {
            if (!sp.UseRules)
            {
                return string.Empty;
            }
            List<string> conds = new List<string>();
            foreach (SmartPlaylistRuleRecord rule in sp.Rules)
            {
                if (rule.UseCondition)
                {
                    // ruleFilter can return an empty string. With AndMatch, the results "A", ""
                    // and "B" join to (A) and (B), and a single surviving condition comes back
                    // without parentheses.
                    conds.Add(ruleFilter(rule));
                }
            }
            return TableUtilitiy.JoinConditions(sp.AndMatch ? "and" : "or", conds.ToArray());
        }

        /// <summary>
        /// 並び順。ランダムはSONG_ID(ファイルのパスのハッシュ)順です。
        /// </summary>
        public static string GenSortString(SmartPlaylistProperty sp)
        {
            // Builds column names joined by ", " in DataView Sort syntax; a new array is made on
            // each call, so the DESC loop below never changes shared data.
            string[] keys;
            switch (sp.SortOrder)
            {
                case SmartPlaylistSortOrderType.Genre: keys = new string[] { "GENRE_NAME", "ARTIST_NAME", "ALBUM_NAME", "ALBUM_TRACK" }; break;
                case SmartPlaylistSortOrderType.Album: keys = new string[] { "ALBUM_NAME", "ALBUM_TRACK" }; break;
                case SmartPlaylistSortOrderType.Year: keys = new string[] { "YEAR", "ALBUM_NAME", "ALBUM_TRACK" }; break;
                case SmartPlaylistSortOrderType.RegistrationDate:
                // RegistrationDate and Created both sort by the CREATED column.
                case SmartPlaylistSortOrderType.Created: keys = new string[] { "CREATED" }; break;
                case SmartPlaylistSortOrderType.Favorite: keys = new string[] { "USER_RATING" }; break;
                case SmartPlaylistSortOrderType.LatestSyncronized: keys = new string[] { "SYNCHRONIZED" }; break;
                case SmartPlaylistSortOrderType.Random:
                // Random and PlayCount both sort by SONG_ID. Neither seed field is read here, so
                // the order depends only on the song IDs.
                case SmartPlaylistSortOrderType.PlayCount: keys = new string[] { "SONG_ID" }; break;
                default: keys = new string[] { "ARTIST_NAME", "ALBUM_NAME", "ALBUM_TRACK" }; break;
            }
            if (sp.SortOrderReverce)
            {
                // DESC is added to every key, not only the first; Album reversed gives ALBUM_NAME
                // DESC, ALBUM_TRACK DESC.
                for (int i = 0; i < keys.Length; i++)
                {
                    keys[i] += " DESC";
                }
            }
            return string.Join(", ", keys);
        }

        private static string ruleFilter(SmartPlaylistRuleRecord rule)
        {
            // A null Value is treated as empty, so the builders below never receive null.
            string value = rule.Value ?? string.Empty;
            switch (rule.Target)
            {
                case SmartPlaylistTarget.Artist: return textFilter("ARTIST_NAME", rule.Operator, value);
                case SmartPlaylistTarget.Album: return textFilter("ALBUM_NAME", rule.Operator, value);
                case SmartPlaylistTarget.Genre: return textFilter("GENRE_NAME", rule.Operator, value);
                case SmartPlaylistTarget.Label: return textFilter("PUBLISHER", rule.Operator, value);
                case SmartPlaylistTarget.Writer: return textFilter("WRITER_NAME", rule.Operator, value);
                case SmartPlaylistTarget.Composer: return textFilter("COMPOSER_NAME", rule.Operator, value);
                case SmartPlaylistTarget.Comment: return textFilter("DESCRIPTION", rule.Operator, value);
                case SmartPlaylistTarget.Title: return textFilter("SONG_NAME", rule.Operator, value);
                case SmartPlaylistTarget.AlbumArtist: return textFilter("ALBUM_ARTIST_NAME", rule.Operator, value);
                case SmartPlaylistTarget.FileExtension: return textFilter("FILE_EXT", rule.Operator, value);
                case SmartPlaylistTarget.EncodeFormat: return textFilter("ENC_TYPE", rule.Operator, value);
                case SmartPlaylistTarget.Year: return yearFilter(rule.Operator, value);
                case SmartPlaylistTarget.TrackNo: return numberFilter("ALBUM_TRACK", rule.Operator, value);
                case SmartPlaylistTarget.Duration: return numberFilter("DURATION", rule.Operator, value);
                case SmartPlaylistTarget.SamplingRate: return numberFilter("SAMPLE_RATE", rule.Operator, value);
                case SmartPlaylistTarget.BitRate: return numberFilter("BIT_RATE", rule.Operator, value);
                // Rating and Favorite both compare USER_RATING as a number.
                case SmartPlaylistTarget.Rating:
                case SmartPlaylistTarget.Favorite: return numberFilter("USER_RATING", rule.Operator, value);
                case SmartPlaylistTarget.FileSize:
                    long mb;
                    // The value is in megabytes, so "5" becomes 5242880. An unparsable value
                    // leaves mb at 0, and the rule then compares against 0 bytes.
                    long.TryParse(value, out mb);
                    return numberFilter("FILE_SIZE", rule.Operator, (mb * 1024 * 1024).ToString());
                case SmartPlaylistTarget.RegistDate: return dateFilter("CREATED", rule, value);
                case SmartPlaylistTarget.MadeDate: return dateFilter("FILE_DATE", rule, value);
                case SmartPlaylistTarget.Synchronized: return dateFilter("SYNCHRONIZED", rule, value);
                case SmartPlaylistTarget.SoundNavigatorCategory:
                    // Enum.Parse throws on text that is neither a member name nor a number, so an
                    // empty Value here makes the whole filter call fail.
                    SmartPlaylistSelectableValue category = (SmartPlaylistSelectableValue)Enum.Parse(typeof(SmartPlaylistSelectableValue), value);
                    // Soft, Standard, Urban and Powerful map to their KME_ ranges, and other
                    // members pass through as single categories; Calm yields _SOM_X = 4.
                    string cond = TableUtilitiy.GenerateSoundNavigator(category == SmartPlaylistSelectableValue.Soft ? SmartPlaylistSelectableValue.KME_Soft
                        : category == SmartPlaylistSelectableValue.Standard ? SmartPlaylistSelectableValue.KME_Standard
                        : category == SmartPlaylistSelectableValue.Urban ? SmartPlaylistSelectableValue.KME_Urban
                        : category == SmartPlaylistSelectableValue.Powerful ? SmartPlaylistSelectableValue.KME_Powerful
                        : category);
                    // Only the operators that negative() lists wrap the condition in not(); every
                    // other operator keeps it as it is.
                    return negative(rule.Operator) ? string.Format("not ({0})", cond) : cond;
            }
            // Targets with no case here, such as IMFound and PlaylistName, give an empty condition
            // that JoinConditions discards.
            return string.Empty;
        }

        /// <summary>
        /// Decides negation for the sound navigator and empty-date branches; textFilter and
        /// numberFilter negate through their own switches instead.
        /// </summary>
        private static bool negative(SmartPlaylistOperatorType op)
        {
            return op == SmartPlaylistOperatorType.NotEqual || op == SmartPlaylistOperatorType.IsNot
                || op == SmartPlaylistOperatorType.NotInclude || op == SmartPlaylistOperatorType.NotInDate;
        }

        private static string textFilter(string column, SmartPlaylistOperatorType op, string value)
        {
            switch (op)
            {
                // Includes and Contains match anywhere, with % at both ends, and LIKE wildcards in
                // the value are bracketed. Artist Includes 100% gives ARTIST_NAME like '%100[%]%'.
                case SmartPlaylistOperatorType.Includes:
                case SmartPlaylistOperatorType.Contains:
                    return string.Format("{0} like '%{1}%'", column, TableUtilitiy.dbEsc(value, true));
                case SmartPlaylistOperatorType.NotInclude:
                    return string.Format("not ({0} like '%{1}%')", column, TableUtilitiy.dbEsc(value, true));
                case SmartPlaylistOperatorType.NotEqual:
                case SmartPlaylistOperatorType.IsNot:
                    return string.Format("{0} <> '{1}'", column, TableUtilitiy.dbEsc(value, false));
                // Every other operator, including Equal, IsExactly and the ordering operators,
                // becomes an exact match where only quotes are escaped.
                default:
                    return string.Format("{0} = '{1}'", column, TableUtilitiy.dbEsc(value, false));
            }
        }

        private static string numberFilter(string column, SmartPlaylistOperatorType op, string value)
        {
            long number;
            // An unparsable value becomes 0, so "abc" with GreaterThan yields DURATION > 0. The
            // parsed number is formatted back, so no text from the value reaches the expression.
            long.TryParse(value, out number);
            string opText;
            switch (op)
            {
                case SmartPlaylistOperatorType.GreaterThan:
                case SmartPlaylistOperatorType.After: opText = ">"; break;
                case SmartPlaylistOperatorType.LessThan:
                case SmartPlaylistOperatorType.Before: opText = "<"; break;
                case SmartPlaylistOperatorType.NotEqual:
                case SmartPlaylistOperatorType.IsNot: opText = "<>"; break;
                // InDate, Includes and the remaining operators fall back to equality.
                default: opText = "="; break;
            }
            return string.Format("{0} {1} {2}", column, opText, number);
        }

        /// <summary>
        /// YEARは4桁の文字列なので文字列のまま比べます(空の年は大小の比較に入れません)。
        /// </summary>
        private static string yearFilter(SmartPlaylistOperatorType op, string value)
        {
            // The value is only quote-escaped and compared as text, so 1999 with After gives YEAR
            // > '1999'.
            string year = TableUtilitiy.dbEsc(value, false);
            switch (op)
            {
                case SmartPlaylistOperatorType.GreaterThan:
                case SmartPlaylistOperatorType.After: return string.Format("YEAR > '{0}'", year);
                case SmartPlaylistOperatorType.LessThan:
                // An empty string sorts before any year, so without the <> '' guard every song
                // with no year would match Before.
                case SmartPlaylistOperatorType.Before: return string.Format("(YEAR < '{0}' and YEAR <> '')", year);
                case SmartPlaylistOperatorType.NotEqual:
                case SmartPlaylistOperatorType.IsNot: return string.Format("YEAR <> '{0}'", year);
                default: return string.Format("YEAR = '{0}'", year);
            }
        }

        /// <summary>
        /// 日時の列("yyyy-MM-dd HH:mm:ss"の文字列)の条件。InDate/NotInDateは現在から値×単位の期間。
        /// 値"-"は「一度もない(空)」です。
        /// </summary>
        private static string dateFilter(string column, SmartPlaylistRuleRecord rule, string value)
        {
            // Empty or "-" tests whether the column is empty. Negative operators flip the test to
            // <> '', so Synchronized NotEqual "-" finds songs that have a sync time.
            if (value == "-" || value == string.Empty)
            {
                return string.Format(negative(rule.Operator) ? "{0} <> ''" : "{0} = ''", column);
            }
            if (rule.Operator == SmartPlaylistOperatorType.InDate || rule.Operator == SmartPlaylistOperatorType.NotInDate)
            {
                int count;
                // An unparsable count becomes 0, and the window then starts at the current time.
                int.TryParse(value, out count);
                DateTime from = DateTime.UtcNow;
                // With DateUnit Week and value 2, the start moves back 14 days from the current
                // UTC time.
                switch (rule.DateUnit)
                {
                    case SmartPlaylistDateUnit.Week: from = from.AddDays(-7 * count); break;
                    case SmartPlaylistDateUnit.Month: from = from.AddMonths(-count); break;
                    default: from = from.AddDays(-count); break;
                }
                // Fixed-width stamps sort as text in time order, so >= works on the strings.
                // NotInDate also excludes empty values, which would otherwise sort below any
                // start.
                return string.Format(rule.Operator == SmartPlaylistOperatorType.InDate ? "{0} >= '{1}'" : "({0} < '{1}' and {0} <> '')",
                    column, TableUtilitiy.DateTimeStr(from));
            }
            DateTime date;
            // Other operators read the value as a local date in the current culture and turn it
            // into UTC text in the same format as the column. Text that does not parse gives an
            // empty condition, which is then dropped.
            if (!DateTime.TryParse(value, CultureInfo.CurrentCulture, DateTimeStyles.AssumeLocal, out date))
            {
                return string.Empty;
            }
            string stamp = TableUtilitiy.DateTimeStr(date.ToUniversalTime());
            switch (rule.Operator)
            {
                case SmartPlaylistOperatorType.Before:
                case SmartPlaylistOperatorType.LessThan:
                    return string.Format("({0} < '{1}' and {0} <> '')", column, stamp);
                case SmartPlaylistOperatorType.After:
                case SmartPlaylistOperatorType.GreaterThan:
                    return string.Format("{0} > '{1}'", column, stamp);
                default:
                    // Equal-style operators match the first ten characters of the stamp, its UTC
                    // yyyy-MM-dd part, as a prefix. For a local midnight in a zone ahead of UTC,
                    // that prefix is the day before the date entered.
                    return string.Format("{0} like '{1}*'", column, stamp.Substring(0, 10));
            }
        }
        #endregion
    }
}
