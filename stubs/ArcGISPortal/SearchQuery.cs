// Local stand-in for the ArcGIS portal / ArcGIS Server REST API and the vendor's administration service, for tests (not the real thing):
// the portal's search "q" language, as far as the program uses it: field:value, field:"quoted value", field: [a TO b] ranges
// ({a TO b} excludes the bounds, * leaves a side open), bare words, AND / OR / NOT and brackets. As in the portal, terms without
// an operator between them are joined by OR. orgid matches the portal's own id.
using System.Text.Json.Nodes;

namespace PortalGenius.StandIns
{
    /// <summary>
    /// Turns a portal search string into a predicate over JSON records. Tokenise splits the string
    /// into words, single-character symbols and quoted phrases, which keep their opening quote as a
    /// marker. A recursive descent then builds closures, with OR binding loosest, then AND, then
    /// NOT and brackets. A field:value term compares that field's values, while a bare word or
    /// phrase looks for a substring in a fixed set of text fields. A range compares a field's value
    /// as a whole number, and an empty query matches every record.
    /// </summary>
    internal sealed class SearchQuery
    {
        private static readonly string[] _textFields =
            { "title", "snippet", "description", "tags", "type", "typeKeywords", "owner", "username", "fullName", "name" };

        private readonly List<string> _tokens = new();
        private readonly string _orgId;
        private int _position;

        private SearchQuery(string q, string orgId)
        {
            _orgId = orgId;
            Tokenise(q ?? "");
        }

        /// <summary>Throws FormatException for a query it cannot read.</summary>
        public static Func<JsonObject, bool> Parse(string q, string orgId)
        {
            var query = new SearchQuery(q, orgId);
            if (query._tokens.Count == 0) return _ => true;

            var match = query.ParseOr();
            if (query._position < query._tokens.Count) throw new FormatException("unexpected '" + query._tokens[query._position] + "'");
            return match;
        }

        private void Tokenise(string q)
        {
            var i = 0;
            while (i < q.Length)
            {
                var c = q[i];
                if (char.IsWhiteSpace(c)) { i++; continue; }
                if ("()[]{}:".IndexOf(c) >= 0) { _tokens.Add(c.ToString()); i++; continue; }
                if (c == '"')
                {
                    var end = q.IndexOf('"', i + 1);
                    if (end < 0) throw new FormatException("unclosed quote");
                    // A leading quote marks the token as a phrase; it is never a field name.
                    _tokens.Add(q.Substring(i, end - i));
                    i = end + 1;
                    continue;
                }
                var start = i;
                while (i < q.Length && !char.IsWhiteSpace(q[i]) && "()[]{}:\"".IndexOf(q[i]) < 0) i++;
                _tokens.Add(q.Substring(start, i - start));
            }
        }

        private string Peek => _position < _tokens.Count ? _tokens[_position] : null;

        private string Next()
        {
            if (_position >= _tokens.Count) throw new FormatException("query ends too early");
            return _tokens[_position++];
        }

        private void Expect(string token)
        {
            if (Next() != token) throw new FormatException("expected '" + token + "'");
        }

        private Func<JsonObject, bool> ParseOr()
        {
            var left = ParseAnd();
            while (Peek != null && Peek != ")")
            {
                if (Peek == "OR") Next();
                else if (Peek == "AND") break;
                var right = ParseAnd();
                var l = left;
                left = x => l(x) || right(x);
            }
            return left;
        }

        private Func<JsonObject, bool> ParseAnd()
        {
            var left = ParseUnary();
            while (Peek == "AND")
            {
                Next();
                var right = ParseUnary();
                var l = left;
                left = x => l(x) && right(x);
            }
            return left;
        }

        private Func<JsonObject, bool> ParseUnary()
        {
            if (Peek == "NOT")
            {
                Next();
                var inner = ParseUnary();
                return x => !inner(x);
            }
            if (Peek == "(")
            {
                Next();
                var inner = ParseOr();
                Expect(")");
                return inner;
            }

            var word = Next();
            if (word.StartsWith("\"")) return Phrase(word.Substring(1));
            if ("()[]{}:".Contains(word)) throw new FormatException("unexpected '" + word + "'");
            if (Peek != ":") return Phrase(word);

            Next();
            var field = word;
            if (Peek == "[" || Peek == "{") return Range(field);

            var value = Next();
            value = value.StartsWith("\"") ? value.Substring(1) : value;
            if (string.Equals(field, "orgid", StringComparison.OrdinalIgnoreCase))
            {
                var matches = string.Equals(value, _orgId, StringComparison.OrdinalIgnoreCase);
                return _ => matches;
            }
            return x => Values(Data.Get(x, field)).Any(v => Like(v, value, IsTextField(field)));
        }

        private Func<JsonObject, bool> Range(string field)
        {
            var inclusiveLow = Next() == "[";
            var low = Next();
            Expect("TO");
            var high = Next();
            var close = Next();
            if (close != "]" && close != "}") throw new FormatException("expected ']'");
            var inclusiveHigh = close == "]";

            return x =>
            {
                if (Data.Get(x, field) == null) return false;
                var value = Data.Long(x, field);
                var aboveLow = low == "*" || (inclusiveLow ? value >= long.Parse(low) : value > long.Parse(low));
                var belowHigh = high == "*" || (inclusiveHigh ? value <= long.Parse(high) : value < long.Parse(high));
                return aboveLow && belowHigh;
            };
        }

        private static Func<JsonObject, bool> Phrase(string text) =>
            x => _textFields.Any(f => Values(Data.Get(x, f)).Any(v => Like(v, text, true)));

        private static bool IsTextField(string field) =>
            new[] { "title", "snippet", "description", "fullName", "name" }.Contains(field, StringComparer.OrdinalIgnoreCase);

        private static IEnumerable<string> Values(JsonNode node)
        {
            if (node is JsonArray array) return array.Where(x => x != null).Select(x => x is JsonValue v && v.TryGetValue<string>(out var s) ? s : x.ToJsonString());
            if (node is JsonValue value) return new[] { value.TryGetValue<string>(out var s) ? s : value.ToJsonString() };
            return Enumerable.Empty<string>();
        }

        /// <summary>Text fields match on a contained part; other fields match whole. A * is a wildcard.</summary>
        private static bool Like(string value, string pattern, bool contains)
        {
            if (pattern.Contains('*'))
            {
                var regex = "^" + string.Join(".*", pattern.Split('*').Select(System.Text.RegularExpressions.Regex.Escape)) + "$";
                return System.Text.RegularExpressions.Regex.IsMatch(value, regex, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            }
            return contains
                ? value.Contains(pattern, StringComparison.OrdinalIgnoreCase)
                : string.Equals(value, pattern, StringComparison.OrdinalIgnoreCase);
        }
    }
}
