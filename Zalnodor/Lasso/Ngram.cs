/*
 * Scores how alike two strings are by cutting each into overlapping substrings of length n and
 * taking the Dice coefficient of the two multisets, which lies between 0 and 1.
 */
using System.Collections.Generic;

namespace Zalnodor.Lasso
{
    /// <summary>
    /// N-gram による文字列の類似度
    /// </summary>
    public static class Ngram
    {
        /// <summary>
        /// 2つの文字列のn-gramの一致度 (Dice係数, 0..1)。
        /// </summary>
        public static float Compare(int n, string a, string b)
        {
            // Null or empty input scores 0, even when both strings are empty; equal strings score
            // 1 without being split.
            if (string.IsNullOrEmpty(a) || string.IsNullOrEmpty(b))
            {
                return 0f;
            }
            if (a == b)
            {
                return 1f;
            }
            List<string> gramsA = Grams(n, a);
            List<string> gramsB = Grams(n, b);
            int total = gramsA.Count + gramsB.Count;
            int common = 0;
            foreach (string gram in gramsA)
            {
                // Remove takes one matching gram out of B per match, so a repeated gram counts
                // only as often as both strings hold it; e.g. n=2, "abab" against "abba": A is ab,
                // ba, ab and B is ab, bb, ba, giving 2 common grams out of 6 and a score of 4/6,
                // about 0.67.
                if (gramsB.Remove(gram))
                {
                    common++;
                }
            }
            return (2f * common) / total;
        }

        private static List<string> Grams(int n, string s)
        {
            List<string> result = new List<string>();
            // A string no longer than n becomes a single gram of itself.
            if (s.Length <= n)
            {
                result.Add(s);
                return result;
            }
            for (int i = 0; i + n <= s.Length; i++)
            {
                result.Add(s.Substring(i, n));
            }
            return result;
        }
    }
}
