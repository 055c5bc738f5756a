// Stand-in for the Myevan Korean particle (josa) functions: Korean.ReplaceJosa picks each marked
// particle from the final consonant (jongseong) of the syllable before it, found by Hangul
// syllable arithmetic. Written from the game's callers, which mark a particle either with both
// forms in the "(와)과" / "(을)를" style or with the "은/는", "이/가", "를/을", "이랑/랑", "아/야" style.
using System.Text;

namespace Myevan
{
    public static class Korean
    {
        // Each pair: the form used after a final consonant, then the form used after a vowel.
        static readonly string[][] Pairs =
        {
            new[] { "이랑", "랑" },
            new[] { "이라", "라" },
            new[] { "이여", "여" },
            new[] { "이나", "나" },
            new[] { "이야", "야" },
            new[] { "으로", "로" },
            new[] { "을", "를" },
            new[] { "은", "는" },
            new[] { "이", "가" },
            new[] { "과", "와" },
            new[] { "아", "야" },
        };

        // Particles whose consonant form only adds a leading 이 or 으: "(이)랑", "(으)로" ...
        static readonly string[] OptionalVowel = { "이", "으" };

        const int HangulFirst = 0xAC00;
        const int HangulLast = 0xD7A3;
        const int JongRieul = 8;

        /// <summary>
        /// Replaces every particle marker in text with the form that fits the word before it.
        /// A marker after something that is not Hangul or a digit is left as written.
        /// </summary>
        public static string ReplaceJosa(string text)
        {
            if (string.IsNullOrEmpty(text))
                return text;

            StringBuilder sb = new StringBuilder(text.Length);
            int i = 0;
            while (i < text.Length)
            {
                int used;
                string particle;
                if (TryMarker(text, i, sb, out used, out particle))
                {
                    sb.Append(particle);
                    i += used;
                    continue;
                }
                sb.Append(text[i]);
                i++;
            }
            return sb.ToString();
        }

        /// <summary>
        /// Reads a marker at position i. done holds the text already written, so the syllable
        /// before the marker is its last letter (colour tags such as "[-]" are skipped).
        /// </summary>
        static bool TryMarker(string text, int i, StringBuilder done, out int used, out string particle)
        {
            used = 0;
            particle = null;

            int jong;
            if (!LastJong(done, out jong))
                return false;

            // "(A)B": both forms of a pair, or an optional 이/으 before the vowel form.
            if (text[i] == '(')
            {
                int close = text.IndexOf(')', i + 1);
                if (close < 0 || close - i > 3)
                    return false;
                string a = text.Substring(i + 1, close - i - 1);
                foreach (string[] pair in Pairs)
                {
                    string b = null;
                    if (a == pair[0] && StartsAt(text, close + 1, pair[1]))
                        b = pair[1];
                    else if (a == pair[1] && StartsAt(text, close + 1, pair[0]))
                        b = pair[0];
                    if (b != null)
                    {
                        used = close + 1 - i + b.Length;
                        particle = Choose(pair, jong);
                        return true;
                    }
                }
                foreach (string v in OptionalVowel)
                {
                    if (a != v)
                        continue;
                    foreach (string[] pair in Pairs)
                    {
                        if (pair[0] == v + pair[1] && StartsAt(text, close + 1, pair[1]))
                        {
                            used = close + 1 - i + pair[1].Length;
                            particle = Choose(pair, jong);
                            return true;
                        }
                    }
                }
                return false;
            }

            // "A/B": the two forms of a pair in either order.
            foreach (string[] pair in Pairs)
            {
                for (int k = 0; k < 2; k++)
                {
                    string first = pair[k];
                    string second = pair[1 - k];
                    if (StartsAt(text, i, first) && StartsAt(text, i + first.Length, "/") && StartsAt(text, i + first.Length + 1, second))
                    {
                        used = first.Length + 1 + second.Length;
                        particle = Choose(pair, jong);
                        return true;
                    }
                }
            }
            return false;
        }

        static string Choose(string[] pair, int jong)
        {
            bool consonant = jong != 0;
            // 으로 follows a final consonant other than ㄹ; after ㄹ it is 로.
            if (pair[0] == "으로" && jong == JongRieul)
                consonant = false;
            return consonant ? pair[0] : pair[1];
        }

        static bool StartsAt(string text, int index, string value)
        {
            return index >= 0 && index + value.Length <= text.Length && string.CompareOrdinal(text, index, value, 0, value.Length) == 0;
        }

        /// <summary>
        /// Final consonant index (0 = none, 1..27) of the last letter written, skipping colour
        /// and style tags in square brackets. Digits are read as Korean numbers.
        /// </summary>
        static bool LastJong(StringBuilder done, out int jong)
        {
            jong = 0;
            int i = done.Length - 1;
            while (i >= 0 && done[i] == ']')
            {
                int open = i - 1;
                while (open >= 0 && done[open] != '[')
                    open--;
                if (open < 0)
                    break;
                i = open - 1;
            }
            if (i < 0)
                return false;

            char c = done[i];
            if (c >= HangulFirst && c <= HangulLast)
            {
                jong = (c - HangulFirst) % 28;
                return true;
            }
            if (c >= '0' && c <= '9')
            {
                // 영 일 이 삼 사 오 육 칠 팔 구
                int[] digitJong = { 21, 8, 0, 16, 0, 0, 1, 8, 8, 0 };
                jong = digitJong[c - '0'];
                return true;
            }
            return false;
        }
    }
}
